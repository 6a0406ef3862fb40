/// <summary>
/// Keys of the language text table that are passed around by name (LanguageUtil.getText).
/// </summary>
public class LanguageKey
{
	public static string friend_add = "friend_add";
	public static string friend_delete = "friend_delete";
	public static string notice_friend_delete_success = "notice_friend_delete_success";
	public static string notice_photo_upload_fail = "notice_photo_upload_fail";
	public static string online_at_present = "online_at_present";
	public static string popularity = "popularity";
}
