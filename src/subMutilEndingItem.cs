/*
 * Displays one player's row in the multiplayer results, which has a compact form and an expanded
 * form with hit counts, combo and level sprites. The panel calls SetData once per row. SetData
 * caches the icon and background layout, fills name, money, experience and score, and picks the
 * rank sprite and portrait. The first row opens expanded and the others stay compact. Selecting a
 * row goes through the panel's refashItemPos, which collapses every row with hideBigItem and then
 * calls ShowBigItem on the chosen one. The local player's counts come from the live result and
 * combo controllers, and other players' counts come from PlayerInfo.
 */
using UnityEngine;

public class subMutilEndingItem : MonoBehaviour
{
    public GameObject m_bigItem;
    public GameObject m_smallItem;
    public GameObject m_smallBackGround; //小背景
    public GameObject m_bigBackGournd;   //大背景

    public GameObject m_levelupIcon;

    public UILabel m_levelString;
    public GameObject m_iconTex;

    //UIItem两个背景的高度差值
    private float m_difValue;

    //玩家当前等级
    private int m_curLevel;

    public UILabel m_PlayerName;
    public UILabel m_money;
    public UILabel m_exp;
    public UILabel m_score;

    public UILabel m_prefect;
    public UILabel m_great;
    public UILabel m_good;
    public UILabel m_miss;
    public UILabel m_combo;
    /// <summary>
    /// SetData caches the counts here, and they are written to labels only when the row expands.
    /// </summary>
    private int prefect;
    private int great;
    private int good;
    private int miss;
    private int combo;

    public UISlicedSprite[] m_slicedSprites;

    public UISlicedSprite m_Rank;

    public UISlicedSprite m_badgeSprite;

    private Vector3 leveLupIconPos = Vector3.zero;
    /// <summary>
    /// The icon's compact position and scale, captured in SetControlData before any resizing; the
    /// compact form restores them.
    /// </summary>
    private Vector3 m_iconVec = Vector3.zero;
    private Vector3 m_iconScale = Vector3.zero;

	// Use this for initialization
	void Start()
    {
	}
	
	// Update is called once per frame
	void Update()
    {
	}

    public void hideBigItem()
    {
        m_smallBackGround.active = true;
        m_bigItem.SetActiveRecursively(false);
        UpdateIconSize(false);
        SetLevelIcon();
        UpdateRank(false);
    }

    public void ShowBigItem()
    {
        AddScaleTween();
        BigItemSetting();
    }

    void BigItemSetting()
    {
        m_smallBackGround.active = false;
        m_bigItem.SetActiveRecursively(true);
        UpdateIconSize(true);
        SetSecondData();
        hideLevelIcon();
        UpdateRank(true);
        SetLevel();
    }

    public void OnSelectdSmall( GameObject control )
    {
        RefashPos();
    }

    void RefashPos()
    {
        // The index comes from the GameObject name, which CreateItems sets to the loop index; a
        // non-numeric name makes int.Parse throw.
        int index = int.Parse(gameObject.name);
        dgMutiplayEndingPanel.sInstance.refashItemPos(index,m_difValue);
    }

    void AddScaleTween()
    {
        RemoveScaleTween();
        TweenScale scaleTween = gameObject.AddComponent("TweenScale") as TweenScale;
        scaleTween.duration = 0.1f;
        // Starting at (1,0,0) makes the row open out vertically from zero height over 0.1 s.
        scaleTween.from = Vector3.right;
        scaleTween.to = Vector3.one;

    }

    void RemoveScaleTween()
    {
       
        TweenScale scaleTween = gameObject.GetComponent<TweenScale>();
        if (scaleTween != null)
            Destroy(scaleTween);
    }

    void UpdateIconSize(bool isScale)
    {
        // The expanded icon is 130 x 130. The compact values come from cached fields, so
        // SetControlData must have run first.
        Vector3 bigIconScale = new Vector3(130,130,1.0f);
        Vector3 smallIconVec = m_iconVec;
        Vector3 smallIconScale = m_iconScale;
        if( isScale )
        {
            m_iconTex.transform.localScale = bigIconScale;
            UpdateIconPos(m_iconTex,smallIconScale,bigIconScale);
        }
        else
        {
            m_iconTex.transform.localScale = smallIconScale;
            m_iconTex.transform.localPosition = smallIconVec;
        }
    }

    void UpdateIconPos(GameObject icon,Vector3 curScale, Vector3 targetScale)
    {
        Vector3 cur = icon.transform.localPosition;
        float difX = targetScale.x - curScale.x;
        float difY = targetScale.y - curScale.y;
        // Shifts the icon to fit its larger size: going from an 80 x 80 compact scale to 130 x 130
        // moves it 10 right and 25 down.
        icon.transform.localPosition = new Vector3(cur.x + difX / 5.0f, cur.y - difY / 2.0f, cur.z);
    }
    
    void SetLevelIcon()
    {
        m_levelupIcon.active = true;

        string spriteStr = string.Empty;
        int num = 0;
        // Fills a sprite name and a count for the level; the count is shown as text here, and in
        // SetLevel it sets how many m_slicedSprites stay visible.
        GameMain.instance.GetLevelTextures(m_curLevel, ref spriteStr, ref num);

        UISlicedSprite levelSprite = m_levelupIcon.GetComponent<UISlicedSprite>();
        levelSprite.spriteName = spriteStr;

        m_levelString.text = num.ToString();
    }

    void hideLevelIcon()
    {
        m_levelupIcon.active = false;
        m_levelString.text = string.Empty;
    }

    void ChangeSelfBackground()
    {
        m_smallBackGround.GetComponent<UISlicedSprite>().spriteName = "playerBackground";
    }

    public void SetData( PlayerInfo pi, int index )
    {
        SetControlData(pi);

        m_curLevel = pi.m_level;
        SetRank(index);
        byte gender = GetPlayerGender(pi.m_guid);
        SetIcon(pi.m_guid,gender,pi.m_portraitId);
        if( index == 0 )
        {
            ShowSecondItemEffect();
            BigItemSetting();
            return;
        }

        hideBigItem();
        SetLevelIcon();
    }

    private byte GetPlayerGender(uint guid)
    {
        // The local player's gender comes from the local role data, and others are looked up in
        // GameMain's character list; an unknown guid falls back to 1.
        if (guid == GameMain.instance.m_localCharGUID)
        {
            return GameMain.instance.GetLocalRoleData().sex;
        }

        for (int i = GameMain.instance.m_InterCharDataList.Count, j = 0; j < i; j++)
        {
            InterCharacter ic = GameMain.instance.m_InterCharDataList[j] as InterCharacter;
            if (ic.guid == guid)
                return ic.InterCharData.RoleData.sex;
        }
        return 1;
    }

    private void SetControlData( PlayerInfo pi )
    {
        m_iconVec = m_iconTex.transform.localPosition;
        m_iconScale = m_iconTex.transform.localScale;

        leveLupIconPos = m_levelupIcon.transform.localPosition;
        float bigV = m_bigBackGournd.transform.localScale.y;
        float smallV = m_smallBackGround.transform.localScale.y;
        // The height gain is the difference between the two backgrounds' y scales, so 140 and 80
        // give 60, which the panel uses to push lower rows down.
        m_difValue = bigV - smallV;
        m_PlayerName.text = pi.m_name;
        m_money.text = pi.m_BGold.ToString();
        m_exp.text = pi.m_Exp.ToString();
        m_score.text = pi.m_score.ToString();
        prefect = 0;
        great = 0;
        good = 0;
        miss = 0;
        combo = 0;
        // For the local player, the live controllers are read instead of PlayerInfo, and the
        // background switches to playerBackground to mark the player's own row.
        if( pi.m_guid == GameMain.instance.m_localCharGUID )
        {
            prefect = dgUIResultController.sInstance.m_perfectNum;
            great = dgUIResultController.sInstance.m_greatNum;
            good = dgUIResultController.sInstance.m_goodNum;
            miss = dgUIResultController.sInstance.m_missNum;
            combo = dgUIComboController.sInstance.m_max_PCombo;
            ChangeSelfBackground();
            return;
        }
        prefect = pi.m_prefect;
        great = pi.m_great;
        good = pi.m_good;
        miss = pi.m_miss;
        combo = pi.m_maxPCombo;
    }

    private void SetSecondData()
    {
        m_prefect.text = prefect.ToString();
        m_great.text = great.ToString();
        m_good.text = good.ToString();
        m_miss.text = miss.ToString();
        m_combo.text = combo.ToString();
    }

    private void SetLevel()
    {
        string spriteStr = string.Empty;
        int num = 0;
        GameMain.instance.GetLevelTextures(m_curLevel, ref spriteStr, ref num);
        
        for(int i =0 ,j = m_slicedSprites.Length; i< j; i++)
        {
            UISlicedSprite levelSprite = m_slicedSprites[i];
            // With num = 3 and five sprites, the first three get the level sprite and the last two
            // are deactivated.
            if( i < num )
            {
                levelSprite.spriteName = spriteStr;
            }
            else
            {
                levelSprite.active = false;
            }
        }
    }

    private void SetIcon(uint guid,int gender,int portraitId)
    {
        m_iconTex.GetComponent<PortraitController>().loadPortraitWithId(guid, gender, portraitId);
    }

    private void SetRank(int index)
    {
        // Index 0 gives "rank1" and index 2 gives "rank3".
        string spriteStr = "rank" + (index+1).ToString();
        m_Rank.spriteName = spriteStr;
    }

    private void UpdateRank( bool isBig )
    {
        // The expanded rank sprite is 53 x 84 and lowered to y -30, the compact one is 39 x 48 at
        // y 0, and x is kept in both cases.
        if( isBig )
        {
            m_Rank.transform.localPosition = new Vector3(m_Rank.transform.localPosition.x,-30.0f,0);
            m_Rank.transform.localScale = new Vector3(53,84,0);
        }
        else
        {
            m_Rank.transform.localPosition = new Vector3(m_Rank.transform.localPosition.x,0.0f,0);
            m_Rank.transform.localScale = new Vector3(39,48,0);
        }
    }

    private void ShowSecondItemEffect()
    {
        // Grows the badge from zero to 54 x 81 over 0.5 s after a 1.5 s delay; SetData calls this
        // only for the first row.
        TweenScale scaleTween = m_badgeSprite.gameObject.AddComponent("TweenScale") as TweenScale;
        scaleTween.from = Vector3.zero;
        scaleTween.to = new Vector3(54,81,0);
        scaleTween.duration = 0.5f;
        scaleTween.delay = 1.5f;
    }
}
