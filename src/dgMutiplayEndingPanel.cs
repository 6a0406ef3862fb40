/*
 * Builds and lays out the multiplayer results list. Start schedules CreateItems, which makes one
 * row per entry in gStaticVarNew.instance.sPlayerInfoList under m_itemPanel and pops each row in
 * with staggered scale tweens. Start also schedules the OK button's collider to be enabled later.
 * When a row is picked it calls refashItemPos through sInstance, which resets every row to the
 * compact layout, expands the chosen one and pushes the rows below it down. OnClickOkButton
 * restores normal player control, notifies the server and returns to the waiting room.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class dgMutiplayEndingPanel : MonoBehaviour
{
	public GameObject m_playItem;
	public GameObject m_itemPanel;

	public BoxCollider m_buttonCollider;
	private ArrayList m_playersList = new ArrayList();
	/// <summary>
	/// Assigned in Awake so every row can call back through it; a later panel instance would
	/// replace it.
	/// </summary>
	public static dgMutiplayEndingPanel sInstance = null;

	void Awake()
	{
		sInstance = this;
	}

	// Use this for initialization
	void Start()
	{
		m_buttonCollider.active = false;
		// Rows are built at 0.6 s and the button's collider is enabled at 1.5 s, so clicks are
		// ignored while the list is appearing.
		Invoke("CreateItems",0.6f );
		Invoke( "OpenButton", 1.5f );
		HideScenePanel();
	}

	// Update is called once per frame
	void Update()
	{
	}

	public void CreateItems()
	{
		int count = gStaticVarNew.instance.sPlayerInfoList.Count;
		float curHeight = 0;

		for (int i = 0; i < count; i++ )
		{
			GameObject item = Instantiate( m_playItem ) as GameObject;
			item.transform.parent = m_itemPanel.transform;
			item.transform.localPosition = new Vector3( 0, curHeight, 0);

			item.transform.localScale = Vector3.zero;
			item.name = i.ToString();
			// The first row takes 150 units and each later one takes 80, so rows sit at y = 0,
			// -150, -230, -310 and so on.
			curHeight -= GetItemSize(i);
			PlayerInfo pi = gStaticVarNew.instance.sPlayerInfoList[i] as PlayerInfo;
			item.GetComponent<subMutilEndingItem>().SetData(pi,i);
			// Each row waits 0.5 s in the coroutine and then i * 0.15 s of tween delay, so row 2
			// starts growing 0.8 s after it is created.
			StartCoroutine(waitShowEffect(item, i * 0.15f));
			m_playersList.Add(item);
		}
	}	

	public void refashItemPos( int itemIndex,float difValue )
	{
		clearAddPos();
		int count = m_playersList.Count;
		for(int i = 0 ;i < count; ++i )
		{
			if (i < itemIndex)
				continue;
			GameObject control = m_playersList[i] as GameObject;
			if ( i == itemIndex )
			{
				control.GetComponent<subMutilEndingItem>().ShowBigItem();
				continue;
			}
			Vector3 lastV = control.transform.localPosition;
			// After the compact reset, rows below the chosen one drop by its height gain less 5
			// units; with difValue 60, row 2 moves from -164 to -219.
			control.transform.localPosition = new Vector3(lastV.x,lastV.y - difValue + 5.0f,lastV.z);
		}
	}

	private void clearAddPos()
	{
		int count = m_playersList.Count;
		for( int i = 0 ;i < count; ++i )
		{
			GameObject control = m_playersList[i] as GameObject;
			control.GetComponent<subMutilEndingItem>().hideBigItem();
			control.transform.localPosition = new Vector3(0,i * -82,0);
		}
	}

	private void AddScaleTween( GameObject control,float time )
	{
		RemoveScaleTween(control);
		TweenScale scaleTween = control.AddComponent("TweenScale") as TweenScale;
		scaleTween.delay = time;
		scaleTween.duration = 0.8f;
		scaleTween.from = Vector3.zero;
		scaleTween.to = new Vector3(1.05f,1.05f,1.05f);
		AddSScaleTween(control,time);
	}

	private void AddSScaleTween( GameObject control,float time )
	{
		TweenScale scaleTween = control.AddComponent("TweenScale") as TweenScale;
		scaleTween.delay = time + 0.8f;
		scaleTween.duration = 0.2f;
		scaleTween.from = new Vector3(1.05f,1.05f,1.05f);
		scaleTween.to = Vector3.one;
	}

	private void RemoveScaleTween( GameObject control )
	{
		TweenScale scaleTween = control.GetComponent<TweenScale>();
		if( scaleTween != null )
			Destroy( scaleTween );
	}

	IEnumerator waitShowEffect(GameObject control, float time)
	{
		yield return new WaitForSeconds(0.5f);
		AddScaleTween(control,time);
	}

	private void OpenButton()
	{
		m_buttonCollider.active = true;
	}

	public void OnClickOkButton()
	{
		dgUIPanelEndController.sInstance.m_isFinished = true;
		GameObject obj = GameMain.instance.m_localCharGameObject;
		Destroy(obj.GetComponent<dgDancerController>());
		obj.GetComponent<PlayerController>().enabled = true;
		
		GameData.instance.sNeedChangeMusicList = true;

		ProNetWorkMsg.ReqFinishMulDance();
		if ( SceManager.sInstance!= null )
		{
			SceManager.sInstance.CheckPlayerOnlineState();
		}

		GameMain.instance.ChangeScene(_enScene.WaitingRoom);
	}
	
	private float GetItemSize( int index )
	{
		return index == 0 ? 150:80;
	}

	private void HideScenePanel()
	{
		GameObject p1 = GameObject.Find("Panel - UI");
		GameObject p2 = GameObject.Find("Right");
		if( p1 != null )
		{
			p1.SetActiveRecursively(false);
		}
        
		if( p2 != null )
		{
			p2.SetActiveRecursively(false);
		}
	}
}
