using UnityEngine;

/// <summary>
/// The interaction panel of the full-screen chat: one button per interaction csInterective offers,
/// aimed at m_player. csOperationController sets m_player and shows the panel; a button sends its
/// interaction and closes the panel.
/// </summary>
public class csInterectiveController : MonoBehaviour
{
    public csInterectiveItemController m_itemPrefab;
    public UIGrid m_itemGrid;

    [HideInInspector]
    public csPlayerItemController.PlayerInfo m_player;

    /// <summary>
    /// Rebuilt each time the panel is shown, for the player it is shown for.
    /// </summary>
    void OnEnable()
    {
        if (null == m_player)
        {
            return;
        }
        foreach (Transform t in m_itemGrid.transform)
        {
            t.gameObject.SetActive(false);
            Destroy(t.gameObject);
        }
        foreach (csInterective.Interect interect in csInterective.instance.m_panelList)
        {
            csInterectiveItemController item = Instantiate(m_itemPrefab) as csInterectiveItemController;
            item.transform.parent = m_itemGrid.transform;
            item.transform.localScale = Vector3.one;
            item.transform.localPosition = Vector3.zero;
            item.init(interect, m_player.m_name, m_player.m_guid);
        }
        m_itemGrid.repositionNow = true;
    }

    public void OnClickClose(GameObject go)
    {
        gameObject.SetActive(false);
    }
}
