/*
 * Spins a record-like widget and scrolls the current song title. beginRotate stops the camera
 * music, sets the angle to 359 and disables the collider. Update then turns the widget back to
 * zero over about m_duration seconds, re-enables the collider, and starts a random song from
 * GameData, whose name and artist become the label. A title wider than the 200-unit window between
 * leftBorder and rightBorder moves back and forth at 10 units a second, pausing 1.5 seconds at
 * each end.
 */
using UnityEngine;
using System.Collections;

public class glCDController : MonoBehaviour
{

    public UILabel m_musicName;
    /// <summary>
    /// The printed width of the title in local units, set by SetMusicText.
    /// </summary>
    float textLength = 0f;
    float leftBorder = -230f;
    float rightBorder = -30f;
    bool goLeft = true;
    bool isTextScroll = false;

    private void UpdateTextScroll()
    {
        if (isTextScroll)
        {
            if (goLeft)
            {
                m_musicName.transform.localPosition += Vector3.left * Time.deltaTime * 10f;
                // This triggers once the text's right end has moved left of rightBorder.
                if (m_musicName.transform.localPosition.x + textLength < rightBorder)
                {
                    // StayRight clears isTextScroll at once, so this check does not start a second
                    // coroutine on the next frame.
                    StartCoroutine(StayRight());
                }
            }
            else
            {
                m_musicName.transform.localPosition += Vector3.right * Time.deltaTime * 10f;
                // Moving right ends once the left edge is back past leftBorder.
                if (m_musicName.transform.localPosition.x > leftBorder)
                {
                    StartCoroutine(StayLeft());
                }
            }
        }
    }

    IEnumerator StayLeft()
    {
        isTextScroll = false;
        yield return new WaitForSeconds(1.5f);
        isTextScroll = true;
        goLeft = true;
    }

    IEnumerator StayRight()
    {
        isTextScroll = false;
        yield return new WaitForSeconds(1.5f);
        isTextScroll = true;
        goLeft = false;
    }

    void Update()
    {
        UpdateTextScroll();

        if (m_isRotating)
        {
            Vector3 toAngle = transform.localEulerAngles;
            // 360 / 0.5 gives 720 degrees per second, so from 359 the angle reaches zero in about
            // half a second.
            toAngle.z -= 360 / m_duration * Time.deltaTime;
            if (toAngle.z <= 0)
            {
                toAngle.z = 0;
                m_isRotating = false;
                BoxCollider bc = GetComponent<BoxCollider>();
                if (null != bc)
                {
                    bc.enabled = true;
                }
                StartCoroutine(playBGM());
            }
            transform.localEulerAngles = toAngle;
        }
    }

    bool m_isRotating = false;

    public static string curMusic = string.Empty;
    float m_duration = 0.5f;

    public void beginRotate()
    {
        GameObject cameraDef = GameObject.Find("Def_Camera");
        cameraDef.audio.Stop();
        if (!m_isRotating)
        {
            m_isRotating = true;
            // Unity reads Euler angles back in the range 0 to 360, so 359 is used instead of 360,
            // which would read back as zero.
            transform.localEulerAngles = new Vector3(0, 0, 359);
            BoxCollider bc = GetComponent<BoxCollider>();
            if (null != bc)
            {
                bc.enabled = false;
            }
        }
    }

    public void SetMusicText(string str)
    {
        curMusic = str;
        m_musicName.text = str;
        m_musicName.transform.localPosition = new Vector3(-230f, -0.5f, -0.1f);
        // The width is the font's printed size scaled by the label's x scale.
        textLength = m_musicName.transform.localScale.x * m_musicName.font.CalculatePrintedSize(m_musicName.text, m_musicName.supportEncoding, m_musicName.symbolStyle).x;
        // For example, a width of 250 exceeds the 200-unit window and scrolls, while 150 stays
        // still.
        isTextScroll = textLength > rightBorder - leftBorder;
        if (isTextScroll)
        {
            StartCoroutine(StayLeft());
        }
    }


    IEnumerator playBGM()
    {
        yield return null;
        GameObject cameraDef = GameObject.Find("Def_Camera");
        if (null != cameraDef)
        {
            // The song list is filled on first use (GameData.getMusicData); the lobby may not have used it yet.
            if (GameData.instance.sMusicList.Count == 0) GameData.instance.loadMusicList();
            // The upper bound is excluded, so every index is valid for the list.
            int randomId = Random.Range(0, GameData.instance.sMusicList.Count);
            Music md = GameData.instance.sMusicList[randomId];
            cameraDef.audio.clip = ResManager.Load("Music/" + GameData.instance.GetMusicFileName(md.Id)) as AudioClip;
            cameraDef.audio.Play();
            SetMusicText(md.Name + "  " + md.Artist);
        }
    }
}
