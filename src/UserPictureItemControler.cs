using UnityEngine;

/// <summary>
/// One photo of the old album (AlbumControler). It shows the thumbnail; a tap opens the full
/// picture, PicUrl, in the "ShowPicturePanel".
/// </summary>
public class UserPictureItemControler : MonoBehaviour
{
    public string PicUrl;

    void OnClick()
    {
        // The add slot has no picture.
        if (string.IsNullOrEmpty(PicUrl))
        {
            return;
        }
        GameObject panel = PanelManager.instance.ShowPanel("ShowPicturePanel");
        panel.GetComponent<ShowPicture>().Show(PicUrl);
    }
}
