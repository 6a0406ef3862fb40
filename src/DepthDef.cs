/// <summary>
/// Holds static float depth values for UI panels, running from -10 for the physical power bar to
/// -150 for message boxes; some panels share a value, such as chat and mail at -80.
/// </summary>
public class DepthDef
{


    public static float PHYSICAL_POWER_BAR_PANEL = -10F;

    public static float CHANNEL_PANEL = -50F;
    public static float CHAT_SYSTEM_PANEL = -80F;
    public static float MAIL_SYSTEM_PANEL = -80f;
    public static float SERVER_LIST_PANEL = -90F;
    public static float STAGE_INFO_PANEL = -90F;
    public static float MESSAGE_BOX_PANEL = -150F;

    public static float LOCAL_PLAY_PAUSE_MENU = -90F;
    public static float PERSONAL_PANEL = -100F;

    public static float PAYMENT_PANEL = -120F;

    public static float MUSIC_PANEL = -100F;



}
