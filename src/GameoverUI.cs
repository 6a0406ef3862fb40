/*
 * Builds the end-of-song result screen, and each component does its work once in Start, so the
 * data it reads must be final by then. dgPayerGrade reads a star count from ExpConfig and, for
 * each of three star slots, shows either the lit star or its grey version. dgPlayerRank hides the
 * rank rows that have no matching entry in gStaticVarNew.instance.sPlayerInfoList. It then fills
 * the remaining rows through each row's dgPlayerRankElement.SetShowData. dgStatictisSelf copies
 * the hit counts from dgUIResultController and the max combo from dgUIComboController into its
 * labels.
 */
using UnityEngine;

public class dgPayerGrade : MonoBehaviour
{
    public int iStarNum = 0;
    public GameObject StarOneObject;
    public GameObject StarOneGrayObject;
    public GameObject StarTwoObject;
    public GameObject StarTwoGrayObject;
    public GameObject StarThreeObject;
    public GameObject StarThreeGrayObject;

    void Start()
    {
        // Any value other than 1, 2 or 3 falls to the default case, which greys out every star.
        iStarNum = ExpConfig.iStarNum;

        // References set in the Inspector are kept, and only empty ones are looked up by name.
        // GameObject.Find returns only active objects, so each named star must exist and be active
        // when Start runs, because SetStarShow dereferences both objects.
        if (StarOneObject == null)
        {
            StarOneObject = GameObject.Find("Star1");
        }
        if (StarTwoObject == null)
        {
            StarTwoObject = GameObject.Find("Star2");
        }
        if (StarThreeObject == null)
        {
            StarThreeObject = GameObject.Find("Star3");
        }

        if (StarOneGrayObject == null)
        {
            StarOneGrayObject = GameObject.Find("Star1_Gray");
        }
        if (StarTwoGrayObject == null)
        {
            StarTwoGrayObject = GameObject.Find("Star2_Gray");
        }
        if (StarThreeGrayObject == null)
        {
            StarThreeGrayObject = GameObject.Find("Star3_Gray");
        }

        // Lights the first iStarNum stars and greys the rest. For example, 2 lights Star1 and
        // Star2 and shows Star3_Gray.
        switch (iStarNum)
        {
            case 1:
                SetStarShow(StarOneObject, StarOneGrayObject, true);
                SetStarShow(StarTwoObject, StarTwoGrayObject, false);
                SetStarShow(StarThreeObject, StarThreeGrayObject, false);
                break;
            case 2:
                SetStarShow(StarOneObject, StarOneGrayObject, true);
                SetStarShow(StarTwoObject, StarTwoGrayObject, true);
                SetStarShow(StarThreeObject, StarThreeGrayObject, false);
                break;
            case 3:
                SetStarShow(StarOneObject, StarOneGrayObject, true);
                SetStarShow(StarTwoObject, StarTwoGrayObject, true);
                SetStarShow(StarThreeObject, StarThreeGrayObject, true);
                break;
            default:
                SetStarShow(StarOneObject, StarOneGrayObject, false);
                SetStarShow(StarTwoObject, StarTwoGrayObject, false);
                SetStarShow(StarThreeObject, StarThreeGrayObject, false);
                break;
        }
    }

    /// <summary>
    /// Keeps exactly one object of each lit/grey pair active. SetActiveRecursively applies the
    /// state to the object and all of its children.
    /// </summary>
    private void SetStarShow(GameObject LightObject, GameObject GrayObject, bool bShow)
    {
        if (bShow)
        {
            LightObject.SetActiveRecursively(true);
            GrayObject.SetActiveRecursively(false);
        }
        else
        {
            LightObject.SetActiveRecursively(false);
            GrayObject.SetActiveRecursively(true);
        }
    }
}

public class dgPlayerRank : MonoBehaviour
{

    #region 玩家排名最多只有四个排名信息， 该组件用于对玩家信息进行管理
    /// <summary>
    /// Rows are matched to player entries by position: row i shows list entry i.
    /// </summary>
    public GameObject[] playerRanks;
    dgPlayerRankElement[] m_rankElements;
    #endregion

    void Start()
    {
        SetRankData();
    }

    void Update()
    {

    }

    //根据 gStaticVarNew.instance.sPlayerInfoList
    void SetRankData()
    {
        // Rows whose position is at or past the entry count are deactivated. For example, with 3
        // entries and 4 rows, only the fourth row is hidden.
        int index = gStaticVarNew.instance.sPlayerInfoList.Count;
        int i = -1;
        foreach (GameObject tmpObj in playerRanks)
        {
            i++;
            if (index > i)
            {
                continue;
            }
            tmpObj.SetActiveRecursively(false);
        }

        // Runs after the hiding loop, and GetComponentsInChildren(false) skips inactive objects,
        // so hidden rows are left out of m_rankElements.
        GetRankElement();
        SetPlayerNumber();
    }

    void GetRankElement()
    {
        m_rankElements = this.GetComponentsInChildren<dgPlayerRankElement>(false);
    }

    void SetPlayerNumber()
    {
        int count = 0;
        // UpdatePlayerRankSort is called before the list is read, so whatever it does to the list
        // shows up in the row order.
        if (null != dgUIScoreRankController.sInstance)
        {
            dgUIScoreRankController.sInstance.UpdatePlayerRankSort();
        }

        foreach (PlayerInfo curInfo in gStaticVarNew.instance.sPlayerInfoList)
        {
            // count indexes playerRanks directly, so the list must not hold more entries than
            // there are rows.
            GameObject curPlayerRank = playerRanks[count];
            dgPlayerRankElement curElement = curPlayerRank.GetComponent<dgPlayerRankElement>();
            count++;

            // In local mode every entry, and in network mode only the local character's entry, has
            // its max perfect combo replaced by the value from dgUIComboController. Other players
            // keep the value they already had.
            if ((IsDanceModel.Local_Dance == dgDefine.IdanceModel) || (curInfo.m_guid == GameMain.instance.m_localCharGUID))
            {
                curInfo.m_maxPCombo = dgUIComboController.sInstance.m_max_PCombo;
            }

            curElement.SetShowData(curInfo.m_name, curInfo.m_score.ToString(), curInfo.m_selfRank.ToString(), curInfo.m_maxPCombo.ToString());
        }
    }
}

public class dgPlayerRankElement : MonoBehaviour
{
    public UILabel m_playerName;
    public UILabel m_playerScroe;
    public UILabel m_playerRank;
    public UILabel m_playerGold;
    public UILabel m_playerPoint;

    void Start()
    {

    }

    void Update()
    {

    }

    /// <summary>
    /// The gold label is always set to "0", and the max combo goes into m_playerPoint.
    /// </summary>
    public void SetShowData(string name, string scroe, string rank, string strMaxCombo)
    {
        m_playerName.text = name;
        m_playerScroe.text = scroe;
        m_playerRank.text = rank;
        m_playerGold.text = "0";
        m_playerPoint.text = strMaxCombo;
    }
}

public class dgStatictisSelf : MonoBehaviour
{

    public UILabel m_labelGood;
    public UILabel m_labelPrefect;
    public UILabel m_labelMiss;
    public UILabel m_labelCombo;
    public UILabel m_labelCritical;
    void Start()
    {
        GetSelfData();
    }

    void Update()
    {

    }

    /// <summary>
    /// Reads the dgUIResultController and dgUIComboController singletons directly, so both must
    /// exist when Start runs.
    /// </summary>
    void GetSelfData()
    {
        m_labelGood.text = dgUIResultController.sInstance.m_goodNum.ToString();
        m_labelPrefect.text = dgUIResultController.sInstance.m_perfectNum.ToString();
        m_labelMiss.text = dgUIResultController.sInstance.m_missNum.ToString();
        m_labelCombo.text = dgUIComboController.sInstance.m_max_PCombo.ToString();
        m_labelCritical.text = dgUIResultController.sInstance.m_criticalNum.ToString();
    }
}
