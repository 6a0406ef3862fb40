/*
 * Shows one song's name and BPM in a room's song list and, on click, asks the server to select
 * that song by id.
 */
using UnityEngine;

public class glChangeRoomMusic : MonoBehaviour
{

    public UILabel m_label_name;
    public UILabel m_label_bpm;

    /// <summary>
    /// Must be assigned before Start, which reads it to fill the labels.
    /// </summary>
    public Music m_data;

    void Start()
    {
        m_label_name.text = m_data.Name;
        m_label_bpm.text = "BPM " + m_data.BPM;
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnClick()
    {
        ProNetWorkMsg.ReqSelectSong(m_data.Id);
    }
}
