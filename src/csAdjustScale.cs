using UnityEngine;

/// <summary>
/// Fits a chat label's line width to the right-hand chat frame, whose width follows the screen: the
/// UI is 750 units high, so the screen is 750 * width / height units wide, and the frame's rows
/// reach to 500 units short of that (see csFriendItemController). The label's own padding from the
/// row's left edge is taken off, e.g. at 1280x720 with padding 200 the line is 1333 - 500 - 200 =
/// 633 wide. Unlike cAdjustScale and pAdjustScale it leaves the scale (the font size) alone.
/// </summary>
public class csAdjustScale : MonoBehaviour
{
    public int m_leftOrUpPadding;

    static float FRAME_OFFSET = 500f;

    public void response()
    {
        float screenWidthReal = 750f * Screen.width / Screen.height;
        UILabel label = GetComponent<UILabel>();
        label.lineWidth = (int)(screenWidthReal - FRAME_OFFSET - m_leftOrUpPadding);
    }
}
