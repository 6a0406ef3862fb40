/*
 * Fills one ending row for the team-ordered players at index and index + 1 with their names, their
 * scores and a shared team score.
 */
using UnityEngine;

public class RomanticEndingScroe : MonoBehaviour 
{
    public int index;
    public UILabel m_partnerName;
    public UILabel m_partnerScroe;
    public UILabel m_selfName;
    public UILabel m_selfScroe;
    public UILabel m_teamSroe;

	// Use this for initialization
	void Start ()
    {
        ShowItems();
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    /// <summary>
    /// 显示一对玩家信息
    /// </summary>
    private void ShowItems()
    {
        if(gStaticVarNew.instance.sPlayerInfoList == null)
        { return;}
        // A partner at index + 1 is required; with 4 players, index 3 returns early.
        if (index >= gStaticVarNew.instance.sPlayerInfoList.Count - 1) 
        { return; }

        PlayerInfo myInfo = (PlayerInfo)gStaticFun.GetTeamOrderedPlayers()[index];
        // The pre-increment also advances the index field by one.
        PlayerInfo partnerInfo = (PlayerInfo)gStaticFun.GetTeamOrderedPlayers()[++index];
        m_partnerName.text = partnerInfo.m_name;
        m_partnerScroe.text = partnerInfo.m_score.ToString();
        m_selfName.text = myInfo.m_name;
        m_selfScroe.text = myInfo.m_score.ToString();
        // The team score is the geometric mean rounded up: 40 and 90 give sqrt(3600) = 60, and 40
        // and 50 give about 44.7, shown as 45.
        m_teamSroe.text = Mathf.CeilToInt(Mathf.Sqrt(myInfo.m_teamScore * partnerInfo.m_teamScore)).ToString();
    }
}
