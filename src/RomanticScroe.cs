/*
 * Score panel for one pair: updateTeamScroe shows the names and scores of the team-ordered players
 * at teamIndex and teamIndex + 1, works out their team score, and reports it under teamID through
 * gStaticFun.UpdateTeamInfo.
 */
using UnityEngine;

public class RomanticScroe : MonoBehaviour 
{
    public uint m_PlayerGuid;
    public uint m_PlayerPartnerGuid;
    public UILabel m_selfName;
    public UILabel m_selfScroe;
    public UILabel m_partnerName;
    public UILabel m_partnerScroe;
    public UILabel m_uiTteamScroe;
    public int teamIndex;
    public int teamID;

	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    /// <summary>
    /// 更新战队分数
    /// </summary>
    public void updateTeamScroe()
    {
        int num = teamIndex;

        // A partner slot is required; with 6 players, teamIndex 5 returns early.
        if ((num + 1) >= gStaticVarNew.instance.sPlayerInfoList.Count)
        { return;}

        PlayerInfo selfInfo = (PlayerInfo)gStaticFun.GetTeamOrderedPlayers()[num];
        // num is a local copy, so teamIndex itself stays the same across calls.
        PlayerInfo partnerInfo = (PlayerInfo)gStaticFun.GetTeamOrderedPlayers()[++num];

        m_selfName.text = selfInfo.m_name;
        m_partnerName.text = partnerInfo.m_name;

        m_selfScroe.text = selfInfo.m_score.ToString();
        m_partnerScroe.text = partnerInfo.m_score.ToString();

        int selfteamScroe = selfInfo.m_teamScore;
        int partnerTeamScroe = partnerInfo.m_teamScore;

        // This is the rounded-up geometric mean, so 30 and 120 give sqrt(3600) = 60.
        int nteamScroe = Mathf.CeilToInt(Mathf.Sqrt(selfteamScroe * partnerTeamScroe));
        m_uiTteamScroe.text = nteamScroe.ToString();

        gStaticFun.UpdateTeamInfo(teamID, nteamScroe);
    }
}
