/*
 * Sets up hard clipping for the tap panel and computes sTopPos, where tpTapManager places new
 * sections. The height is five row spacings: 110 × 5 = 550, so sTopPos.y = 550 − 276 = 274, and
 * the clip rectangle is the standard screen width by 550 high. A section created before this Awake
 * runs would spawn at zero.
 */
using UnityEngine;

public class tpPanelController : MonoBehaviour
{

    public static float PANEL_HEIGHT_COUNT = 5;
    public static float ENDING_TARGET_POS = 276;

    public static Vector2 sTopPos = Vector2.zero;

    private void Awake()
    {
        float height = tpSectionController.RESPOND_SPACE_Y * PANEL_HEIGHT_COUNT;

        sTopPos = new Vector2(0, tpSectionController.RESPOND_SPACE_Y * PANEL_HEIGHT_COUNT - ENDING_TARGET_POS);

        UIPanel panel = GetComponent<UIPanel>();
        panel.clipping = UIDrawCall.Clipping.HardClip;
        panel.clipRange = new Vector4(0, (height - uAdjustScale.STANDARD_SCREEN_HEIGHT) / 2, uAdjustScale.STANDARD_SCREEN_WIDTH, height);
    }
}
