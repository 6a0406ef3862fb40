/*
 * Clicking applies avatarID to the local character's Avatar. The model passed is the child found
 * by that exact name, so renaming the child breaks the lookup.
 */
using UnityEngine;

public class UI_SelectAvatar : MonoBehaviour
{   
    public int avatarID = 0;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnClick()
    {
        ChangeAvatar();
    }
    void ChangeAvatar()
    {
        GameObject obj = GameMain.instance.m_localCharGameObject;
        GameObject model =obj.transform.FindChild("ceshi_nan_001_modle").gameObject;
        Avatar avatar = obj.GetComponent<Avatar>();
        avatar.UseAvatar(avatarID, obj, model, true);
    }

}
