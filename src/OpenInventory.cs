/*
 * Opens either the mall or the inventory panel, depending on curType. Each path hides all panels,
 * shows and centres the chosen one, sets ItemManage's IsBag flag, restores the player's look and
 * calls UpdatePlayerInfo. UpdatePlayerInfo places the camera, plays the lobby animation, and
 * reloads money and mall config. Each path then switches the scene's 3D buttons and turns player
 * rotation on.
 */
using UnityEngine;

public class OpenInventory : MonoBehaviour
{
    public enum OpenContent
    {
        BagType = 0,
        MallType,
    }
    int curBagType;
    public OpenContent curType = OpenContent.MallType;

    /// <summary>
    /// Opens the bag like the BagType branch of OnClick, but without the camera-moving guard, the
    /// already-open check, the avatar flag or the 3D button change.
    /// </summary>
    public void OnOpenBag()
    {
        PanelManager.instance.HideAllPanel();
        PanelManager.instance.ShowPanel(LanguageUtil.getText("NewInventoryPanel"));
        GameObject item = GameObject.Find(LanguageUtil.getText("NewInventoryPanel"));
        item.transform.localPosition = new Vector3(0, 0, 0);
        GameMain.instance.GetItemManage().IsBag = true;
        GameMain.instance.RecoverPlayerImage();
        GameMain.instance.OpenPlayerRotation();
        UpdatePlayerInfo();
    }

    void UpdatePlayerInfo()
    {
        GameObject obj = GameObject.Find("Def_Camera");
        Vector3 newVector = pAdjustPosition.response(new Vector3(-2.75f, 2.3f, 7.78f),true);
        obj.gameObject.transform.localPosition = newVector;

        Animation anim = GameMain.instance.m_localCharGameObject.GetComponentInChildren<Animation>();
        if (null != anim)
        {
            string defineAnim = GameDefine.GetGameDefine((int)GameDefine.GameDefAnswer.AnswerLobbyAnimation);
            // The defined text is split on ';' and the role's sex value picks the clip, e.g.
            // "idleA;idleB" with sex 1 plays "idleB", so it needs one entry per sex value.
            string[] aDefineAnim = defineAnim.Split(new char[] { ';' });

            anim.Play(aDefineAnim[(int)GameMain.instance.GetLocalRoleData().sex], PlayMode.StopAll);
            anim.wrapMode = WrapMode.Loop;
        }

        ExpConfig.UpdateAllMoney();
        MallConfig.LoadMallConfig();
    }

    /// <summary>
    /// Open Shop Panel
    /// </summary>
    public void OnClick()
    {
        // Clicks are ignored while the camera is moving.
        if (GameMain.instance.IsCameraMoving())
            return;

        GameMain.sIsShowingAvatar = true;


        if (curType == OpenContent.MallType)
        {
            // Clicking while the mall panel is already showing does nothing.
            if (PanelManager.instance.IsPanelShowing(LanguageUtil.getText("mall_NewPanel")))
                return;

            PanelManager.instance.HideAllPanel();
            PanelManager.instance.ShowPanel(LanguageUtil.getText("mall_NewPanel"));
            GameObject item = GameObject.Find(LanguageUtil.getText("mall_NewPanel"));
            item.transform.localPosition = new Vector3(0, 0, 0);
            GameMain.instance.GetItemManage().IsBag = false;
            GameMain.instance.RecoverPlayerImage();
            UpdatePlayerInfo();
            // If the camera is moving after the panel switch, the 3D buttons change after a 2 s
            // Invoke by method name; otherwise they change at once.
            if (GameMain.instance.IsCameraMoving())
            {
                Invoke("delayChange", 2f);
            }
            else
            {
                delayChange();
            }

        }
        else if (curType == OpenContent.BagType)
        {
            if (PanelManager.instance.IsPanelShowing(LanguageUtil.getText("NewInventoryPanel")))
                return;


            PanelManager.instance.HideAllPanel();
            PanelManager.instance.ShowPanel(LanguageUtil.getText("NewInventoryPanel"));
            GameObject item = GameObject.Find(LanguageUtil.getText("NewInventoryPanel"));
            item.transform.localPosition = new Vector3(0, 0, 0);
            GameMain.instance.GetItemManage().IsBag = true;
            GameMain.instance.RecoverPlayerImage();

            UpdatePlayerInfo();

            Scene3DButtonControl.sInstance.Hide3DButtons();
            Scene3DButtonControl.sInstance.Show3DButton(Scene3DButton.Inventory);
        }

        // Player rotation is turned on for both panels, after the branch has run.
        GameMain.instance.OpenPlayerRotation();

    }

    private void delayChange()
    {
        Scene3DButtonControl.sInstance.Hide3DButtons();
        Scene3DButtonControl.sInstance.Show3DButton(Scene3DButton.Mall);
    }

}
