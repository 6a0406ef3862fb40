/*
 * Re-fetches, by their own names, the shaders of mesh renderers under an object, on Start.
 */
using UnityEngine;

public class AdjustShader : MonoBehaviour {

	// Use this for initialization
	void Start () {
		adjust(gameObject);
	}
	
	public static void adjust(GameObject go){
		MeshRenderer[] rs = go.GetComponentsInChildren<MeshRenderer>();
		foreach(MeshRenderer r in rs){
			string name = r.material.shader.name;
			// Only these three prefixes are looked up again; other shaders stay unchanged.
			if(name.StartsWith("Custom/") || name.StartsWith("Mirrors/") || name.StartsWith("Unlit/")){
				r.material.shader = Shader.Find(name);
			}
		}
	}
}
