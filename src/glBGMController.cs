/*
 * Plays lobby background music through the main camera's AudioSource. Start keeps only songs whose
 * file exists, then plays a random one, or the fallback clip when none remain. A click picks
 * another random song, but only when no load is pending and at least LOAD_TICK seconds have passed
 * since the last pick. m_isLoading is set when a pick starts and cleared by OnAnsycLoadMusic once
 * the clip arrives and plays.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class glBGMController : MonoBehaviour
{
    public static float LOAD_TICK = 2f;//两次载入时间间隔
    public List<Music> BGMList = new List<Music>();
    public Music md = new Music();
    AudioClip sAudioClip;
    static Music sPlayingMusic;
    public AudioClip m_audioWhenEmpty;
    public UILabel m_musicLabel;
    bool m_isLoading;
    int m_lastPlayingId;
    float m_lastPlayTime;   //上次播放音乐时间

    void Start()
    {
        // The music list is requested using this component's ToString() text as the key.
        List<Music> tempBGMList = MusicProxy.Instance.GetMusicList(this.ToString());
        for (int i = 0; i < tempBGMList.Count; i++)
        {
            if (tempBGMList[i].IsExistMusicFile)
            {
                BGMList.Add(tempBGMList[i]);
            }
        }

        if (BGMList.Count > 0)
        {
            playBGMOnLoad();
        }
        else
        {
            OnAnsycLoadMusic(m_audioWhenEmpty);
        }
    }

	void playBGMOnLoad () {
        GameObject cameraDef = Camera.mainCamera.gameObject;
		if(null != cameraDef){
            // A song that is already playing is kept and only its name is shown. The static
            // sPlayingMusic outlives this instance, so the label can name a song started earlier.
            if (!cameraDef.audio.isPlaying || RegisterUI.isRegisterBGM)
            {
                RegisterUI.isRegisterBGM = false; //点击注册编辑文本框不跳BGM
				StartCoroutine(playBGM());
			}
            else if(sPlayingMusic != null && null != m_musicLabel)
            {
                m_musicLabel.text = LanguageUtil.getText("lobby_playing") + sPlayingMusic.Name;
            }
		}
	}

    IEnumerator playBGM()
    {
        m_isLoading = true;
        m_lastPlayTime = Time.time;
        // Waits one frame before touching the camera's audio.
        yield return null;
        GameObject cameraDef = Camera.mainCamera.gameObject;
        if (null != cameraDef)
        {
            //当点击的时候随机播放一个bgm，不再排除上一次播放的bgm
            int randomId = UnityEngine.Random.Range(0, BGMList.Count);
            if (md != null && BGMList.Count > 0)
            {
                for (int i = 0; i < 10; ++i)
                {
                    randomId = UnityEngine.Random.Range(0, BGMList.Count);
                    break;
                }
                md = BGMList[randomId];
                sPlayingMusic = md;
                if (null != m_musicLabel)
                {
                    m_musicLabel.text = LanguageUtil.getText("lobby_playing") + md.Name;
                }
                m_lastPlayingId = md.Id; //记录最近播放的歌曲
                cameraDef.audio.Stop();
                // The clip comes back through OnAnsycLoadMusic, which starts playback and clears
                // m_isLoading.
                md.GetMP3Content(OnAnsycLoadMusic);
                Debug.Log("Now Playing BGM:" + md.BaseName);
            }
        }
    }

    void OnAnsycLoadMusic(AudioClip audioClip)
    {
        Camera cameraDef = Camera.main;
        cameraDef.audio.clip = audioClip;
        cameraDef.audio.Play();
        m_isLoading = false;
    }

    void OnClick()
    {
        // With LOAD_TICK 2 and the last pick at 10 s, a click at 11.5 s is ignored and a click at
        // 12.1 s is accepted.
        if (BGMList.Count > 0 
            && !m_isLoading && Time.time > m_lastPlayTime + LOAD_TICK)
        {
            StartCoroutine(playBGM());
			PluginUtil.LogEvent("main_select_mod_bgm");
        }
    }
}
