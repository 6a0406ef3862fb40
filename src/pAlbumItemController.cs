/*
 * Controls one album slot, which is either a picture or the add slot depending on which child is
 * active. init picks the mode, and setTex switches to picture mode and shows the downloaded
 * texture. The click handlers reach the album through pMainController.sInstance to upload, delete
 * or view a photo.
 */
using UnityEngine;

public class pAlbumItemController : MonoBehaviour 
{
	public UISprite m_bgSprite;
    public UITexture m_picTex;
	public GameObject m_deleteGO;
	public GameObject m_addGO;
    public GameObject m_showGO;

	[HideInInspector]
	public string m_picUrl;

    public void init(bool hasPic)
    {
        m_bgSprite.gameObject.SetActive(true);
        if (!hasPic)
        {
            m_addGO.SetActive(true);
            m_showGO.SetActive(false);
        }
        else
        {
            m_addGO.SetActive(false);
            m_showGO.SetActive(true);
        }
    }

	public void setTex(Texture2D pic)
    {
        // Hiding the background and the add icon means this item no longer counts as the add slot.
        m_bgSprite.gameObject.SetActive(false);
        m_addGO.SetActive(false);
        m_showGO.SetActive(true);
        m_picTex.gameObject.SetActive(true);

        m_picTex.mainTexture = pic;
	}
	
	public void setEdit(bool enabled)
	{
		m_deleteGO.SetActive(enabled);
	}
	
	public bool isAddItem()
	{
		// True while the add icon is active; setTex turns it off, so a loaded picture never counts
		// as the add slot.
		return m_addGO.activeSelf;
	}

	void OnClickAdd(GameObject go)
	{
		pMainController.sInstance.m_albumController.m_upload.gameObject.SetActive(true);

        PluginUtil.LogEvent("space_upload_photo");
	}
	
	void OnClickDelete(GameObject go)
	{
		GameObject panelGO = PanelManager.instance.ShowPanel("MessageBoxPanel");
		MessageBoxPanelController panel = panelGO.GetComponent<MessageBoxPanelController>();
		panel.setMessage("", LanguageUtil.getText("confirm_delete_photo"));
		// The Yes button receives this object and the method name deleteOK as a string, so that
		// string must stay in step with the method below.
		panel.setYesButton("Yes", gameObject, "deleteOK");
		panel.setNoButton("No", null, "");
	}

	void deleteOK()
	{
		// gameObject.name holds the picture ID that AddPicture set.
		pMainController.sInstance.m_albumController.RemovePicture(gameObject.name);
	}

	void OnClickShowPhoto(GameObject go)
	{
		GameObject panelGO = PanelManager.instance.ShowPanel("PersonalPanel/ShowPhotoPanel");
		// Places the viewer at DepthDef.PERSONAL_PANEL minus 10 on z and passes it the full-size
		// URL that AddPicture stored.
		panelGO.transform.localPosition = new Vector3(0, 0, DepthDef.PERSONAL_PANEL - 10);
		panelGO.GetComponent<pPhotoViewController>().init(m_picUrl);
	}
}
