/*
 * During a romantic-time show, this moves one sex's dancers to their camera-facing show points and
 * the other sex's dancers to their look points, then later sends both back to their scene points.
 * Each phase clears the shared m_showPlayerList and fills it through
 * gsStanceMananger.sInstance.GetSexByGUID with sex value 0 or 1. It then walks the list with Move,
 * MoveBack or MoveToNormalScene, and each walker passes a position and a stance index to
 * SetSingleMoveData. The walkers read whatever the last fill left, so a fill must come right
 * before each walk.
 */
using System.Collections;
using UnityEngine;
/// <summary>
/// 浪漫时刻对着镜头欣赏自己舞蹈分数的玩家
/// </summary>

public class PlayerShowTime : MonoBehaviour
{
    private GameObject gsStanceObj = null;
    private gsStanceMananger gsMangerScript = null;


    /// <summary>
    /// Reused scratch list of StancePointInfo entries for a single sex; it holds only the result of
    /// the most recent GetSexByGUID fill.
    /// </summary>
    private ArrayList m_showPlayerList = new ArrayList();

    /// <summary>
    /// Set in Awake so other scripts can reach the show methods; if several instances exist, the
    /// last one to wake is kept.
    /// </summary>
    public static PlayerShowTime sInstance = null;

    void Awake()
    {
        sInstance = this;
    }

	// Use this for initialization
	void Start ()
    {
        gsStanceObj = GameObject.Find("/Game/Dancers");
        gsMangerScript = gsStanceObj.GetComponent<gsStanceMananger>();
	}
	
	// Update is called once per frame
	void Update () 
    {
		
	}
   
    /// <summary>
    /// 个人浪漫时刻看镜头
    /// </summary>
    /// <param name="showSex">0男 1女</param>
    public void SetMoveToShowPoint(byte showSex) 
    { // 0男 1女
        // Any nonzero value, not only 1, takes the girl branch.
        if (showSex == 0)
        {
            ShowBoy(showSex); 
        }
        else 
        {
            ShowGirl(showSex); 
        }
    }
    
    /// <summary>
    /// 浪漫时刻镜头分数结束
    /// </summary>
    public void ShowTimeOver()
    {
        TimeOver();
    }

    /// <summary>
    /// 控制男玩家身体
    /// </summary>
    public void ShowBoy(byte showSex)
    {
        // The boys (0) go to their show points and the girls (1) to their look points; ShowGirl
        // does the same with the roles swapped.
        m_showPlayerList.Clear();
        gsStanceMananger.sInstance.GetSexByGUID(0, ref m_showPlayerList);
        Move();
        m_showPlayerList.Clear();
        gsStanceMananger.sInstance.GetSexByGUID(1, ref m_showPlayerList);
        MoveBack();
    }

    /// <summary>
    /// 控制女玩家身体
    /// </summary>
    public void ShowGirl(byte showSex)
    {
        m_showPlayerList.Clear();
        gsStanceMananger.sInstance.GetSexByGUID(1, ref m_showPlayerList);
        Move();
        m_showPlayerList.Clear();
        gsStanceMananger.sInstance.GetSexByGUID(0, ref m_showPlayerList);
        MoveBack();
    }
    /// <summary>
    /// 看镜头移动
    /// </summary>
    private void Move()
    {
        for (int i = 0; i < m_showPlayerList.Count; i++)
        {
            StancePointInfo spi = (StancePointInfo)m_showPlayerList[i];
            // The stance index is turned into a position here, and the same index is passed on
            // together with the entry fetched again from dicStancePointInfo by guid.
            Vector3 pos = gsStanceMananger.sInstance.GetPlayerPositionByIndex(spi.romanticShowTime_Show);
            if (spi == null) { continue; }
            // Entries with no player object are skipped and issue no move.
            if (spi.player == null) { continue; }
            gsStanceMananger.sInstance.SetSingleMoveData(pos, gsStanceMananger.sInstance.dicStancePointInfo[spi.guid], spi.romanticShowTime_Show);
        }
    }

    /// <summary>
    /// 看镜头移动 返回
    /// </summary>
    public void MoveBack()
    {
        for (int i = 0; i < m_showPlayerList.Count; i++)
        {
            StancePointInfo spi = (StancePointInfo)m_showPlayerList[i];
            Vector3 pos = gsStanceMananger.sInstance.GetPlayerPositionByIndex(spi.romanticShowTime_Look);
            if (spi == null) { continue; }
            if (spi.player == null) { continue; }
            gsStanceMananger.sInstance.SetSingleMoveData(pos, gsStanceMananger.sInstance.dicStancePointInfo[spi.guid], spi.romanticShowTime_Look);
        }
    }


    /// <summary>
    /// 看镜头时间到
    /// </summary>
    private void TimeOver()
    {
        // Both sexes go back to their scenePoint, girls first.
        m_showPlayerList.Clear();
        gsStanceMananger.sInstance.GetSexByGUID(1, ref m_showPlayerList);
        MoveToNormalScene();
        m_showPlayerList.Clear();
        gsStanceMananger.sInstance.GetSexByGUID(0, ref m_showPlayerList);
        MoveToNormalScene();  
    }

    //回到原位
    void MoveToNormalScene()
    {
        for (int i = 0; i < m_showPlayerList.Count; i++)
        {
            StancePointInfo spi = (StancePointInfo)m_showPlayerList[i];
            Vector3 pos = gsStanceMananger.sInstance.GetPlayerPositionByIndex(spi.scenePoint);
            if (spi == null){continue;}
            if (spi.player == null) { continue; }
            gsStanceMananger.sInstance.SetSingleMoveData(pos, gsStanceMananger.sInstance.dicStancePointInfo[spi.guid], spi.scenePoint);
        }
    }
}
