/// <summary>
/// One romantic-mode couple in gStaticVarNew.sTeamInfoList. A guid of 0 is an empty place.
/// </summary>
public class TeamInfo
{
    public uint m_teamMaleGuid = 0;
    public uint m_teamFemaleGuid = 0;
    //队伍积分 (两人队伍分的几何平均, RomanticScroe 算出)
    public int m_teamScore = 0;
}
