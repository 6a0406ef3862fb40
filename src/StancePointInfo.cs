/*
 * Per-player stance record: the GUID, the partner GUID, the scene GameObject, the current point
 * index, and point indices for the romantic and appointment layouts, derived from the player's
 * scene point.
 */
using UnityEngine;

public class StancePointInfo
{
    public IStanceEnum srcEnum;

    public uint guid;

    public int curPoint;

    public GameObject player;

    public uint partnerGuid;

    public byte sex;

    /// <summary>
    ///场景内部点位，不会动态调整，即一开始在11点位的玩家，不管怎么调整点位都在11点位
    ///主要用于在玩家无法找到点位上的玩家是来重新调整位置
    /// </summary>
    public int scenePoint = 0;

    //以先找到跳舞组的位置，然后通过玩家的位置来确定他在跳舞组中的位置
    public int romanticTeamDance = 0;

    /// <summary>
    /// 浪漫之夜备用点
    /// </summary>
    public int romanticShowTime_Look = 0;

    public int romanticShowTime_Show = 0;

    public int appointScenePoint;

    public int appointPartnerShowPoint;

    public int appointSelfShowPoint;

    public int appointTeamPoint;

    public int appointSinglePoint;

    /// <summary>
    /// Scene points 2k-1 and 2k map to the same indices. For example, 3 and 4 both give
    /// ceil(x/2)=2, so teamDance is 8, show is 12 and look is 15.
    /// </summary>
    public void InitRomanticStancePoint(int scenePoint)
    {
        this.romanticTeamDance = Mathf.CeilToInt(scenePoint / 2f) + 6;
        this.romanticShowTime_Show = Mathf.CeilToInt(scenePoint / 2f) + 10;
        this.romanticShowTime_Look = Mathf.CeilToInt(scenePoint / 2f) + 13;
    }

    /// <summary>
    /// The self show point is fixed at 100 whatever the scene point. For example, scene point 5
    /// gives single point 25 and partner show point 15.
    /// </summary>
    public void InitAppointmentPoints(int scenePoint)
    {
        appointScenePoint = scenePoint;
        appointSinglePoint = scenePoint + 20;
        appointSelfShowPoint = 100;
        appointPartnerShowPoint = scenePoint + 10;
    }
}
