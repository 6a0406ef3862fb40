/*
 * Checks the local role's Gold against the cost in config entry TXT_0037; when short, shows the
 * diamond_afford_fail2 message, otherwise returns without further action.
 */
using UnityEngine;

public class PlayerDiamondTrade : MonoBehaviour {

	//获取角色当前钻石数量
	long GetPlayerDiamondNum()
	{
		return GameMain.instance.GetLocalRoleData ().Gold;
	}

	//兑换体力
	public void GetFullEnergy()
	{
		if (GetPlayerDiamondNum () >= GameDefine.GetGameIntText (GameDefine.GDTxt.TXT_0037)) {
			return;
		} else {
			GameMain.instance.MessageBox (LanguageUtil.getText ("diamond_afford_fail2"));
			return;
		}
	}
}
