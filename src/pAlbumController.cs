/*
 * Shows a user's photo album as a table of thumbnails and lets the owner add and delete pictures.
 * Enabling the component clears the table and starts loadData, which fetches the picture IDs.
 * loadPics calls AddPicture for each ID, queuing a thumbnail download that onPicLoaded handles,
 * and appends an add slot for the owner. RemovePicture deletes an item and asks the server to
 * remove it. The edit and done handlers toggle delete buttons and the add slot. pDataLib supplies
 * whose album it is and whether it is the player's own.
 */
using UnityEngine;
using System.Collections;
using LitJson;
 
public class pAlbumController : MonoBehaviour 
{
    /// <summary>
    /// The limit that childCount is checked against; the add slot counts as a table child in those
    /// checks.
    /// </summary>
    public static int MAX_ALBUM_COUNT = 9;

    public UILabel m_nameLabel;
	public pUploadController m_upload;
	public Transform m_picTableTrans;
	public pAlbumItemController m_albumPrefab;
	public GameObject m_editButton;
	public GameObject m_doneButton;
	
	[HideInInspector]
	public pAlbumItemController m_addPicItem;
	
	string m_baseUrl;

    public void init()
    {
        // title
        m_nameLabel.text = pDataLib.getInstance().m_isSelf ? LanguageUtil.getText("photo_MY") : string.Format(LanguageUtil.getText("photo"), pDataLib.getInstance().m_name);

        // buttons
        if (!pDataLib.getInstance().m_isSelf)
        {
            // Someone else's album gets neither the edit nor the done button.
            m_editButton.SetActive(false);
            m_doneButton.SetActive(false);
        }
    }

	void OnEnable()
	{
        // loadData hides this waiting panel after success and after a download error.
        PanelManager.instance.showWaitingPanel(LanguageUtil.getText("loading"), 30f);
        StartCoroutine(loadData());
        // Old items are destroyed while the coroutine waits on the download, so the table is empty
        // before loadPics adds the new ones.
        foreach (Transform transform in m_picTableTrans)
        {
            Destroy(transform.gameObject);
        }
	}

	public IEnumerator loadData()
	{
        string url = AppInfo.ExtAppServer + "app/index.php?c=res&a=getUserAlbum"
            + "&uid=" + pDataLib.getInstance().m_guid;

        WWW www = new WWW(url);
		yield return www;

		if (www.error != null)
		{
			Debug.Log(www.error);
			PanelManager.instance.HidePanel("WaitingPanel");
			yield break;
		}
		Debug.Log(www.text);
		// The response must be a JSON object with a urlbase string and a fileIds object whose keys
		// are the picture IDs.
		JsonData data = JsonMapper.ToObject(www.text.Trim());
        loadPics(data);

        PanelManager.instance.HidePanel("WaitingPanel");
	}
	
	void loadPics(JsonData jd)
	{
		m_baseUrl = (string)jd["urlbase"];
		for (int i = 0; i < jd["fileIds"].Count; i++)
        {
			AddPicture(jd["fileIds"].GetFieldAt(i).Key);
        }

		// With 8 pictures the add slot is appended, giving 9 children, and it stays visible. With
		// 9 pictures it is still appended, giving 10 children, and onPicLoaded later hides it.
		// With more than 9 pictures the slot is skipped and the table only repositions.
		if (pDataLib.getInstance().m_isSelf && m_picTableTrans.childCount <= MAX_ALBUM_COUNT)
		{
			AddFunctionalSlot();
		}
		else
		{
			m_picTableTrans.GetComponent<UITable>().repositionNow = true;
		}
	}

	public void AddPicture(string picID)
	{
		pAlbumItemController item = Instantiate(m_albumPrefab) as pAlbumItemController;
		// The item is named by its picture ID; RemovePicture finds it by that name and deleteOK
		// passes it back.
		item.gameObject.name = picID;
		item.transform.parent = m_picTableTrans;
		item.transform.localScale = Vector3.one;
		item.transform.localPosition = Vector3.zero;
        item.init(true);

		// load pic
        string thumbpicUrl = m_baseUrl + pDataLib.getInstance().m_guid + "_" + picID + "thum.jpg";
		string picUrl = m_baseUrl + pDataLib.getInstance().m_guid + "_" + picID + ".jpg";
		item.m_picUrl = picUrl;
		// The item is passed as the callback parameter so onPicLoaded sets the texture on the
		// right slot.
		ASyncWWWLoader.Instance.Load(thumbpicUrl, onPicLoaded, item);
	}


	void AddFunctionalSlot()
	{
		// The slot is kept in m_addPicItem so onPicLoaded can hide it and OnClickEditOK can tell
		// whether one exists.
		m_addPicItem = Instantiate(m_albumPrefab) as  pAlbumItemController;
		m_addPicItem.gameObject.name = "Add";
		m_addPicItem.transform.parent = m_picTableTrans;
		m_addPicItem.transform.localScale = Vector3.one;
		m_addPicItem.transform.localPosition = Vector3.zero;
        m_addPicItem.init(false);

        // Rescales the table to the screen and flags UITable to lay out its children again.
        m_picTableTrans.GetComponent<pAdjustScale>().response();
        m_picTableTrans.GetComponent<UITable>().repositionNow = true;
	}

	void onPicLoaded(WWW www, object param)
	{
		// A failed thumbnail download leaves the item as init set it.
		if (www.error != null)
			return;

		pAlbumItemController item = (pAlbumItemController)param;
		item.setTex(www.texture);

        m_picTableTrans.GetComponent<pAdjustScale>().response();
        m_picTableTrans.GetComponent<UITable>().repositionNow = true;

		// This runs after every thumbnail, so once the table has more than 9 children the add slot
		// and upload panel are hidden.
		if (pDataLib.getInstance().m_isSelf && m_picTableTrans.childCount > MAX_ALBUM_COUNT)
		{
            m_addPicItem.gameObject.SetActive(false);
			m_upload.gameObject.SetActive(false);
		}
	}

    public void RemovePicture(string picID)
    {
        PanelManager.instance.showWaitingPanel(LanguageUtil.getText("loading"), 30f);

        Transform go = m_picTableTrans.FindChild(picID);
        if (go == null)
        {
            return;
        }

		// The item leaves the table before the server answers; onPictureRemoved only logs the
		// reply and hides the waiting panel.
		Destroy(go.gameObject);

		m_picTableTrans.GetComponent<UITable>().repositionNow = true;
        ASyncWWWLoader.Instance.Load(AppInfo.ExtAppServer + "app/index.php?c=res&a=removeOnePhoto" +
             "&uid=" + pDataLib.getInstance().m_guid + "&fileId=" + picID, onPictureRemoved);
    }

    void onPictureRemoved(WWW www, object param)
	{
        Debug.Log(www.text);
        PanelManager.instance.HidePanel("WaitingPanel");
	}
	

	void OnClickEdit(GameObject go)
	{
		m_editButton.SetActive(false);
		m_doneButton.SetActive(true);

		foreach (Transform child in m_picTableTrans)
		{
			// The add slot is hidden while editing so only real pictures get delete buttons.
			// isAddItem checks the add icon rather than the item itself, so OnClickEditOK still
			// finds the hidden slot.
			if (child.GetComponent<pAlbumItemController>().isAddItem())
			{
				child.gameObject.SetActive(false);
				continue;
			}

			child.GetComponent<pAlbumItemController>().setEdit(true);
		}
	}

	void OnClickEditOK(GameObject go)
	{
		m_editButton.SetActive(true);
		m_doneButton.SetActive(false);

        // A new add slot is made here only when the owner has none yet, for example after loadPics
        // skipped it.
        if (pDataLib.getInstance().m_isSelf && 
            m_picTableTrans.childCount <= MAX_ALBUM_COUNT &&
            null == m_addPicItem)
        {
            AddFunctionalSlot();
        }

        foreach (Transform child in m_picTableTrans)
		{
			if (child.GetComponent<pAlbumItemController>().isAddItem())
			{
				child.gameObject.SetActive(true);
				continue;
			}

			child.GetComponent<pAlbumItemController>().setEdit(false);
		}

		m_picTableTrans.GetComponent<UITable>().repositionNow = true;
	}
}
