/*
 * Loads a photo from a URL into a viewer panel, showing a loading sprite until the reply arrives.
 * The result is dropped if the panel has closed by then. On success the texture is scaled down,
 * keeping its aspect ratio, to fit a 750-unit-high area with the screen's aspect ratio.
 */
using UnityEngine;

public class pPhotoViewController : MonoBehaviour {

	public UISprite m_loadingSprite;
	public UITexture m_photoTex;
	
	public void init(string url) {
		
		m_loadingSprite.enabled = true;
		m_photoTex.enabled = false;
        Debug.Log(url);
		ASyncWWWLoader.Instance.Load(url, onPictureLoaded);
	}
	
	void onPictureLoaded(WWW www, object param = null) {
		// The panel may have closed while loading; the texture is not touched then.
		if(!PanelManager.instance.IsPanelShowing("PersonalPanel/ShowPhotoPanel")) {
			return;
		}
		
		m_loadingSprite.enabled = false;
		// On error the spinner is off and the photo stays hidden.
		if (www.error != null) {
			return;
		}
		
		m_photoTex.enabled = true;
		m_photoTex.mainTexture = www.texture;
		
		// On a 1920x1080 screen the area is about 1333x750, so a 2000x1000 photo becomes about
		// 1333x667; smaller photos keep their size.
		Vector2 panelSize = new Vector2(750f * Screen.width / Screen.height, 750f);
		Vector3 texSize = new Vector3(www.texture.width, www.texture.height);
		if(texSize.x > panelSize.x) {
			texSize.y *= panelSize.x / texSize.x;
			texSize.x = panelSize.x;
		}
		if(texSize.y > panelSize.y) {
			texSize.x *= panelSize.y / texSize.y;
			texSize.y = panelSize.y;
		}
		
		// The scale is set to the size in pixels.
		m_photoTex.transform.localScale = texSize;
	}
	
	void OnClickClose(GameObject go) {
		PanelManager.instance.HidePanel (GetComponent<UIPanel>());
	}
}
