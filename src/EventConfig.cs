/// <summary>
/// Defines string constants naming application, login, menu, task, music, game, mall, hall room,
/// chat, friend, space, channel, energy and performance events, grouped by feature; the class holds
/// no logic.
/// </summary>
public class EventConfig
{
    /// <summary>
    /// These are const fields, so their values are copied into the code that uses them at compile
    /// time; an assembly built against an older value keeps it until rebuilt. Each value is its
    /// constant's name in lower case, such as "perf_fps" for PERF_FPS, except for the two music
    /// constants below.
    /// </summary>
    public const string APP_START = "app_start";
    public const string APP_SHOW_LOGIN = "app_show_login";

    public const string APP_INIT = "app_init";
    public const string APP_START_NEW_CREATE_ROLE = "app_start_new_create_role";
    public const string APP_ENTER_HALL = "app_enter_hall";

    public const string APP_LOGIN_OK = "app_login_ok";
    public const string APP_LOGIN_FAIL = "app_login_fail";

    public const string MAIN_SELECT_MOD_FREEMOD = "main_select_mod_freemod";
    public const string MAIN_SELECT_MOD_MALL = "main_select_mod_mall";
    public const string MAIN_SELECT_MOD_HALL = "main_select_mod_hall";
    public const string MAIN_SELECT_MOD_TASK = "main_select_mod_task";
    public const string MAIN_SELECT_MOD_SPACE = "main_select_mod_space";
    public const string MAIN_SELECT_MOD_CHAT = "main_select_mod_chat";
    public const string MAIN_SELECT_MOD_CHANNEL = "main_select_mod_channel";
    public const string MAIN_SELECT_MOD_SETTING = "main_select_mod_setting";
    public const string MAIN_SELECT_MOD_BGM = "main_select_mod_bgm";

    public const string TASK_OPEN_STAGE = "task_open_stage";
    public const string TASK_GET_GIFT = "task_get_gift";

    /// <summary>
    /// Unlike every other value here, these two end in an underscore rather than in a full word.
    /// </summary>
    public const string MUSIC_USE_MUSIC_ID = "music_use_";
    public const string MUSIC_BUY_MUSIC_ID = "music_buy_";
    public const string MUSIC_REFRESH = "music_refresh";


    public const string GAME_PUSHMAP_START = "game_pushmap_start";
    public const string GAME_FREEMOD_START = "game_freemod_start";
    public const string GAME_MULTI_PLAY_START = "game_multi_play_start";

    public const string MALL_FIT = "mall_fit";
    public const string MALL_BUY_ONE = "mall_buy_one";
    public const string MALL_BUY_ALL = "mall_buy_all";

    public const string HALL_ROOM_EXPRESS_START = "hall_room_express_start";
    public const string HALL_ROOM_EXPRESS_SUCCESS = "hall_room_express_success";
    public const string HALL_ROOM_CREATE_OK = "hall_room_create_ok";

    public const string HALL_ROOM_JOIN_IN_ROOM = "hall_room_join_in_room";

    public const string CHAT_SEND_MESSAGE = "chat_send_message";
    public const string ADD_FRIEND = "add_friend";
    public const string DEL_FRIEND = "del_friend";
    public const string CHAT_SEND_BROADCAST = "chat_send_broadcast";

    public const string SPACE_EDIT_PROFILE = "space_edit_profile";
    public const string SPACE_UPLOAD_PHOTO = "space_upload_photo";
    public const string SPACE_SEND_FLOWER = "space_send_flower";
    public const string SPACE_VISIT_FRIEND = "space_visit_friend";

    public const string CHANNEL_SWITCH = "channel_switch";
    public const string BUY_ENERGY = "buy_energy";

    public const string PERF_APP_RESUME = "perf_app_resume";
    public const string PERF_FPS = "perf_fps";
    public const string PERF_MEM = "perf_mem";

}
