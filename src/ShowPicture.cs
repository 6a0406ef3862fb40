/*
 * Full-screen picture viewer: Show loads an image from a URL asynchronously, onPictureLoaded sizes
 * the Picture child to the image's pixel size and displays it, and clicking the background hides
 * the panel.
 */
using UnityEngine;

public class ShowPicture : MonoBehaviour
{
    public UISlicedSprite BgSprite;

    // Use this for initialization
    void Start()
    {
        // bg
        Vector3 bgSpritePos = BgSprite.transform.localPosition;
        bgSpritePos.x = 0;
        bgSpritePos.y = 0;
        BgSprite.transform.localPosition = bgSpritePos;
        // Centres the background and stretches it to the screen resolution while keeping its z.
        BgSprite.transform.localScale = new Vector3(Screen.currentResolution.width, Screen.currentResolution.height);
        BgSprite.alpha = 0.8203125f;
    }

    public void Show(string url)
    {
        Debug.Log(url);

        ASyncWWWLoader.Instance.Load(url, onPictureLoaded);
    }

    void onPictureLoaded(WWW www, object param = null)
    {
        // A failed load is dropped without notice, leaving whatever was shown before.
        if (null != www.error)
        {
            return;
        }

        GameObject picObj = gameObject.transform.FindChild("Picture").gameObject;
        UITexture texture = picObj.GetComponent<UITexture>();

        gameObject.transform.FindChild("Picture").localScale = new Vector3(www.texture.width, www.texture.height);

        texture.mainTexture = www.texture;
    }

    public void OnClickBg(GameObject go)
    {
        PanelManager.instance.HidePanel("ShowPicturePanel");
    }
}
