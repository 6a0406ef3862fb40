/*
 * Runs the character-creation screen. Start fills the name label, reads the default local account,
 * sets the portrait, builds the avatar model and starts the background music. The model's hair,
 * suit and face come from the first entry of each checkbox array, and selections arrive later
 * through SetRegisterData. SendRegisterData validates the name, collects the name and a random
 * tip, and writes all fields into the default account. It then saves the account, creates the
 * lobby and destroys the model. ReqRegisterUI packs the same choices into a CMSG_CHAR_CREATE
 * packet.
 */
using UnityEngine;
using System;
using mobileClientSim;

public class RegisterUI : MonoBehaviour
{
    //角色属性
    public byte level;
    public string char_name = " ";
    public string char_infor = string.Empty;
    public byte sex = 1;
    public uint hairID = 0;
    public uint clothesID = 0;
    public uint trousersID = 0;
    public uint shoseID = 0;
    public uint faceID = 0;
    private uint handID = 0;
    private uint stockingID = 0;
    public byte m_hairIndex = 0;
    public byte m_suitIdx = 0;
    public byte m_faceIndex = 0;

    public static bool isRegisterBGM = false;

    private bool isFirstPlay = true;

    public UILabel m_nameLabel;
    public UITexture m_photoTex;
    //UI_01发色
    public GameObject[] m_hairCheckBox;
    //UI_02服装
    public GameObject[] m_clothCheckBox;
    //UI_03脸型
    public GameObject[] m_faceCheckBox;
    public GameObject registerPlayerObj = null;
    public PortraitController m_portraitController;

    private GameObject cameraDef;
    
    void Start()
    {
        
        // The name from AppInfo.ConnectUserInfo wins; otherwise a random name is drawn for the
        // current value of sex, which is read before SetDefRegisterData loads the account's
        // gender.
        if (!string.IsNullOrEmpty(AppInfo.ConnectUserInfo.name))
        {
            m_nameLabel.text = AppInfo.ConnectUserInfo.name;
        }else
        {
            m_nameLabel.text = regRandomLibrary.getInstance().getRandomName(sex, false);
        }
          

        /*********设置界面显示默认注册数据*********/
        SetDefRegisterData();

        /*********设置注册UI头像显示*********/
        dLocalAccountList.AccountInfo acct = dLocalAccountList.getInstance().getDefaultAccount();
        // LoadCharacter(sex) below overwrites the face, hair and clothing ids that
        // SetDefRegisterData just copied from the account, so only name, level and sex survive
        // from that step.
        m_portraitController.changeIcon(sex, acct.m_portraitId, acct.m_photoName);

        LoadCharacter(sex);

        // The main camera's AudioSource carries the music, and the model is parented to this same
        // camera in LoadCharacter.
        cameraDef = Camera.mainCamera.gameObject;
        playBGM();

        GameObject enterSpace = GameObject.Find("/EnterSpace/EnterSpace_tx");
        Vector3 schoolPos = enterSpace.transform.localPosition;
        // Only x is changed; y and z keep their current local values.
        schoolPos.x = -0.525f;
        enterSpace.transform.localPosition = schoolPos;
    }

    void Update()
    {
        // The first pass plays from 0. Once time passes 1.875 s, isFirstPlay turns false, and from
        // then on any restart from the beginning is pushed to 1.875 s, so repeats skip the
        // opening.
        if (cameraDef != null && cameraDef.audio.time < 1.875f && !isFirstPlay)
        {
            cameraDef.audio.time = 1.875f;
        }

        if (cameraDef.audio.time > 1.875f)
        {
            isFirstPlay = false;
        }
    }
    private void playBGM()
    {
        if (null != cameraDef)
        {
            AudioClip clip = ResManager.Load("Audio/dancin' Loop") as AudioClip;
            if (null != clip)
            {
                cameraDef.audio.Stop();
                cameraDef.audio.clip = clip;
                cameraDef.audio.Play();
                isRegisterBGM = true;
            }
        }
    }
    /// <summary>
    /// 设置注册界面数据
    /// </summary>
    /// <param name="curType"></param>
    /// <param name="id"></param>
    /// <param name="index"></param>
    /// <param name="clothesId"></param>
    public void SetRegisterData(registerType curType,int id, byte index,int[] clothesId)
    {
        // For clothes, id is ignored and clothesId must hold at least three entries: clothes,
        // trousers and shoes in that order. For face and hair, clothesId is ignored.
        switch (curType)
        {
            case registerType.clothes:
                this.clothesID = (uint)clothesId[0];
                this.trousersID = (uint)clothesId[1];
                this.shoseID = (uint)clothesId[2];
                this.m_suitIdx = index;
                break;
            case registerType.face:
                this.faceID = (uint)id;
                this.m_faceIndex = index;
                break;
            case registerType.hair:
                this.hairID = (uint)id;
                this.m_hairIndex = index;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 设置默认注册数据
    /// </summary>
    public void SetDefRegisterData()
    {
        dLocalAccountList.AccountInfo acct = dLocalAccountList.getInstance().getDefaultAccount();
        // With no default account the current field values are kept.
        if (acct != null)
        {
            this.char_name = acct.m_nickName;
            this.level = (byte)acct.m_level;
            this.sex = (byte)acct.m_gender;
            faceID = acct.m_faceID;
            hairID = acct.m_hairID;
            clothesID = acct.m_clothID;
            trousersID = acct.m_trousesID;
            shoseID = acct.m_shoesID;
        }
    }

    /// <summary>
    /// 提交注册数据
    /// </summary>
    public void GetInputData()
    {
        // The name is passed through uUtils.toSBC. The tip is not user input: a new random tip is
        // drawn each time this runs.
        this.char_name = uUtils.toSBC(m_nameLabel.text);
        char_infor = regRandomLibrary.getInstance().getRandomTips();
        this.char_infor = uUtils.toSBC(char_infor);
    }

    /// <summary>
    /// 确认用户输入的信息是否符合规则
    /// </summary>
    private bool checkAvailable()
    {
        // The checks run in order and the first failure shows its error and stops: empty, too
        // short, too long, filtered word, contains a space. The length reported by
        // uUtils.LengthOfUTF8 must be between 4 and 12 inclusive; 3 fails as short and 13 as long.
        if (string.IsNullOrEmpty(m_nameLabel.text))
        {
            PanelManager.instance.ShowErrorPanel(LanguageUtil.getText("notice_name_empty"));
            return false;
        }

        if (uUtils.LengthOfUTF8(m_nameLabel.text) < 4)
        {
            PanelManager.instance.ShowErrorPanel(LanguageUtil.getText("notice_name_short"));
            return false;
        }

        if (uUtils.LengthOfUTF8(m_nameLabel.text) > 12)
        {
            PanelManager.instance.ShowErrorPanel(LanguageUtil.getText("notice_name_long"));
            return false;
        }

        if (!FilterWordLibrary.getInstance().checkAvailable(m_nameLabel.text))
        {
            PanelManager.instance.ShowErrorPanel(LanguageUtil.getText("notice_name_sensitive"));
            return false;
        }

        if (m_nameLabel.text.Contains(" "))
        {
            PanelManager.instance.ShowErrorPanel(LanguageUtil.getText("notice_name_have_empty"));
            return false;
        }
        
        return true;
    }

    /// <summary>
    /// 发送注册数据（提交角色创建，压入当前用户信息，销毁人物模型）
    /// </summary>
    public void SendRegisterData()
    {
        if (checkAvailable())
        {
            PluginUtil.LogEvent("app_start_new_create_role");
            // GetInputData must run first so the account receives the converted name and the new
            // tip.
            GetInputData();

            // 压入角色信息
            addLocalDataAndGotoLobby();
            // The model is destroyed only after the lobby has been set up; a failed check keeps
            // it.
            Destroy(registerPlayerObj);
        }
    }

    // 给本地添加数据并进入大厅
    void addLocalDataAndGotoLobby()
    {
        dLocalAccountList.AccountInfo acct = dLocalAccountList.getInstance().getDefaultAccount();
        // Every choice is written into the default account object and then persisted by save()
        // before the lobby is created.
        acct.m_isCreate = true;
        acct.m_isConnectedToServer = false;
        acct.m_nickName = this.char_name;
        acct.m_tips = this.char_infor;
        acct.m_level = this.level;
        acct.m_gender = this.sex;
        acct.m_hairIndex = this.m_hairIndex;
        acct.m_suitIndex = this.m_suitIdx;
        acct.m_faceIndex = this.m_faceIndex;
        acct.m_hairID = this.hairID;
        acct.m_faceID = this.faceID;
        acct.m_clothID = this.clothesID;
        acct.m_trousesID = this.trousersID;
        acct.m_shoesID = this.shoseID;
        acct.m_handID = this.handID;
        acct.m_stockingsID = this.stockingID;
        // Sex 1 overrides the stocking id with the same constant LoadCharacter equips.
        if (sex == 1)
        {
            acct.m_stockingsID = 20025000;
        }
        // The remaining slots always get these fixed ids, whatever was selected.
        acct.m_wristEffectID = 20023000;
        acct.m_leftstaffID = 10060000;
        acct.m_wingID = 10070000;
        acct.m_maskID = 20021000;
        acct.m_bodyEffectID = 20022000;
        acct.m_footEffectID = 20024000;
        acct.m_rightstaffID = 10061000;
        acct.m_upheadID = 20026000;
        acct.m_shoulderID = 20027000;


        dLocalAccountList.getInstance().save();

        // 额外信息
        SceManager.sInstance.CreateLobby();
        MallConfig.LoadMallConfig();
        GameMain.instance.AddDefaultAvatarData();
    }

    /// <summary>
    /// 发送注册预留数据
    /// </summary>
    public void ReqRegisterUI()
    {
        // Fields are written in this order: name, tip, level, sex, hair index, face index, suit
        // index. Note that face comes before suit here.
        LorbeVioBuffer pkg = new LorbeVioBuffer();
        pkg.setMsgType(CL_GS_Opcodes.CMSG_CHAR_CREATE);
        pkg.setString(char_name);
        pkg.setString(char_infor);
        pkg.setInt8(level);
        pkg.setInt8(sex);
        pkg.setInt8(m_hairIndex);
        pkg.setInt8(m_faceIndex);
        pkg.setInt8(m_suitIdx);
        GameNetWork.send_message(pkg);
        pkg = null;
    }

    /// <summary>
    /// 加载角色模型
    /// </summary>
    /// <param name="tarSex"></param>
    public void LoadCharacter(byte tarSex)
    {
        // Only one model exists at a time; the previous one is destroyed before a new one is
        // built.
        if (registerPlayerObj != null)
        {
            Destroy(registerPlayerObj);
            registerPlayerObj = null;
        }

        Avatar ava = new Avatar();
        // Sex 0 loads the male config; any other value loads the female one.
        if (tarSex == 0)
        {
            registerPlayerObj = ava.LoadAvatar("Configs/Avatar/avatar_male", string.Empty, tarSex);
        }
        else
        {
            registerPlayerObj = ava.LoadAvatar("Configs/Avatar/avatar_famale", string.Empty, tarSex);
        }
        // sex is updated here, and ChangeModel below uses it for every item it equips.
        this.sex = tarSex;
        registerPlayerObj.AddComponent<Avatar>();
        DynamicLoadingAnimation dAnim = registerPlayerObj.GetComponentInChildren<DynamicLoadingAnimation>();
        dAnim.ChangeAnimClip(DynamincLoadAnimType.GameLabby, this.sex);
        //表情、面部动画组件
        ExpressionController.AddExpCtrl(registerPlayerObj, this.sex);
        MouseLook look = registerPlayerObj.AddComponent<MouseLook>();
        look.axes = MouseLook.RotationAxes.MouseX;
        Camera ca = Camera.mainCamera;
        registerPlayerObj.layer = 30;
        registerPlayerObj.transform.localScale = Vector3.one;
        registerPlayerObj.transform.localPosition = Vector3.zero;
        registerPlayerObj.transform.parent = ca.transform;
        Animation anim = registerPlayerObj.GetComponentInChildren<Animation>();
        if (null != anim)
        {
            string strDefine = GameDefine.GetGameDefine(1);
            string[] arg = strDefine.Split(';');
            // GameDefine entry 1 is a ';'-separated list indexed by sex: sex 0 plays the first
            // clip and sex 1 the second, so it needs an entry for each sex value passed in.
            anim.Play(arg[tarSex], PlayMode.StopAll);
            anim.wrapMode = WrapMode.Loop;
        }

        //默认发型
        m_hairIndex = 1;
        // Defaults use index 1 and element 0 of each checkbox array, taking the male or female id
        // by sex. All three arrays must be non-empty.
        RegisterElement elementID = m_hairCheckBox[0].GetComponent<RegisterElement>();
        hairID = (uint)((sex == 0) ? elementID.m_maleRegisterBtnID : elementID.m_famaleRegisterBtnID);
        ChangeModel((int)hairID);
        //默认服装
        m_suitIdx = 1;
        RegisterElement clothesElementID = m_clothCheckBox[0].GetComponent<RegisterElement>();
        clothesID = (uint)((sex == 0) ? clothesElementID.m_maleClothesID[0] : clothesElementID.m_famaleClothesID[0]);
        trousersID = (uint)((sex == 0) ? clothesElementID.m_maleClothesID[1] : clothesElementID.m_famaleClothesID[1]);
        shoseID = (uint)((sex == 0) ? clothesElementID.m_maleClothesID[2] : clothesElementID.m_famaleClothesID[2]);
        ChangeModel((int)clothesID);
        ChangeModel((int)trousersID);
        ChangeModel((int)shoseID);
        //默认五官
        m_faceIndex = 1;
        RegisterElement faceElementID = m_faceCheckBox[0].GetComponent<RegisterElement>();
        faceID = (uint)((sex == 0) ? faceElementID.m_maleRegisterBtnID : faceElementID.m_famaleRegisterBtnID);
        ChangeModel((int)faceID);
        // The hand id depends only on whether sex is 0. Stockings are added only for sex 1, so any
        // other non-zero sex gets the female model without them.
        handID = (uint)((sex == 0) ? 20028000 : 20028001);
        ChangeModel((int)handID);
        if (sex == 1)
        {
            stockingID = 20025000;
            ChangeModel((int)stockingID);
        }
    }

    /// <summary>
    /// 穿戴身体模型
    /// </summary>
    /// <param name="id"></param>
    public void ChangeModel(int id)
    {
        // Applies to the current registerPlayerObj, so it only works after LoadCharacter has
        // created one.
        GameMain.instance.ChangeRegisterModel(registerPlayerObj, id, sex);
    }

    /// <summary>
    /// 随机生成角色昵称
    /// </summary>
    /// <param name="gameObject"></param>
    public void OnClickRandomNick(GameObject gameObject)
    {
        // The name is drawn without signals: an adjective followed by a name for the current sex.
        m_nameLabel.text = regRandomLibrary.getInstance().getRandomName(sex, false);
    }
    /// <summary>
    /// 随机生成角色话语
    /// </summary>
    /// <param name="gameObject"></param>
    public void OnClickRandomTips(GameObject gameObject)
    {
    }

    /// <summary>
    /// 修改玩家头像
    /// </summary>
    /// <param name="go"></param>
    public void OnClickChangePortrait(GameObject go)
    {
        // Gives the portrait panel the screen's photo texture.
        PanelManager.instance.showChangePortrait(m_photoTex);
    }		
}
