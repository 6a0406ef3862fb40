/*
 * An empty MonoBehaviour whose Start and Update do nothing.
 */
using UnityEngine;

public class vpRandomShowSpection : MonoBehaviour {

    void Start() { 
        
    }

    void Update() { 
        
    }
}
