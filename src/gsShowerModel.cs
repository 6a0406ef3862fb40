/*
 * Keeps the highest-scoring player on the show point, point index 1. Start finds gsStanceMananger
 * on /Game/Dancers, picks the first shower, and caches the position of point 1. ProssShower
 * schedules InvokeProssShower 0.3 seconds later. If the top scorer differs from the current shower
 * and no swap is running, it records both players and sets startMoved. Update then eases both
 * players toward each other's spot, swaps their scenePoint values on arrival, and pushes both
 * records back to the manager.
 */
using UnityEngine;

/// <summary>
/// 展示组做管理
/// </summary>

public class gsShowerModel : MonoBehaviour
{

    private GameObject gsStanceObj;

    private gsStanceMananger gsMangerScript;

    //用于找到首歌展示点上的玩家
    private uint showingGUID = 0;

    //一首歌开始的时候主唱展示点的位置
    private Vector3 showingPosition;

    //分数最高玩家所在的位置
    private Vector3 fromPositon;

    //找到现在展示点的玩家
    private StancePointInfo showingPlayer;

    //找到现在展示点目标玩家
    private StancePointInfo newShower;

    private bool startMoved = false;

    //当前首歌里面最高的分数
    private int curHightScroe = 0;
    private int temShowerIndex = -1;

    // Use this for initialization
    private void Start()
    {
        gsStanceObj = GameObject.Find("/Game/Dancers");
        gsMangerScript = gsStanceObj.GetComponent<gsStanceMananger>();

        if (IsDanceModel.NetWork_Dance == dgDefine.IdanceModel)
        {
            // Network games start with the room master on the show point, while local play uses
            // GUID 1.
            showingGUID = GameMain.instance.m_localGameData.roomMaster;
        }
        else
        {
            showingGUID = 1;
        }
        //初始划第一个示范点的位置
        showingPosition = gsMangerScript.GetPlayerPositionByIndex(1);
        showingPlayer = gsMangerScript.GetPlayerByGUID(showingGUID);
    }

    // Update is called once per frame
    private void Update()
    {
        if (startMoved)
        {
            StartMove();
        }
    }

    //取得当前总分最高的玩家
    private uint GetHightScore()
    {
        // Uses a strict > from 0, so if every score is 0 or less, hightGUID stays 0.
        int MaxScore = 0;
        uint hightGUID = 0;
        for (int i = 0; i < gStaticVarNew.instance.sPlayerInfoList.Count; i++)
        {
            PlayerInfo player = (PlayerInfo)gStaticVarNew.instance.sPlayerInfoList[i];
            if (player.m_score > MaxScore)
            {
                MaxScore = player.m_score;
                hightGUID = player.m_guid;
            }
        }
        // When the best score equals the previous best, the larger of the found GUID and the
        // current shower's GUID wins. For example, a tie at 100 found on GUID 4 while GUID 7 shows
        // keeps 7. An all-zero round returns showingGUID, so nothing moves.
        if (curHightScroe == MaxScore)
        {
            hightGUID = hightGUID > showingGUID ? hightGUID : showingGUID;
        }
        curHightScroe = MaxScore;
        return hightGUID;
    }

    private void InvokeProssShower()
    {
        // Runs before the startMoved check, so curHightScroe is updated even while a swap is
        // running.
        uint shower = GetHightScore();
        if (startMoved)
        {
            return;
        }
        if (shower == showingGUID)
        {
            return;
        }
        newShower = gsMangerScript.GetPlayerByGUID(shower);
        if (null == newShower)
        {
            return;
        }
        //用户展示位最高分玩家要移动
        fromPositon = gsMangerScript.GetPlayerPositionByIndex(newShower.scenePoint);
        showingPlayer = gsMangerScript.GetPlayerByGUID(showingGUID);
        startMoved = true;
    }

    public void ProssShower()
    {
        base.Invoke("InvokeProssShower", 0.3f);
    }

    //一首歌开始的时候开始交换展示组的位置
    private void StartMove()
    {
        if (null == newShower || null == showingPlayer)
        {
            return;
        }
        if ((null == newShower.player) || (null == showingPlayer.player))
        {
            return;
        }

        // Each frame closes a deltaTime*5 fraction of the remaining gap, which eases out and never
        // lands exactly. The 0.3 distance check and the snap below finish the move.
        newShower.player.transform.position = Vector3.Lerp(newShower.player.transform.position, showingPosition, Time.deltaTime * 5.0f);
        showingPlayer.player.transform.position = Vector3.Lerp(showingPlayer.player.transform.position, fromPositon, Time.deltaTime * 5.0f);

        // Set on every frame of the move, so a check made during the swap already compares against
        // the new shower.
        showingGUID = newShower.guid;

        if ((Vector3.Distance(newShower.player.transform.position, showingPosition) <= 0.3f) && (Vector3.Distance(showingPlayer.player.transform.position, fromPositon) <= 0.3f))
        {
            // Swaps the scene points through temShowerIndex. For example, a new shower at point 6
            // gets 1, and the old shower gets 6.
            this.temShowerIndex = newShower.scenePoint;
            newShower.scenePoint = 1;
            showingPlayer.scenePoint = temShowerIndex;
            newShower.player.transform.position = showingPosition;
            showingPlayer.player.transform.position = fromPositon;
            //最后一定要将位置信息同步
            this.UpdatePlayerStanceInfor(showingPlayer);
            this.UpdatePlayerStanceInfor(newShower);
            this.temShowerIndex = -1;
            startMoved = false;
        }
    }

    private void UpdatePlayerStanceInfor(StancePointInfo newInfo)
    {
        gsMangerScript.UpdatePlayerStanceInfor(newInfo);
    }
}
