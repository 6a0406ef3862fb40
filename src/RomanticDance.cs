using UnityEngine;

/// <summary>
/// 浪漫时刻跳舞
/// </summary>
public class RomanticDance : MonoBehaviour
{
    private GameObject gsStanceMagerObj = null;
    private gsStanceMananger m_gsMagerScript = null;

    public static RomanticDance sInstance = null;

    void Awake()
    {
        sInstance = this;
    }
	// Use this for initialization
	void Start ()
    {
        gsStanceMagerObj = GameObject.Find("/Game/Dancers");
        m_gsMagerScript = gsStanceMagerObj.GetComponent<gsStanceMananger>();
	}
	
	// Update is called once per frame
	void Update ()
    {
	}



    /// <summary>
    /// 单人、双人浪漫时刻
    /// </summary>
    /// <param name="isDouble"></param>
    public void SetRomanticState(bool isDouble)
    {
        m_gsMagerScript.SetTeamMoveDancePoint(isDouble);
    }


    private void SetDanceAnimation(bool isDouble)
    { 
    
    }
}
