/*
 * Builds the daily task list in a UITable and tracks which row is expanded. initList replaces all
 * rows with one per task in today's list, choosing the task prefab or the reward prefab from each
 * task's record, and then asks the table to reposition. The curExpendItem setter collapses every
 * row's header and toggles which row is expanded. showRewardResult rebuilds the list, plays a
 * sound and shows a result popup that hides itself after two seconds.
 */
using UnityEngine;
using System.Collections.Generic;

public class tMainController : MonoBehaviour {
    public tTaskItemController m_itemTaskPrefab;
    public tTaskItemController m_itemRewardPrefab;
    
    public AudioClip m_rewardSound;

    public UITable m_itemListTable;
    
    public GameObject m_rewardResultGO;

    /// <summary>
    /// Set in Awake so task rows can reach this controller from their click handlers.
    /// </summary>
    public static tMainController sInstance = null;
	void Awake()
	{
		sInstance = this;
	}
	
    void Start () {
        initList();
	}
	
    public void initList()
    {
        // Destroy is deferred to the end of the frame, so the old items are detached first and
        // the table reposition below only sees the new ones.
        List<Transform> oldItems = new List<Transform>();
        foreach (Transform t in m_itemListTable.transform)
        {
            oldItems.Add(t);
        }
        foreach (Transform t in oldItems)
        {
            t.parent = null;
            Destroy(t.gameObject);
        }
        List<tDataLib.Task> taskList = tDataLib.getInstance().getTodayTaskList();
        foreach ( tDataLib.Task task in taskList )
        {
            tTaskItemController item = null;
            // Single-play tasks always use the task prefab and read the single-play record rather
            // than the per-task records.
            if (task.m_taskType == tDataLib.TaskType.kSinglePlay)
            {
                item = Instantiate(m_itemTaskPrefab) as tTaskItemController;
                item.transform.parent = m_itemListTable.transform;
                item.transform.localScale = Vector3.one;
                item.transform.localPosition = Vector3.zero;
                item.initSinglePlay(task);
            }
            else
            {
                // Other tasks need an entry in the record dictionary, or this line throws
                // KeyNotFoundException. Tasks already rewarded use the reward prefab.
                tDataLib.TaskRecord record = tDataLib.getInstance().m_taskRecordDic[task.m_id];
                if (record.m_isReward)
                {
                    item = Instantiate(m_itemRewardPrefab) as tTaskItemController;
                }
                else
                {
                    item = Instantiate(m_itemTaskPrefab) as tTaskItemController;
                }
                item.transform.parent = m_itemListTable.transform;
                item.transform.localScale = Vector3.one;
                item.transform.localPosition = Vector3.zero;
                item.initTask(task);
            }
        }
        // Unsorted keeps the rows in creation order, and repositionNow lays them out on the
        // table's next update.
        m_itemListTable.sorted = false;
        m_itemListTable.repositionNow = true;
    }
	
    private UIButtonTween m_curExpendItem;
    public UIButtonTween curExpendItem
    {
        get { return m_curExpendItem; }
        set
        {
            // Every row with an arrow is first reset to collapsed: arrow down, and the header
            // background tweened to 440 by 93 over 0.1 s.
            foreach (Transform t in m_itemListTable.transform)
            {
                tTaskItemController item = t.GetComponent<tTaskItemController>();
                if (null != item.m_arrowSprite)
                {
                    item.m_arrowSprite.spriteName = "btn_arrow_down";
                    TweenScale.Begin(item.m_titleBgSprite.gameObject, 0.1f, new Vector3(440, 93, 1.0f));
                }
            }
            // Passing the row that is already expanded leaves no row expanded, so the setter acts
            // as a toggle. For a new row, the previous row's tween plays in reverse if its target
            // is active, and then the new header grows to the body background's scale.
            if (value != m_curExpendItem)
            {
                if (null != m_curExpendItem && NGUITools.GetActive(m_curExpendItem.tweenTarget.gameObject) )
                {
                    m_curExpendItem.Play(true);
                }
                m_curExpendItem = value;
                // Expects the tween target's parent to carry the row controller.
                tTaskItemController item = m_curExpendItem.tweenTarget.transform.parent.GetComponent<tTaskItemController>();
                item.m_arrowSprite.spriteName = "btn_arrow_up";
                TweenScale.Begin(item.m_titleBgSprite.gameObject, 0.1f, item.m_bgSprite.transform.localScale);

            }
            else
            {
                m_curExpendItem = null;
            }
        }
    }

    public void showRewardResult()
    {
       // Rebuilt so that every row reflects the current records.
       initList();
       NGUITools.PlaySound(m_rewardSound);
       m_rewardResultGO.SetActive(true);

       PluginUtil.LogEvent("task_get_gift");

       // Invoke finds the method by name, so renaming hideRewardResult would stop the popup from
       // hiding.
       Invoke("hideRewardResult", 2.0f);
    }
    
    void hideRewardResult()
    {
        m_rewardResultGO.SetActive(false);
    }
}
