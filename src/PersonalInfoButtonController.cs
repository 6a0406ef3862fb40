/*
 * Shows the action buttons under a person's profile and keeps them in step with the viewed person
 * and the follow relation. Both the profile event and the follow-list event rerun one refresh,
 * which reads the shared pMananger state. That refresh shows add for others not followed, remove
 * and message for followed others, and edit for oneself. The edit and save clicks swap those two
 * buttons and broadcast events that the content view listens to, so editing starts and ends
 * through the event hub rather than through direct calls.
 */
using UnityEngine;

internal class PersonalInfoButtonController : MonoBehaviour
{
    public UIButton ButtonAdd;
    public UIButton ButtonRemove;
    public UIButton ButtonSendMsg;
    public UIButton ButtonSave;
    public UIButton ButtonEdit;

    private void Awake()
    {
        EventCenter.Instance.AddEventListener("UpdatePersonalInfo", UpdatePersonalInfo);
        EventCenter.Instance.AddEventListener("UpdateAttention", UpdateAttention);
        // Runs once at start so the buttons already match the current state before any event
        // arrives.
        UpdateAttention();
    }

    private void OnDestroy()
    {
        EventCenter.Instance.RemoveEventListener("UpdatePersonalInfo", UpdatePersonalInfo);
        EventCenter.Instance.RemoveEventListener("UpdateAttention", UpdateAttention);
    }

    private void UpdatePersonalInfo(object sender = null, object personalInfo = null)
    {
        updateButtons();
    }

    private void UpdateAttention(object sender = null, object param = null)
    {
        updateButtons();
    }

    private void updateButtons()
    {
        var info = pMananger.instance.personalInfo;
        bool isSelf = pMananger.instance.isSelf;
        // isFriend is true when the local player holds an attention relation to the viewed name.
        bool isFriend = CreateSocialityList.HasRelation(info.name,CreateSocialityList.SocialityRelation.SR_Attention);

        ButtonAdd.gameObject.SetActive(!isSelf && !isFriend);
        ButtonRemove.gameObject.SetActive(!isSelf && isFriend);
        ButtonSendMsg.gameObject.SetActive(!isSelf && isFriend);
        ButtonEdit.gameObject.SetActive(isSelf);
        // Edit was just set to isSelf, so this line leaves save hidden in every case; only
        // OnClickEdit shows it.
        ButtonSave.gameObject.SetActive(isSelf && !ButtonEdit.gameObject.activeSelf);
    }

    public void OnClickEdit(GameObject go)
    {
        ButtonSave.gameObject.SetActive(true);
        ButtonEdit.gameObject.SetActive(false);
        EventCenter.Instance.DispatchEvent("EditPersonalInfo");
    }

    public void OnClickSave(GameObject go)
    {
        ButtonSave.gameObject.SetActive(false);
        ButtonEdit.gameObject.SetActive(true);
        EventCenter.Instance.DispatchEvent("SavePersonalInfo");
    }

    public void OnClickAdd(GameObject go)
    {
        ProNetWorkMsg.ReqAttention(pMananger.instance.playerName);
    }

    public void OnClickRemove(GameObject go)
    {
        // ClickAttention is passed by name, so renaming that method needs this string changed too;
        // the cancel request is sent only from there.
        ConfirmPanelController.ShowConfirmPanel(string.Format(LanguageUtil.getText("notice_friend_delete_success"),pMananger.instance.playerName), gameObject, "ClickAttention");

		GameMain.instance.MovePersonCamera(false);
    }

    private void ClickAttention()
    {
        ProNetWorkMsg.ReqCancelAttention(pMananger.instance.playerName);
    }

    public void OnClickSendMsg(GameObject go)
    {
        PanelManager.instance.HideAllPanel();
        PanelManager.instance.ShowPanel("LobbyPanel");

        if (GameMain.instance.m_otherCharGameObject != null)
        {
            // The other player's model is destroyed and the reference cleared, so the lobby does
            // not keep showing it.
            Destroy(GameMain.instance.m_otherCharGameObject);
            GameMain.instance.m_otherCharGameObject = null;
        }

        csMainController.sInstance.m_miniBarController.MessageTo(pMananger.instance.personalInfo.name);

		GameMain.instance.MovePersonCamera(false);
    }
}
