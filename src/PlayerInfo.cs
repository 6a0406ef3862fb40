/// <summary>
/// One player of the room or dance in gStaticVarNew.sPlayerInfoList: who they are, their ready and
/// online state, and what they did in the dance (score, combo, judgement counts, rewards).
/// Not the same as csPlayerItemController.PlayerInfo, which is a row of the chat friend list.
/// </summary>
public class PlayerInfo
{
    public PlayerInfo(uint guid, string name, int score, int level, int portraitId, int gender)
    {
        m_guid = guid;
        m_name = name;
        m_score = score;
        m_level = level;
        m_portraitId = portraitId;
        m_gender = gender;
    }

    public uint m_guid;
    public string m_name;
    public int m_level;
    public int m_portraitId;
    //0 男 1 女
    public int m_gender;

    //房间状态
    public bool m_isAlready = false;
    public bool m_isOnline = true;

    //积分
    public int m_score = 0;
    public int m_teamScore = 0;
    //排名, 从1开始
    public int m_selfRank = 1;

    //连击
    public int m_combo = 0;
    public int m_maxPCombo = 0;

    //判定次数
    public int m_prefect = 0;
    public int m_great = 0;
    public int m_good = 0;
    public int m_miss = 0;
    /// <summary>
    /// Sum of the accuracy of each judged hit (perfect 1, great 0.75, good-better 0.4, good 0.2,
    /// miss 0) and the number of judged hits; accuracy is m_accuray / m_controlIndex.
    /// </summary>
    public float m_accuray = 0f;
    public float m_controlIndex = 0f;

    //结算奖励
    public int m_Exp = 0;
    public int m_BGold = 0;
    public int m_StarNum = 0;
}
