using System.Collections.Generic;

/// <summary>
/// The interactions one player can send another: a title for the button, and a content text in
/// which {0} is the sender and {1} the receiver. They are numbered from 1 in the language text
/// table ("interect_title_N", "interect_content_N"), up to the first number without a title.
/// Two of them are sent by the game itself (follow, gift of flowers); the rest are offered in the
/// interaction panel. Sent either as a lobby or room line (kInterective chat, everyone sees it) or
/// as a mail to the receiver.
/// </summary>
public class csInterective
{
    public static int ADD_FRIEND_ID = 1;   // 加关注
    public static int GIFT_FLOWER_ID = 2;  // 送鲜花

    public class Interect
    {
        public int m_id;
        public string m_title;
        public string m_content;
    }

    static csInterective sInstance;
    public static csInterective instance
    {
        get
        {
            if (sInstance == null)
            {
                sInstance = new csInterective();
                sInstance.load();
            }
            return sInstance;
        }
    }

    Dictionary<int, Interect> m_interectDic = new Dictionary<int, Interect>();
    /// <summary>
    /// The ones the interaction panel offers, in number order.
    /// </summary>
    public List<Interect> m_panelList = new List<Interect>();

    csInterective()
    {
    }

    void load()
    {
        for (int id = 1; ; ++id)
        {
            string titleKey = "interect_title_" + id;
            string title = LanguageUtil.getText(titleKey);
            // a missing key comes back as the key itself
            if (title == titleKey)
            {
                break;
            }
            Interect interect = new Interect();
            interect.m_id = id;
            interect.m_title = title;
            interect.m_content = LanguageUtil.getText("interect_content_" + id);
            m_interectDic[id] = interect;
            if (id != ADD_FRIEND_ID && id != GIFT_FLOWER_ID)
            {
                m_panelList.Add(interect);
            }
        }
    }

    /// <summary>
    /// A lobby or room line everyone sees: "{sender} ... {toName}". Unknown ids send nothing.
    /// </summary>
    public void sendMsg(int id, string toName)
    {
        Interect interect = find(id);
        if (null == interect)
        {
            return;
        }
        string content = string.Format(interect.m_content, myName, toName);
        ProNetWorkMsg.ReqChat((byte)csLobbyLib.Type.kInterective, content);
    }

    /// <summary>
    /// A mail to the player with this guid, written as he reads it: "{sender} ... you". Unknown
    /// ids send nothing.
    /// </summary>
    public void sendMail(int id, uint guid)
    {
        Interect interect = find(id);
        if (null == interect)
        {
            return;
        }
        string content = string.Format(interect.m_content, myName, LanguageUtil.getText("you"));
        ProNetWorkMsg.ReqSendMail(guid, content);
    }

    Interect find(int id)
    {
        if (m_interectDic.ContainsKey(id))
        {
            return m_interectDic[id];
        }
        return null;
    }

    /// <summary>
    /// The name the chat shows for the local player (csLobbyItemController compares lines with it).
    /// </summary>
    string myName
    {
        get
        {
            return dLocalAccountList.getInstance().getDefaultAccount().m_nickName;
        }
    }
}
