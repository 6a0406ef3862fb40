/*
 * Handles the button clicks on the music and mode selection screen. A mode click stores the dance
 * mode in GameData and asks the server for a recommended song. A song click checks the purchase
 * state first and opens the buy panel if the song is not bought. Otherwise it either starts play
 * or opens the download UI when the file is missing. Close and back return to the room list or the
 * lobby, depending on GameMain.sIsShowRoomList. The OK and cancel handlers record whether
 * downloads over mobile data are allowed, in GameData.sCanDownLoadUse3G.
 */
using UnityEngine;

public class LabbySelectedMusic : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Starts the multiplayer flow; the clicked object is not read.
    /// </summary>
    public void OnClickMatch(GameObject gameObject)
    {
        GameMain.instance.OnSelectedMulitGame();
    }

    public void OnClickMusicModel(GameObject gameObject)
    {

        // The clicked object must carry a glMultiButtonController, and its m_danceMode decides the
        // mode; kLangman is refused here with a localized tip, and nothing is stored or requested.
        if (gameObject.GetComponent<glMultiButtonController>().m_danceMode == GameData.DanceMode.kLangman)
        {
            string log = LanguageUtil.getText("Please_look_type_romantic");
            PanelManager.instance.ShowBottomTips(log);
            return;
        }

        // The chosen mode is kept in GameData before the recommended-song request, which sends it
        // narrowed to a byte.
        GameData.instance.sGameMode = gameObject.GetComponent<glMultiButtonController>().m_danceMode;
        ProNetWorkMsg.ReqRecommendSong((byte)GameData.instance.sGameMode);
    }

    public void OnClickClose(GameObject gameObject)
    {
        // When GameMain.sIsShowRoomList is set, this returns to the room list with the chat panel
        // and a fresh room list request; otherwise only the lobby is shown. OnClickGoBack does the
        // same without the chat panel.
        if (GameMain.sIsShowRoomList)
        {
            PanelManager.instance.HideAllPanel();
            PanelManager.instance.ShowPanel("RoomListPanel");
            PanelManager.instance.ShowPanel("ChatSystemPanel");
            ProNetWorkMsg.ReqRoomInstList(0);
        }
        else
        {
            // show lobby pannel
            PanelManager.instance.HideAllPanel();
            PanelManager.instance.ShowPanel("LobbyPanel");
        }
        
    }

    public void OnClickGoBack(GameObject gameObject)
    {
        if (GameMain.sIsShowRoomList)
        {
            PanelManager.instance.HideAllPanel();
            PanelManager.instance.ShowPanel("RoomListPanel");
            ProNetWorkMsg.ReqRoomInstList(0);
        }
        else
        {
            // show lobby pannel
            PanelManager.instance.HideAllPanel();
            PanelManager.instance.ShowPanel("LobbyPanel");
        }
    }


    public void OnSelectedMusic(GameObject gameObject)
    {
        MusicItem obj = gameObject.GetComponent<MusicItem>();
        GameObject disk = gameObject.transform.parent.gameObject;
        int id = obj.m_musicID;

        // The id is stored before the zero check, so sMusicId changes even when the click is then
        // ignored.
        gStaticVarNew.instance.sMusicId  = id;

        if (id == 0)
        {
            return;
        }

        // An unpurchased song opens the buy panel with OnPlaySelectedMusic as its callback instead
        // of playing.
        if (!PurchaseMusicLib.getInstance.IsPurchasedMuisc((uint)id))
        {
            GameMain.instance.ShowBuyMusicPanel((uint)id, BuyMusicCallBack.OnPlaySelectedMusic);
            return;
        }

        ShowSongInfo(id);
    }


    public void OnClickOK(GameObject gameObject)
    {
        // Records consent to download over mobile data, closes the prompt and shows the loading
        // panel in front at z -10.
        GameData.instance.sCanDownLoadUse3G = true;
        PanelManager.instance.HidePanel("DownLoadUse3G");
        PanelManager.instance.ShowPanel("MusicLoadingPlay", new Vector3(0, 0, -10));

    }

    public void OnClickCanel(GameObject gameObject)
    {
        // Records refusal and returns to the song selection panel.
        GameData.instance.sCanDownLoadUse3G = false;
        PanelManager.instance.HidePanel("DownLoadUse3G");
        PanelManager.instance.ShowPanel("SelectedSound");

    }


  
    public void OnClickPlay(GameObject gameObject)
    {
        GameData.instance.OnPlaySelectedMusic();    
    }

    public void OnReturnSelectMusic(GameObject gameObject)
    {
        PanelManager.instance.HideAllPanel();
        PanelManager.instance.ShowPanel("SelectedSound");
    }


    /// <summary>
    /// Rewu is always allowed, Langman only from local role level 10 up, and any other mode is
    /// refused; log is written only on refusal, so a caller must initialise it.
    /// </summary>
    bool CanSelectedModel(GameData.DanceMode selectedModel, ref string log)
    {
        switch (selectedModel)
        {
            case GameData.DanceMode.kRewu:
                {
                    return true;
                }
            case GameData.DanceMode.kLangman:
                {
                    if (GameMain.instance.GetLocalRoleData().level >= 10)
                    {
                        return true;
                    }
                    log = "Level less 10";
                   return false;
                }

            default:
                {
                    log = "this model is close";
                    return false;
                }

        }
    }
    public void ShowSongInfo(int id)
    {

        Music musicInfo = GameData.instance.getMusicData(id);

        // A song whose file is missing goes through the download UI, which receives the name
        // ShowTexture and this object; ShowTexture starts the same play call as the else branch.
        if (!musicInfo.IsExistMusicFile)
        {
            GameMain.instance.ShowDownLoadingUI(id, new Vector3(0, 0, -100), "ShowTexture", gameObject);
        }
        else
        {
            GameData.instance.OnPlaySelectedMusic();
        }

    }

    public void ShowTexture()
    {
        GameData.instance.OnPlaySelectedMusic();
    }

    /// <summary>
    /// Returns true only when the resource is missing, the device is not on a local network and
    /// mobile-data downloads have not been allowed; the network check applies only on iPhone and
    /// Android. Example: an Android phone on mobile data, with sCanDownLoadUse3G false and no local
    /// file, gets true.
    /// </summary>
    bool IsShow3GDownLoadingTips(int id)
    {
        if (GameData.instance.CheckMusicResExist(id))
        {
            return false;
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.Android)
        {
            if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
            {
                return false;
            }
        }

        if (GameData.instance.sCanDownLoadUse3G)
        {
            return false;
        }

        return true;
    }
  
}
