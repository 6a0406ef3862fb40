using UnityEngine;

public class MusicEffectController : MonoBehaviour
{

	/// <summary>
	/// Centering helper is referenced here but not used in this class.
	/// </summary>
	public UICenterOnChild mCenter;
	
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
}
