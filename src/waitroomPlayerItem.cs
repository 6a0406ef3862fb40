/*
 * Row component for a waiting-room player, holding its guid, name, sex and selection marker.
 * GetPlayerGender finds a player's sex from the local role data or from the list of interacting
 * characters.
 */
using UnityEngine;
using System;

public class waitroomPlayerItem : MonoBehaviour {
    #region 数据
    public UInt32 m_guid;
    public String m_name;//玩家名字
    public byte m_sex;//玩家性别
    public GameObject m_SeletedState;
    #endregion

    #region 函数
    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	    
	}
    //玩家item被选中时
    public void OnClickItem(GameObject control)
    {
    }
    //初始化item信息
    public void InitItemData(UInt32 guid, String name)
    {
    }
    public void OnSelectedItem()
    {
    }
    public void OnCanelSelected()
    {
    }
    private byte GetPlayerGender(UInt32 guid)
    {
        // The local player's sex comes from its own role data. Other players are searched by guid
        // in m_InterCharDataList, and 1 is returned when none matches.
        if (guid == GameMain.instance.m_localCharGUID)
        {
            return GameMain.instance.GetLocalRoleData().sex;
        }
        else
        {
            // i holds the list count, read once before the loop, while j walks the entries.
            for (int i = GameMain.instance.m_InterCharDataList.Count, j = 0; j < i; j++)
            {
                InterCharacter interactiveData = (InterCharacter)GameMain.instance.m_InterCharDataList[j];
                if (interactiveData.guid == guid)
                {
                    return interactiveData.InterCharData.RoleData.sex;
                }
            }
        }
        return 1;
    }
    #endregion
}
