/*
 * Opens the portrait picker for the edit view's user picture.
 */
using UnityEngine;

internal class PersonalInfoEditContentController : MonoBehaviour
{
    public UITexture UserPicture;

    public void OnClickChangePic(GameObject go)
    {
        PanelManager.instance.showChangePortrait(UserPicture);
    }
}
