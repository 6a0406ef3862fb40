/// <summary>
/// Plain holder of one player's basic profile values.
/// </summary>
public class pPersonInfo
{
	public int m_id;
	public int m_gender;
	public string m_nickname;
	public int m_level;
	public int m_exp;
	public int m_money;
	public int m_gold;
	public int m_credit;
	public int m_glamour;
	public int m_liveness;
	public string m_signature;
	public string m_title;
}
