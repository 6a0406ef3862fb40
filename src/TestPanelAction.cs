/*
 * Component whose Start and Update are empty, so it does nothing.
 */
using UnityEngine;
using System.Security.Cryptography;


public class TestPanelAction : MonoBehaviour
{
	void Start () 
	{
		
	}
	
	void Update () 
	{		
	}
}
