/*
 * Holds display strings for scene names, game modes, match modes and common UI labels. Each string
 * is looked up once through LanguageUtil.getText when the class's static fields are initialized.
 * Because they are plain static fields, a later change of language leaves the stored text
 * unchanged unless the fields are reassigned.
 */
using UnityEngine;

public class gLocalization
{
	public static string SCENE_NIGHTCLUB = LanguageUtil.getText("scene_yedian");
	public static string SCENE_BEACH = LanguageUtil.getText("scene_shatan");

	public static string GAME_MODE_NORMAL = LanguageUtil.getText("type_common");
    /// <summary>
    /// The lookup keys differ from the field names: GAME_MODE_FREESTYLE reads type_innervation, and
    /// GAME_MODE_VISUALPAD reads keyboard.
    /// </summary>
    public static string GAME_MODE_FREESTYLE = LanguageUtil.getText("type_innervation");
	public static string GAME_MODE_RHYTHM = LanguageUtil.getText("type_rhythm");
	public static string GAME_MODE_VISUALPAD = LanguageUtil.getText("keyboard");
	
	//对战模式
	public static string MATCH_MODE_GAME = LanguageUtil.getText("type_match");
	/// <summary>
	/// The observer match mode label comes from the type_watch_3D key.
	/// </summary>
	public static string MATCH_MODE_OB = LanguageUtil.getText("type_watch_3D");
	
	//UI
	public static string UI_BACK = LanguageUtil.getText("back");
	public static string UI_CANCEL = LanguageUtil.getText("cancel");
	public static string UI_READY = LanguageUtil.getText("ready");
	public static string UI_START = LanguageUtil.getText("start");
	public static string UI_COMBO = LanguageUtil.getText("combo");
	public static string UI_SCORE = LanguageUtil.getText("score");
	public static string UI_RANK = LanguageUtil.getText("ranking"); 
	public static string UI_ALL	= LanguageUtil.getText("all");
	public static string UI_FINISH = LanguageUtil.getText("game_over");
	public static string UI_SUBMIT_SCORE = LanguageUtil.getText("score_refer");
	public static string UI_TITLE = LanguageUtil.getText("title");
	public static string UI_EXP =  LanguageUtil.getText("experience");
	public static string UI_GLAMOUR =  LanguageUtil.getText("loveliness");
	public static string UI_ACTIVED = LanguageUtil.getText("vitality");
	public static string UI_MONEY = LanguageUtil.getText("Dancing_coins");
	public static string UI_GOLD = LanguageUtil.getText("gold_coin");
	public static string UI_BUY = LanguageUtil.getText("recharge");
}
