/*
 * Relays romantic-time key hits between the network and the gesture check. UpdatePartnerState
 * accepts a remote hit only from the local player's partner, maps 1 to 4 to up, down, left and
 * right, and passes the direction to vpGestureManager. SendCurControlState sends the local hit
 * through ProNetWorkMsg.ReqRhythmHit. The gsStanceMananger is taken from this same GameObject in
 * Start, so both components must sit together and Start must run before any partner update
 * arrives.
 */
using UnityEngine;

/// <summary>
/// 浪漫时刻解析数据
/// </summary>
public class RomanticNetData : MonoBehaviour
{
    private gsStanceMananger gsMangerScript = null;

    public static RomanticNetData sInstance = null;

    void Awake()
    {
        sInstance = this;
    }
	// Use this for initialization
	void Start () 
    {
        gsMangerScript = gameObject.GetComponent<gsStanceMananger>();
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    /// <summary>
    /// 更新伙伴按键状态
    /// </summary>
    /// <param name="hit">伙伴按键值1、2、3、4</param>
    public void UpdatePartnerState(int guid, byte hit)
    {
        // The partner is looked up again on every call, from the local character's guid.
        uint partnerGuid = gsMangerScript.GetPartnerGUIDByGUID(GameMain.instance.m_localCharGUID);

        if ((int)partnerGuid != guid)
        {
            return;
        }
        vpGesType getPartnerDir = vpGesType.kNone;
        // Any other hit value leaves kNone, which is still passed to the gesture check.
        switch (hit)
        { 
            case 1:
                getPartnerDir = vpGesType.kUp;
                break;
            case 2:
                getPartnerDir = vpGesType.kDown;
                break;
            case 3:
                getPartnerDir = vpGesType.kLeft;
                break;
            case 4:
                getPartnerDir = vpGesType.kRight;
                break;        
        }

        vpGestureManager.sInstance.checkPartnerGesture(getPartnerDir);
    }

    /// <summary>
    /// 发送本地玩家按键状态
    /// </summary>
    /// <param name="hit"></param>
    public void SendCurControlState(byte hit)
    {
        switch (hit)
        { 
            case 1:
                hit = 1;
                break;
            case 2:
                hit = 2;                
                break;
            case 3:
                hit = 3;                
                 break;
            case 4:
                hit = 4;                
                break;        
        }
        // The hit goes out as the first argument, with the other three fixed at zero.
        ProNetWorkMsg.ReqRhythmHit( hit, 0, 0, 0);
    }
}
