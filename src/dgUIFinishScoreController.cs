/*
 * Shows the end-of-song score label: on Start it shows the localized submit-score text and, after
 * 9 seconds, returns network games to the waiting room. showGameResult replaces that text with a
 * ranked list of every player.
 */
using System;
using UnityEngine;


public class dgUIFinishScoreController : MonoBehaviour
{
    public static dgUIFinishScoreController sInstance = null;

    void Awake()
    {
        sInstance = this;
    }

    // Use this for initialization
    void Start()
    {
        UILabel label = this.GetComponent<UILabel>();
        label.text = gLocalization.UI_SUBMIT_SCORE;

        // Invoke calls by method name, so renaming Auto_ReturnGame silently breaks this delayed
        // call.
        Invoke("Auto_ReturnGame", 9);
    }

    void Auto_ReturnGame()
    {
        if (dgDefine.IdanceModel == IsDanceModel.NetWork_Dance)
        {
            GameMain.instance.ChangeScene(_enScene.WaitingRoom);
        }
    }

    public void showGameResult()
    {
        UILabel label = this.GetComponent<UILabel>();
        label.text = string.Empty;

        ScoreComparer sc = new ScoreComparer();
        // Sorts the shared player list in place, so other readers of sPlayerInfoList see the new
        // order; the ranking order comes entirely from ScoreComparer.
        gStaticVarNew.instance.sPlayerInfoList.Sort(sc);

        int idx = 1;
        foreach (PlayerInfo _info in gStaticVarNew.instance.sPlayerInfoList)
        {

            // Each entry starts with a newline, so the text begins with an empty line, e.g. "\n1.
            // name: 900\n2. name: 750".
            label.text = label.text + "\n" + idx + ". " + _info.m_name + ": " + _info.m_score;
            idx++;
        }
    }
}
