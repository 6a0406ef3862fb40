/*
 * Shows up to three stored accounts as clickable items and logs in by marking the chosen one as
 * default, then creating the lobby. Start builds one item per stored account from the prefab and
 * points its button messages at this object, so account clicks arrive in OnClickAccount. After
 * such a click, Update waits just over 0.1 seconds before calling CreateLobby, while the tips stay
 * shown and the colliders stay disabled.
 */
using UnityEngine;

public class aSelectController : MonoBehaviour
{

    public aAccountItemController m_prefab_account = null;
    public GameObject m_tips = null;

    private float m_timer = 0f;
    private bool m_isLogining = false;

    // Use this for initialization
    void Start()
    {
        m_tips.SetActiveRecursively(false);
        //生成这个文件所有的列表
        int count = dLocalAccountList.getInstance().m_accountList.Count;

        for (int i = 0; i < count; i++)
        {
            // Only indices 0 to 2 get items, the same limit of three that dLocalAccountList writes
            // to its file.
            if (i > 2)
            {
                break;
            }
            dLocalAccountList.AccountInfo info = dLocalAccountList.getInstance().m_accountList[i] as dLocalAccountList.AccountInfo;
            aAccountItemController acc = Instantiate(m_prefab_account) as aAccountItemController;
            acc.transform.parent = transform;
            acc.transform.localScale = Vector3.one;

            // Items sit 240 units apart around x = 0: index 0 at -240, index 1 at 0, index 2 at
            // 240, all at y = 80.
            acc.transform.localPosition = new Vector3(240 * (i - 1), 80, 0);
            acc.GetComponentInChildren<UIButtonMessage>().target = gameObject;
            acc.m_account = info;

        }
    }

    // Update is called once per frame
    void Update()
    {
        if (m_isLogining)
        {
            m_timer += Time.deltaTime;


            if (m_timer > 0.1f)
            {
                m_timer = 0;

                m_isLogining = false;

                SceManager.sInstance.CreateLobby();

            }

        }
    }
    public void OnClickAccount(GameObject gameObject)
    {

        m_timer = 0f;
        m_isLogining = true;

        aAccountController.Logoff();

        m_tips.SetActiveRecursively(true);

        BoxCollider[] boxs = GetComponentsInChildren<BoxCollider>();

        foreach (BoxCollider box in boxs)
        {
            box.enabled = false;
        }

        // The clicked button's parent holds the item controller. Its account is marked default and
        // passed to updateDefaultAccount, which clears the flag on the rest by name and saves.
        aAccountItemController acc = gameObject.transform.parent.GetComponent<aAccountItemController>();
        acc.m_account.m_isDefault = true;

        dLocalAccountList.getInstance().updateDefaultAccount(acc.m_account);

    }
    public void OnClickReg(GameObject gameObject)
    {
        PanelManager.instance.HideAllPanel();
        GameObject go = PanelManager.instance.ShowPanel("AccountRegPanel");
        go.GetComponent<aRegController>().backPanel = "AccountSelectPanel";

    }
    public void OnClickLogin(GameObject gameObject)
    {
        PanelManager.instance.HideAllPanel();
        GameObject go = PanelManager.instance.ShowPanel("AccountLoginPanel");
        go.GetComponent<aLoginController>().backPanel = "AccountSelectPanel";
    }

    void OnClickBack(GameObject go)
    {
        PanelManager.instance.HideAllPanel();
        PanelManager.instance.ShowPanel("SettingPanel");
    }


}
