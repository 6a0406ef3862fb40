/*
 * Batch purchase button for the mall. OnClick checks the pending batch, the player's gold and the
 * login state, then moves the camera back and sends one request for the whole batch. instance is
 * set in Start, so it is null until this component has started.
 */
using UnityEngine;

public class MallImagePay : MonoBehaviour 
{
	#region UI对象变量

	public GameObject MainObject;

	public static MallImagePay instance;

	#endregion
	

	#region 常量


	#endregion


	void Start () 
	{
        instance = this;
	}

	#region 公共函数
	void OnClick()//点击购买按钮
	{
        // An empty batch returns without any message.
        if (GameMain.instance.m_localGameData.GetMallBatchInfo().Count == 0)
        {
            return;
        }

        long myGold = GameMain.instance.GetLocalRoleData().Gold;
        // Gold is checked before login, so an offline player who is short of gold sees the gold
        // message.
        if (GameMain.instance.m_localGameData.iGoodsTotalPrice > myGold)
        {
            GameMain.instance.MessageBox(LanguageUtil.getText("diamond_afford_fail1"));
            return;
        }
        
        if (!GameMain.sIsLogin)
        {
            GameMain.instance.MessageBox(LanguageUtil.getText("buy_fail_offline"));
            return;
        }
        //关闭换装动作状态
        GameMain.instance.MoveBackCamera();

        ProNetWorkMsg.ReqBatchBuyMallItem(GameMain.instance.m_localGameData.GetMallBatchInfo());
	}
    /// <summary>
    /// 更新界面
    /// </summary>
    void UpdateMallPanel()
    {
         GameObject MainPanel = GameObject.Find(LanguageUtil.getText("mall_NewPanel"));
         if (MainPanel)
         {
            MallManage pMallManage = MainPanel.GetComponent<MallManage>();
            if (pMallManage.bWishBtn)
            {
                pMallManage.ShowInvetoryType(pMallManage.curMallType);
            }
            else
            {
                pMallManage.UpdateWish();
            }
         }
    }

    void HideMallPanel()
    {
        PanelManager.instance.HideAllPanel();
        PanelManager.instance.ShowPanel("LobbyPanel");

        GameMain.instance.ClosePlayerRotation();

        PlayerController plCtrl = GameMain.instance.m_localCharGameObject.GetComponent<PlayerController>();
        plCtrl.RecoverDefaultAction();
    }

	#endregion
	

	#region 私有函数
	#endregion

	#region 自定义次级函数
	#endregion	
}
