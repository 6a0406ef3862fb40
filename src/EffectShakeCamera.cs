/*
 * Shakes the Def_Camera view by offsetting its viewport rect for shakeDurationTime seconds.
 * shakeCamera arms the timer. Update then moves the rect origin about shakeSpeed times a second,
 * by shakeDelta times a random whole number taken from each m_effect pair. When the time runs out
 * it restores the full-screen rect and resets its step values.
 */
using UnityEngine;

public class EffectShakeCamera : MonoBehaviour {
	
	public float shakeDurationTime;
	
	public float shakeSpeed = 20; // The higher the faster
	
	 public int[] m_effectX = new int[2];
	 public int[] m_effectY = new int[2];

	private float frameTime = 0.03f;

	private float shakeDelta = 0.005f; // The amplitude of the shake 震荡幅度
	
	private float duration ;
	
	private Camera cam;
	
	private bool isshakeCamera = false;
	
	void Start () {
		cam = GameObject.Find("Def_Camera").camera;
		frameTime = 0.03f;
		shakeDelta = 0.005f; 
	}
	
	void Update()
	{
		UpdateCamera();
	}

	private void UpdateCamera()
	{
		if( isshakeCamera )
		{
			if(duration > 0)
			{
	           duration -= Time.deltaTime;
			
			   if(duration <= 0){
				
				  	// Reset camera
					cam.rect= new Rect(0f, 0f, 1f, 1f);
				    isshakeCamera = false;
				
				frameTime = 0.03f;
				shakeDelta = 0.005f; 
			   }
			   else{ 
				   frameTime += Time.deltaTime;
				
				   // With shakeSpeed 20 the offset changes at most every 0.05 s.
				   if(frameTime > 1.0 / shakeSpeed) {
					  frameTime = 0;
					  
					  // Random.Range with int arguments excludes the upper bound, so a pair of -2
					  // and 3 yields -2 to 2.
					  float shake_x = Random.Range(m_effectX[0],m_effectX[1]);
					  float shake_y = Random.Range(m_effectY[0],m_effectY[1]);
					  cam.rect = new Rect(shakeDelta * shake_x, shakeDelta * shake_y, 1f, 1f);
				   }
				}
			}
		}
	}
	
	public void shakeCamera()
	{
		isshakeCamera = true;
		duration = shakeDurationTime;
	}
}
