using UnityEngine;

/// <summary>
/// The component on each character object (GameMain.UpdateCharacterData adds it): the player's Role,
/// the model under it that carries the skeleton and the Animation, whether he is the room master,
/// and the two labels over his head, his name ("name - lvN", or the master title) and a chat bubble
/// that shows his last room or channel message for a few seconds.
/// </summary>
public class CharacterData : MonoBehaviour
{
    // Seconds a chat message stays over the head.
    private const float CHAT_BUBBLE_TIME = 5f;
    // Heights of the name label and of the chat bubble above the character's feet.
    private const float NAME_HEIGHT = 2.1f;
    private const float BUBBLE_HEIGHT = 2.5f;

    public Role RoleData = null;
    public GameObject playerModel = null;
    public bool isRoomMaster = false;

    private UILabel m_nameLabel = null;
    private GameObject m_chatBubble = null;
    private UILabel m_chatLabel = null;

    public void SetRoleData(Role role)
    {
        RoleData = role;
        if (role != null)
        {
            SetPlayer3DName(role.char_name, role.level);
        }
    }

    public GameObject GetPlayerModel()
    {
        return playerModel;
    }

    public void SetPlayerModel(GameObject model)
    {
        playerModel = model;
    }

    public void SetPlayer3DName(string name, int level)
    {
        if (m_nameLabel == null)
        {
            // A name label the character already carries (from its prefab) is used as it is.
            m_nameLabel = GetComponentInChildren<UILabel>();
            if (m_nameLabel == null)
            {
                m_nameLabel = CreateHeadLabel("NameLabel", NAME_HEIGHT);
            }
        }
        m_nameLabel.text = name + " - lv" + level;
    }

    /// <summary>
    /// Makes the (hidden) chat bubble; ShowChatMsgBubble makes it too when it is missing.
    /// </summary>
    public void CreateChatMsgBubble()
    {
        if (m_chatBubble != null)
        {
            return;
        }
        // The name label comes first among the children, so GetComponentInChildren<UILabel>
        // (used by the lobby for the name) keeps finding it.
        if (m_nameLabel == null && RoleData != null)
        {
            SetPlayer3DName(RoleData.char_name, RoleData.level);
        }
        m_chatLabel = CreateHeadLabel("ChatMsgBubble", BUBBLE_HEIGHT);
        m_chatBubble = m_chatLabel.gameObject;
        m_chatBubble.SetActive(false);
    }

    public void ShowChatMsgBubble(string msg)
    {
        if (m_chatBubble == null)
        {
            CreateChatMsgBubble();
        }
        m_chatLabel.text = msg;
        m_chatBubble.SetActive(true);
        // A new message restarts the time it stays.
        CancelInvoke("HideChatMsgBubble");
        Invoke("HideChatMsgBubble", CHAT_BUBBLE_TIME);
    }

    private void HideChatMsgBubble()
    {
        if (m_chatBubble != null)
        {
            m_chatBubble.SetActive(false);
        }
    }

    private UILabel CreateHeadLabel(string labelName, float height)
    {
        GameObject labelObj = new GameObject(labelName);
        labelObj.layer = gameObject.layer;
        labelObj.transform.parent = transform;
        labelObj.transform.localPosition = new Vector3(0f, height, 0f);
        labelObj.transform.localRotation = Quaternion.identity;
        return labelObj.AddComponent<UILabel>();
    }
}
