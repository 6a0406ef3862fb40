/*
 * Resets the personality panel, with its tips, mood and impress sections, to view mode. Only
 * modify buttons stay visible: tips and mood on one's own profile, impress on another's. Every
 * confirm and cancel button is hidden, as is each section's input label and sprite. Start applies
 * this and also moves the local character far out of view.
 */
using UnityEngine;

public class EnterPersonalPersonality : MonoBehaviour
{
    //单例
    protected static EnterPersonalPersonality sInstance = null;

    public static EnterPersonalPersonality instance
    {
        get
        {
            if (sInstance == null)
            {
                sInstance = FindObjectOfType(typeof(EnterPersonalPersonality)) as EnterPersonalPersonality;
            }
            return sInstance;
        }
    }

    public GameObject btn_modify_tips;
    public GameObject btn_confirm_tips;
    public GameObject btn_modify_mood;
    public GameObject btn_confirm_mood;
    public GameObject btn_modify_impress;
    public GameObject btn_confirm_impress;

    public GameObject btn_cancel_mood;
    public GameObject btn_cancel_impress;
    public GameObject btn_cancel_tips;


    public bool isModify;
    
    // Use this for initialization
    void Start()
    {
        ResetButtons();

        //hidden mainActor.
        GameObject mainActor = GameMain.instance.m_localCharGameObject;
        // The character is pushed to (1000, 1000, 1000) instead of being deactivated. The null
        // check skips this when there is no local character.
        if (mainActor)
            mainActor.transform.localPosition = new Vector3(1000, 1000, 1000);
    }

    //重置按钮显示及状态
    public void ResetButtons()
    {
        //-------------自己-------------
        if (pMananger.instance.isSelf)
        {
            btn_modify_tips.gameObject.SetActive(true);
            btn_modify_mood.gameObject.SetActive(true);
            btn_modify_impress.gameObject.SetActive(false);
        }

        //-------------Other-------------
        else
        {
            btn_modify_tips.gameObject.SetActive(false);
            btn_modify_mood.gameObject.SetActive(false);
            btn_modify_impress.gameObject.SetActive(true);
        }

        // Confirm and cancel are hidden for either kind of profile, so no section starts in edit
        // mode.
        btn_confirm_tips.gameObject.SetActive(false);
        btn_confirm_mood.gameObject.SetActive(false);
        btn_confirm_impress.gameObject.SetActive(false);

        btn_cancel_tips.gameObject.SetActive(false);
        btn_cancel_mood.gameObject.SetActive(false);
        btn_cancel_impress.gameObject.SetActive(false);

        // These lookups expect Panel_personality to have tips, mood and impress children, each
        // holding label_input and sprite_input.
        GameObject.Find("Panel_personality/tips").transform.FindChild("label_input").gameObject.gameObject.SetActive(false);
        GameObject.Find("Panel_personality/tips").transform.FindChild("sprite_input").gameObject.gameObject.SetActive(false);

        GameObject.Find("Panel_personality/mood").transform.FindChild("label_input").gameObject.gameObject.SetActive(false);
        GameObject.Find("Panel_personality/mood").transform.FindChild("sprite_input").gameObject.gameObject.SetActive(false);

        GameObject.Find("Panel_personality/impress").transform.FindChild("label_input").gameObject.gameObject.SetActive(false);
        GameObject.Find("Panel_personality/impress").transform.FindChild("sprite_input").gameObject.gameObject.SetActive(false);
    }
}
