/*
 * Fills a person's profile view from a PersonalSocialityInfo carried by the "UpdatePersonalInfo"
 * event and keeps it current through smaller events for flowers, name results and experience. The
 * latest info is kept in currentInfo, which the edit and save handlers read and write, so an
 * update must arrive before editing starts. Editing swaps the plain labels for an edit subtree;
 * saving checks the new name and a required item, sends rename and tips requests, and then redraws
 * the view from the changed info. Visitor entries are rebuilt from a prefab on every refresh, with
 * at most five shown.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

internal class PersonalInfoContentController : MonoBehaviour
{
    public UITexture TextureHead;

    public UISprite Sex;
    public UILabel LabelName;
    public UILabel LabelLastLogin;
    public UILabel LabelChannel;
    public UILabel LabelServer;

    public UIButtonBackground ButtonSendFlower;
    public UILabel LabelFlowerAmount;
    public UILabel LabelSendFlower;
    public UILabel LabelEssay;
    public UILabel LabelLevel;
    public UILabel LabelExp;
    public UISlider SliderExp;

    public UILabel LabelDancingSkillValue;
    public UILabel LabelGroupValue;
    public UILabel LabelPositionValue;
    public UILabel LabelPartnerValue;

    public GameObject VisitorArea;
    public GameObject VisitorHeadPictureContainer;
    public UIDraggablePanel DraggablePanel;

    /// <summary>
    /// Last info shown; the edit and save handlers use it, and it is null until the first update.
    /// </summary>
    private PersonalSocialityInfo currentInfo;

    private void Awake()
    {
        EventCenter.Instance.AddEventListener("UpdatePersonalInfo", UpdatePersonalInfo);
        EventCenter.Instance.AddEventListener("EditPersonalInfo", EditPersonalInfo);
        EventCenter.Instance.AddEventListener("SavePersonalInfo", SavePersonalInfo);
        EventCenter.Instance.AddEventListener("OthersInfoUpdated", OtherInfoUpdated);
        EventCenter.Instance.AddEventListener("FlowerUpdated", UpdateFlower);
        EventCenter.Instance.AddEventListener("NameUpdated", UpdateName);
    }

    private void OnDestroy()
    {
        EventCenter.Instance.RemoveEventListener("UpdatePersonalInfo", UpdatePersonalInfo);
        EventCenter.Instance.RemoveEventListener("EditPersonalInfo", EditPersonalInfo);
        EventCenter.Instance.RemoveEventListener("SavePersonalInfo", SavePersonalInfo);
        EventCenter.Instance.RemoveEventListener("OthersInfoUpdated", OtherInfoUpdated);
        EventCenter.Instance.RemoveEventListener("FlowerUpdated", UpdateFlower);
        EventCenter.Instance.RemoveEventListener("NameUpdated", UpdateName);
    }

    private void UpdatePersonalInfo(object sender = null, object personalInfo = null)
    {
        PersonalSocialityInfo temp = personalInfo as PersonalSocialityInfo;
        currentInfo = temp;
        // Sex 0 picks the "nan" sprite and any other value picks "nv".
        Sex.spriteName = temp.sex == 0 ? "nan" : "nv";
        Sex.MarkAsChanged();
        PictureUtil.Instance.SetUserHeadPicture(temp.guid.ToString(), TextureHead, temp.sex, temp.iconId);
        LabelName.text = temp.name;
        // Defaults for a person not found in the local sociality list; the branches below
        // overwrite them.
        LabelLastLogin.text = LanguageUtil.getText("offline");
        LabelChannel.text = LanguageUtil.getText("channel1");
        LabelServer.text = LanguageUtil.getText("hall1");
		
        string url = AppInfo.GateAppBaseUrl + "c=userinfo&a=getUserInfo&uid=" + temp.guid;
        // The reply comes back later, so the callback prepends the city to whatever text the label
        // holds at that time, such as a city before "(elapsed time)".
        ASyncWWWLoader.Instance.Load(url,
                (www, param) =>
                {
                    JsonData result = JsonMapper.ToObject(www.text.Trim());
                    // A reply whose "error" is set leaves the label as it is.
                    if (result.ContainsKey("error") && result["error"] != null)
                        return;
                    string city = (string)result["city"];
                    if (city.Length > 0)
                        LabelLastLogin.text = city + LabelLastLogin.text;
                });

        // Last-login text: self shows online; for a known contact a positive offline time shows
        // the elapsed time in brackets; a zero offline time shows online when online is 1 and
        // offline otherwise; unknown people keep offline.
        if (pMananger.instance.isSelf)
        {
            LabelLastLogin.text = LanguageUtil.getText("online");
        }
        else if (GameMain.instance.GetLocalRoleData().SocialityDic.ContainsKey(temp.name))
        {
            SocialityInfo d = GameMain.instance.GetLocalRoleData().SocialityDic[temp.name];
            if (d.lastOfflineTime > 0)
            {
                LabelLastLogin.text = "(" + TimeUtil.GetFormattedPassedTime(d.lastOfflineTime) + ")";
            }
            else
            {
                LabelLastLogin.text = LanguageUtil.getText("online");
            }
            if (d.online == 1)
            {
                LabelChannel.text = LanguageUtil.getText("channel1");
                LabelServer.text = LanguageUtil.getText("hall1");
            }
            else if (d.lastOfflineTime <= 0)
            {
                LabelLastLogin.text = LanguageUtil.getText("offline");
            }
        }
        // Flowers can be sent only to others, so the button and its label are off on one's own
        // profile.
        ButtonSendFlower.enabled = ButtonSendFlower.isEnabled = !pMananger.instance.isSelf;
        LabelFlowerAmount.text = temp.pop.ToString();
        LabelSendFlower.gameObject.SetActive(!pMananger.instance.isSelf);
        LabelEssay.text = temp.tips;
        LabelLevel.text = "LV " + temp.level + ":";
        LabelExp.text = temp.exp + "/" + ExpConfig.GetCurrentLevelMaxExp(temp.level);
        // Zero experience sets the slider directly; otherwise exp over the level maximum, so 50 of
        // 200 gives 0.25.
        if (temp.exp == 0)
        {
            SliderExp.sliderValue = 0;
        }
        else
        {
            SliderExp.sliderValue = (float)temp.exp/ ExpConfig.GetCurrentLevelMaxExp(temp.level);
        }
        LabelDancingSkillValue.text = SaveLocalMusicResult.getInstance.GetDancingSkillNum().ToString();
        // With no visitors the area is hidden and dragging stops when the content fits.
        if (temp.vistorList.Count < 1)
        {
            VisitorArea.SetActive(false);
            DraggablePanel.disableDragIfFits = true;
        }
        else
        {
            // Visitor items are rebuilt on every refresh, so the current list is shown.
            disposeChildren(VisitorHeadPictureContainer.transform);
            createVisitor(temp.vistorList);
            VisitorArea.SetActive(true);
            DraggablePanel.disableDragIfFits = false;
        }
    }

    private void OtherInfoUpdated(object sender = null, object param = null)
    {
        // param must be a Role; only its raw experience number is shown, without the "/max" part.
        Role r = (Role)param;
        LabelExp.text = r.exp.ToString();
    }

    private void disposeChildren(Transform parent)
    {
        // Destroy is deferred to the end of the frame, so childCount stays fixed and every child
        // is reached; deactivating first hides them at once.
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform temp = parent.GetChild(i);
            temp.gameObject.SetActive(false);
            Destroy(temp.gameObject);
        }
        VisitorHeadPictureContainer.gameObject.GetComponent<UIGrid>().Reposition();
    }

    private void createVisitor(List<VistorInfo> vistorList)
    {
        // At most five visitors are shown; skipped entries do not count toward the five.
        int maxVisitor = 5;
        int actualVisitor = 0;
        foreach (VistorInfo info in vistorList)
        {
            // On one's own profile, the local player's own visit is left out.
            if (info.guid == GameMain.instance.GetLocalRoleData().char_guid && pMananger.instance.isSelf)
            {
                continue;
            }
            GameObject temp =(GameObject)GameObject.Instantiate(ResManager.Load("Prefabs/Prefab_Items/VistorItemNew"));

            // Reparenting keeps the world scale, so the local scale and position are reset to lay
            // the item out in the grid.
            temp.transform.parent = VisitorHeadPictureContainer.transform;
            temp.transform.localScale = new Vector3(1f, 1f, 1f);
            temp.transform.localPosition = new Vector3(0, 0, -1);


            //访客姓名设置
            temp.name = info.name;
            PictureUtil.Instance.SetUserHeadPicture(info.guid.ToString(), temp.transform.FindChild("Head").GetComponent<UITexture>(), info.sex, info.iconId);
            GameObject go = temp.transform.FindChild("Name").gameObject;
            go.GetComponent<UILabel>().text = info.name;

            //访客性别设置
            temp.transform.FindChild("Sex").gameObject.GetComponent<UISprite>().spriteName = info.sex==0? "nan":"nv";

            go = temp.transform.FindChild("LastTime").gameObject;
            go.GetComponent<UILabel>().text = TimeUtil.GetFormattedPassedTime(info.time);

            actualVisitor++;
            // Stops once five items have been created.
            if (actualVisitor == maxVisitor)
            {
                break;
            }
        }
        // Lays out the new items in the grid.
        VisitorHeadPictureContainer.gameObject.GetComponent<UIGrid>().Reposition();
    }

    private void EditPersonalInfo(object sender = null, object param = null)
    {
        // Copies the current name, tips and head into the edit subtree before showing it.
        gameObject.transform.Find("ScrollableContent/Edit/InputName/Label").GetComponent<UILabel>().text = currentInfo.name;
        gameObject.transform.Find("ScrollableContent/Edit/InputEssay/Label").GetComponent<UILabel>().text = currentInfo.tips;
        PictureUtil.Instance.SetUserHeadPicture(currentInfo.guid.ToString(), gameObject.transform.Find("ScrollableContent/Edit/TextureHead").GetComponent<UITexture>(), pMananger.instance.personalInfo.sex, pMananger.instance.personalInfo.iconId);
        setEditVisible(true);
    }

    /// <summary>
    /// Called by the save event; only fields that differ from currentInfo cause requests.
    /// </summary>
    private void SavePersonalInfo(object sender = null, object param = null)
    {
        setEditVisible(false);

        string name = gameObject.transform.Find("ScrollableContent/Edit/InputName/Label").GetComponent<UILabel>().text;
        if (name != currentInfo.name)
        {
            // Without that item a changed name is dropped with a tip, while a changed essay is
            // still saved below.
            if (!GameMain.instance.GetItemManage().GetPlayerIsOwnItem(30030003))//改名卡
            {
                PanelManager.instance.ShowBottomTips(LanguageUtil.getText("notice_change_name_fail"));
            }
            else
            {
                // A valid name is applied locally before the server answers; UpdateName later
                // keeps it or restores the old one.
                if (checkUserName(name))
                {
                    currentInfo.name = name;
                    pMananger.instance.personalInfo.name = name;
                    pDataLib.getInstance().m_name = name;
                    ProNetWorkMsg.ReqReName(name);
                }
            }

        }

        string essay = gameObject.transform.Find("ScrollableContent/Edit/InputEssay/Label").GetComponent<UILabel>().text;
        if (essay != currentInfo.tips)
        {
            currentInfo.tips = essay;
            pMananger.instance.personalInfo.tips = essay;
            ProNetWorkMsg.ReqChangeTips(essay);
        }

        // Redraws the view from the changed info, which also repeats the city request and rebuilds
        // the visitors.
        UpdatePersonalInfo(null, currentInfo);
    }

    private void UpdateName(object sender = null, object param = null)
    {
        // param is the rename result; on failure the profile name falls back to the stored
        // character name, on success the stored name takes the new one.
        bool success = (bool)param;
        if (!success)
        {
            pMananger.instance.personalInfo.name = GameMain.instance.GetLocalRoleData().char_name;
        }
        else
        {
            GameMain.instance.GetLocalRoleData().char_name = pMananger.instance.personalInfo.name;
        }

        if (LabelName != null)
        {
            LabelName.text = pMananger.instance.personalInfo.name;
        }
    }

    /// <summary>
    /// Does nothing on one's own profile; otherwise asks pMananger to send a flower.
    /// </summary>
    private void OnClickSendFlower(GameObject go)
    {
        if (pMananger.instance.isSelf)
        {
            return;
        }

        pMananger.instance.SentFlower();
    }

    private void UpdateFlower(object sender=null, object param=null)
    {
        LabelFlowerAmount.text = pMananger.instance.personalInfo.pop.ToString();
        
    }

    /// <summary>
    /// Accepts 4 to 18 characters of ASCII letters, digits and underscore, so "ab_1" passes, "abc"
    /// is too short and "ab-cd" fails on the dash; each failure shows its own error panel.
    /// </summary>
    private bool checkUserName(string userName)
    {
        if (string.IsNullOrEmpty(userName))
        {
            PanelManager.instance.ShowErrorPanel(LanguageUtil.getText("notice_username_empty"));
            return false;
        }
        if (userName.Length < 4)
        {
            PanelManager.instance.ShowErrorPanel(LanguageUtil.getText("notice_username_short"));
            return false;
        }
        else if (userName.Length > 18)
        {
            PanelManager.instance.ShowErrorPanel(LanguageUtil.getText("notice_username_long"));
            return false;
        }

        for (int i = 0; i < userName.Length; i++)
        {
            char c = userName[i];
            if (   (c < 'a' || c > 'z')
                && (c < 'A' || c > 'Z')
                && (c < '0' || c > '9')
                && c != '_')
            {
                PanelManager.instance.ShowErrorPanel(LanguageUtil.getText("notice_username_character"));
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Editing hides the name, essay and sex display and shows the edit subtree; leaving edit mode
    /// does the reverse.
    /// </summary>
    private void setEditVisible(bool visible)
    {
        GameObject scrollableContent = gameObject.transform.FindChild("ScrollableContent").gameObject;
        LabelName.gameObject.SetActive (!visible);
        LabelEssay.gameObject.SetActive (!visible);
        Sex.gameObject.SetActive (!visible);

        gameObject.transform.FindChild("ScrollableContent/Edit").gameObject.SetActive(visible);
    }

    private void setLabelsInChildrenVisible(Transform parent, bool visible)
    {
        // Passing true includes inactive children, so labels already hidden are reached too.
        UILabel[] labels = parent.GetComponentsInChildren<UILabel>(true);
        for (int i = 0; i < labels.Length; i++)
        {
            labels[i].gameObject.SetActive(visible);
        }
    }
}
