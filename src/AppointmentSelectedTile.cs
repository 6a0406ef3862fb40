using UnityEngine;

/// <summary>
/// Floating label above a player, tied to that player's guid.
/// </summary>
public class AppointmentSelectedTile : MonoBehaviour
{

    public UILabel m_selectedLabel;
    public uint m_guid;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetTileData(uint guid, string showTile)
    {
        m_guid = guid;
        m_selectedLabel.text = showTile;
    }

    public uint GetTileData()
    {
        return m_guid;
    }
}
