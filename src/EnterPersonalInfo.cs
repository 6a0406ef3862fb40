/*
 * Sets which buttons of the personal-info panel are visible, depending on
 * pMananger.instance.isSelf. On one's own profile it offers the icon change and modify buttons. On
 * someone else's it offers flower and message, plus either follow or unfollow. That choice depends
 * on whether CreateSocialityList reports an attention relation with the shown person's name. Start
 * applies this once, and ResetButtons is public so it can be applied again.
 */
using UnityEngine;


public class EnterPersonalInfo : MonoBehaviour
{
    //单例
    protected static EnterPersonalInfo sInstance = null;

    public static EnterPersonalInfo instance
    {
        get
        {
            if (sInstance == null)
            {
                sInstance = FindObjectOfType(typeof(EnterPersonalInfo)) as EnterPersonalInfo;
            }
            return sInstance;
        }
    }

    public GameObject btn_changeIcon;
    public GameObject btn_add_attention;
    public GameObject btn_cancel_attention;
    public GameObject btn_modify;
    public GameObject btn_confirm;
    public GameObject btn_flower;
    public GameObject btn_message;

    public UITexture UserPicture;
  
    public bool isModify;

    // Use this for initialization
    void Start()
    {
        ResetButtons();
    }

    //重置按钮显示及状态
    public void ResetButtons()
    {
        
        //------------自己-------------
        if(pMananger.instance.isSelf)
        {
            btn_changeIcon.gameObject.SetActive(true);
           
            btn_add_attention.gameObject.SetActive(false);
            btn_cancel_attention.gameObject.SetActive(false);
            
            btn_flower.gameObject.SetActive(false);
            btn_message.gameObject.SetActive(false);
            
            btn_modify.gameObject.SetActive(true);
            // Confirm stays hidden until modify is used, so the panel opens in view mode.
            btn_confirm.gameObject.SetActive(false);
        }
            //------------Other-------------
        else
        {
     

            btn_changeIcon.gameObject.SetActive(false);
            btn_modify.gameObject.SetActive(false);
            btn_confirm.gameObject.SetActive(false);

            btn_flower.gameObject.SetActive(true);
            btn_message.gameObject.SetActive(true);

            // Follow and unfollow never show together: an existing attention relation shows only
            // cancel, otherwise only add.
            if (CreateSocialityList.HasRelation(pMananger.instance.personalInfo.name,CreateSocialityList.SocialityRelation.SR_Attention))
            {
               instance.btn_add_attention.gameObject.SetActive(false);
                instance.btn_cancel_attention.gameObject.SetActive(true);
            }
            else
            {
                instance.btn_add_attention.gameObject.SetActive(true);
                instance.btn_cancel_attention.gameObject.SetActive(false);
            }
        }
       

        //all
        transform.Find("name/input").gameObject.SetActive(false);    
    }

    //更改用户头像
    public void OnClickChangeHeadPicture(GameObject go)
    {
        // Hands this panel's UserPicture texture to the portrait-change panel that PanelManager
        // opens.
        PanelManager.instance.showChangePortrait(UserPicture);
    }

	// Update is called once per frame
	void Update ()
    {
	
	}
}
