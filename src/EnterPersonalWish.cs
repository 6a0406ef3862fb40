using UnityEngine;

public class EnterPersonalWish : MonoBehaviour
{
    //单例
    protected static EnterPersonalWish sInstance = null;

    public static EnterPersonalWish instance
    {
        get
        {
            if (sInstance == null)
            {
                sInstance = FindObjectOfType(typeof(EnterPersonalWish)) as EnterPersonalWish;
            }
            return sInstance;
        }
    }
    

    // Use this for initialization
    void Start()
    {
    
    }

	// Update is called once per frame
	void Update ()
    {
	
	}

    
}
