/// <summary>
/// The pending level-up reward that ExpConfig.ShowDiamondPanel announces: set after a dance finished
/// offline (ExpConfig) or when the server sends SMSG_GET_DIAMONDS_PLS.
/// </summary>
public class LevelUpManage
{
    // Diamond notices received since login (0 until the first one; cleared on logout).
    public static int iDiamondTime = 0;
    // Diamonds the level-up brings.
    public static long iDiamondNum = 0;
    // The level reached (0 when the notice came before the self info).
    public static int iLevel = 0;
    // 0: only a bottom tip and the diamond request; otherwise the level-up panel.
    public static int inotice_flag = 0;
    // Whether the dance that brought the level-up was local or networked.
    public static IsDanceModel curNetWay = IsDanceModel.None;
    // Physical power restored at the new level.
    public static int iLevelUpPower = 0;
}
