/*
 * Slide-out member list for the waiting room. It builds one wrInvitationItem per entry in
 * gStaticVarNew.instance.sPlayerInfoList and keys each one by guid, so later ready changes and
 * selections can reach it. ShowPanel toggles the slide, and opening the list rebuilds it. Update
 * watches the player count and sets the counter sprite.
 */
using UnityEngine;
using System.Collections.Generic;
public class WaitRoomPlayers : MonoBehaviour
{
    public GameObject mPanel;
    public UIGrid mGrid;
    public GameObject item;
    public GameObject mInvitationButton;
    public UISlicedSprite m_CurMember;
    private int curTeamNumber = 0;
    #region 数据
    static float TWEEN_DURATION = 0.15f;
    private Dictionary<uint, GameObject> m_PlayerItems = new Dictionary<uint, GameObject>();
    private bool m_isHiden = true;
    Vector3 pos = Vector3.zero;
    Vector4 range = Vector4.zero;
    #endregion
    void Start()
    {
        // The panel's starting scroll position and clip range are kept so that CreatePlayerList
        // can reset the scroll on each rebuild.
        pos = mPanel.transform.localPosition;
        range=mPanel.GetComponent<UIPanel>().clipRange;
    }
    void Update()
    {
        if(curTeamNumber != gStaticVarNew.instance.sPlayerInfoList.Count)
        {
            curTeamNumber = gStaticVarNew.instance.sPlayerInfoList.Count;
            // Six players show the "full" sprite. Any other count uses the sprite named after the
            // number, for example "3".
            if (curTeamNumber == 6)
                m_CurMember.spriteName = "full";
            else
                m_CurMember.spriteName = curTeamNumber.ToString();
        }
    }
    public void ShowPanel()
    {
        // m_isHiden starts true, so the first call opens the panel: it slides 300 units to the
        // right and the invite button is hidden.
        m_isHiden = !m_isHiden;
        if (m_isHiden)
        {
            TweenPosition.Begin(base.gameObject, TWEEN_DURATION, base.transform.localPosition + Vector3.left * 300);
            mInvitationButton.SetActiveRecursively(true);
        }
        else
        {
            CreatePlayerList();
            mInvitationButton.SetActiveRecursively(false);
            TweenPosition.Begin(base.gameObject, TWEEN_DURATION, base.transform.localPosition + Vector3.right * 300);
        }
    }
    public void CreatePlayerList()
    {
        mPanel.transform.localPosition = pos;
        mPanel.GetComponent<UIPanel>().clipRange = range;
        // Old items are destroyed immediately, so new items with the same guids can be added to
        // the dictionary in the same frame.
        ClearData();
        foreach (PlayerInfo info in gStaticVarNew.instance.sPlayerInfoList)
        { 
            GameObject itemNew = (GameObject)Instantiate(item) as GameObject;
            itemNew.transform.parent = mPanel.transform;
            itemNew.transform.localPosition = Vector3.zero;
            itemNew.transform.localScale = Vector3.one;
            itemNew.GetComponent<wrInvitationItem>().InitTeamMember(info.m_guid,info.m_name, this,info.m_isAlready);
            // Dictionary.Add throws if the player list holds the same guid twice.
            m_PlayerItems.Add(info.m_guid, itemNew);
        }
        mGrid.repositionNow = true;
    }
    public void UpdatePlayerState(uint guid, bool isReady)
    {
        // Guids with no item, such as before the first build, are ignored.
        if(m_PlayerItems.ContainsKey(guid))
        {
            m_PlayerItems[guid].GetComponent<wrInvitationItem>().UpdateReadyState(isReady);
        }
    }
    //清除数据
    private void ClearData()
    {
        foreach(uint key in m_PlayerItems.Keys)
        {
            GameObject remove = m_PlayerItems[key];
            DestroyImmediate(remove);
        }
        m_PlayerItems.Clear();
        mGrid.repositionNow = true;
    }

    public void OnSelectedPlayer(GameObject control)
    {
        wrInvitationItem item = control.GetComponent<wrInvitationItem>();
        uint guid = item.m_guid;
        if (m_PlayerItems.ContainsKey(guid))
        {
            m_PlayerItems[guid].GetComponent<wrInvitationItem>().OnSelectedItem();
        }
        foreach(uint key in m_PlayerItems.Keys)
        {
            if (key == guid)
                continue;
            // Every other item is deselected and shown with its ready state from the player list.
            // IsReady treats a guid that is not found as not ready.
            m_PlayerItems[key].GetComponent<wrInvitationItem>().OnCanelSelected(IsReady(key));
        }
    }
    private bool IsReady(uint guid)
    {
        foreach(PlayerInfo info in gStaticVarNew.instance.sPlayerInfoList)
        {
            if(guid == info.m_guid)
            {
                return info.m_isAlready;
            }
        }
        return false;
    }
}
