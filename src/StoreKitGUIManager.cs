using LitJson;


using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class StoreKitGUIManager : MonoBehaviour {
	public PayItemListController itemList;
	public UILabel message;
	public GameObject dialogPanel;
	public UILabel info;
	private int uid;
	private string locale = "zh_cn";
	private string BackSceneName = String.Empty;
	public string PayUrlBase = AppInfo.GateUrl;
	public const string MY_CARD  = "_mycard";
	private bool isSupport = true;

	void Start () {
		uid = (int)dLocalAccountList.getInstance().getDefaultAccount().m_guid;
		StartCoroutine(this.LoadGoodsList());
	}
	
	public void test1(){
		StartCoroutine(this.LoadGoodsList());
	}	
	
	private void StartPayment(bool isSetup){
		
		isSupport = isSetup;
		if(!isSupport)
		{
			infoMsg(LanguageUtil.getText("equipment_now_fail"));
		}else{
			infoMsg(LanguageUtil.getText("equipment_now_success"));
		}
	}
	
	// 获取钻石配置清单
	private IEnumerator LoadGoodsList(){
		
		this.infoMsg( LanguageUtil.getText("item_list_loading"));
		WWW w = new WWW( this.PayUrlBase + "/payment/index.php?c=main&a=getInventory&uid=" + this.uid.ToString() + "&locale=" + this.locale);
		Debug.Log( w.url);
		yield return w;

		itemList.FillItemList(w.text);
		this.infoMsg( LanguageUtil.getText("diamond_select"));
	}
	
	//选择商品后, 发起支付
	void OnBuyClick(GameObject o){
		this.infoMsg("waiting ...:" + o.name);

#if UNITY_ANDROID
		AndroidJavaClass jc = new AndroidJavaClass( "com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		jo.Call("LaunchPurchaseFlow", o.name);		
#else
		Native.NativePlugins.LaunchPurchaseFlow(gameObject, "OnPayResult", o.name);
#endif
	}
	
	//支付回调用于android
	private void OnPayResult(string resultString){
		Debug.Log("OnPayResult.resultString: "+resultString);
		this.ShowPayResultDialog(resultString);
	}
	
	private void ShowPayResultDialog(string resultString){
		Debug.Log("ShowPayResultDialog.resultString: "+resultString);
		if( this.dialogPanel != null)
		{
			message.text = resultString;		
			this.dialogPanel.SetActive(true);
		}else{
			Debug.LogWarning("ShowPayResultDialog. dialogPanel is null...");
		}
	}

	void BackToGame(){
		
	}
	
	//用于ios
	private IEnumerator verifyTransactioniOS( string productIdentifier, string receipt) {
		this.infoMsg("正在 verify .."+ receipt);


		WWWForm form = new WWWForm();
		form.AddField("pid",productIdentifier.ToString());
		form.AddField("data",receipt.ToString());
		WWW w = new WWW( this.PayUrlBase + "/payment/index.php?c=purchase&a=verifyPurchase&os=ios&uid="+ this.uid +"&locale=" + this.locale, form);
		yield return w;

		this.OnPayResult(w.text);			
	}
	
	
	public void infoMsg(string s){
		info.text = s;
		Debug.Log(s);
	}

	void OnClickClose()
	{
		PanelManager.instance.HidePanel("PaymentPanelRoot");
	}
}
