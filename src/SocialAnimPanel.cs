/*
 * Builds one button per loaded social action in a horizontal row, and turns a press into a single
 * or paired action request through SocialAnimControl. Each button's name is its action ID, which
 * OnClickItem parses back to look up the action. A pressed button briefly switches to its "_anxia"
 * sprite and rises before going back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SocialAnimPanel : MonoBehaviour {
    public GameObject mSocialAnimItem;
    private Dictionary<string, GameObject> socialItem = new Dictionary<string,GameObject>();
    private UIGrid mGrid;

    /// <summary>
    /// Horizontal spacing between buttons: the third button (num 2) sits at x = 244.
    /// </summary>
    private static float ITEM_WIDTH = 122f;
	// Use this for initialization
	void Start () {
        // The table in SocialAnimConfig must already be loaded, or the row is built empty.
        CreateItem();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Rebuilds from scratch, so calling it after a reload replaces every button. Order follows the
    /// table's enumeration, not the IDs.
    /// </summary>
    public void CreateItem()
    {
        ClearData();

        int num = 0;
        foreach (SocialAnimation mSocialAnim in SocialAnimConfig.mSocialAnimDic.Values)
        {
            GameObject go = Instantiate(mSocialAnimItem) as GameObject;
            go.name = mSocialAnim.ID.ToString();
            // Each button calls OnClickItem on this panel and passes itself, which is why the ID
            // is stored in go.name.
            go.GetComponent<UIButtonMessage>().target = gameObject;
            go.GetComponent<UIButtonMessage>().functionName = "OnClickItem";
            go.GetComponent<UIButton>().tweenTarget.GetComponent<UISprite>().spriteName = mSocialAnim.IconName;
            go.transform.parent = gameObject.transform;
            go.transform.localScale =new Vector3(1f,1f,1f);
            go.transform.localPosition = new Vector3(ITEM_WIDTH * num, 0f, 0f);
            socialItem.Add(mSocialAnim.ID.ToString(), go);
            num++;
        }
    }

    void ClearData()
    {
        foreach (string mID in socialItem.Keys)
        {
            GameObject go = socialItem[mID];
            DestroyImmediate(go);
        }
        socialItem.Clear();
    }

    public void OnClickItem(GameObject control)
    {
        int id = int.Parse(control.name);
        string iconName = string.Empty;
        if (SocialAnimConfig.mSocialAnimDic.ContainsKey(id))
        {
            SocialAnimation mSocialAnimation = SocialAnimConfig.mSocialAnimDic[id];

            Animation anim= GameMain.instance.m_localCharGameObject.GetComponentInChildren<Animation>();
            // The Animation indexer gives null for a clip the local character lacks. In that case
            // a download notice is shown and the click ends without the pressed look.
            if (anim[mSocialAnimation.SelfAnim]== null)
            {
                string mtxt = LanguageUtil.getText("notice_download");
                PanelManager.instance.ShowBottomTips(mtxt);
                return;
            }
            // Type 1 goes to the single request; any other type goes to the paired request, with
            // its extra checks on the target.
            if (mSocialAnimation.Type == 1)
            {
                SocialAnimControl.sInstance.PlaySingleSocialAnim(mSocialAnimation.SelfAnim, mSocialAnimation.TarAnim, mSocialAnimation.MinDis,mSocialAnimation.Type,id);
            }
            else
            {
                SocialAnimControl.sInstance.PlaySocialAnim(mSocialAnimation.SelfAnim, mSocialAnimation.TarAnim, mSocialAnimation.MinDis, mSocialAnimation.Type, id);
            }

            iconName = mSocialAnimation.IconName;

        }
        // Reached for an ID not in the table too, in which case iconName stays empty.
        ShowSelectedState(control, iconName);
    }

    void ShowSelectedState(GameObject control, string iconName)
    {
        control.GetComponent<UIButton>().tweenTarget.GetComponent<UISprite>().spriteName = iconName + "_anxia";
        
        StartCoroutine(UpdatePosition(control, iconName));
    }

    /// <summary>
    /// Raises the button 10 units for 0.3 seconds, then puts back its height and normal sprite.
    /// Quick repeat presses start overlapping coroutines.
    /// </summary>
    IEnumerator UpdatePosition(GameObject control,string iconName)
    {
        control.transform.localPosition = new Vector3(control.transform.localPosition.x, 10, control.transform.localPosition.z);
        yield return new WaitForSeconds(0.3f);
        control.transform.localPosition = new Vector3(control.transform.localPosition.x, 0, control.transform.localPosition.z);
        control.GetComponent<UIButton>().tweenTarget.GetComponent<UISprite>().spriteName = iconName;
    }

}
