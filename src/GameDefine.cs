/*
 * Reads id,value pairs from a comma-separated text asset into a static dictionary and serves them
 * as strings or ints, by numeric id or by enum member. LoadConfig clears and refills the table. It
 * has to run before the getters, which otherwise see an empty table.
 */
using System;
using System.Collections.Generic;
using mobileClientSim;
using UnityEngine;

public static class GameDefine
{
    /// <summary>
    /// Keyed by the id in column 0; the first line with a given id wins.
    /// </summary>
    private static Dictionary<int, string> dicGameDefine = new Dictionary<int, string>();

    /// <summary>
    /// Members take implicit values 0 to 39, so TXT_0005 reads config id 5.
    /// </summary>
    public enum GDTxt : ushort
    {
        TXT_0000,
        TXT_0001,
        TXT_0002,
        TXT_0003,
        TXT_0004,
        TXT_0005,
        TXT_0006,
        TXT_0007,
        TXT_0008,
        TXT_0009,
        TXT_0010,
        TXT_0011,
        TXT_0012,
        TXT_0013,
        TXT_0014,
        TXT_0015,
        TXT_0016,
        TXT_0017,
        TXT_0018,
        TXT_0019,
        TXT_0020,
        TXT_0021,
        TXT_0022,
        TXT_0023,
        TXT_0024,
        TXT_0025,
        TXT_0026,
        TXT_0027,
        TXT_0028,
        TXT_0029,
        TXT_0030,
        TXT_0031,
        TXT_0032,
        TXT_0033,
        TXT_0034,
        TXT_0035,
        TXT_0036,
        TXT_0037,
        TXT_0038,
        TXT_0039,
    }
    public enum GameDefAnswer : ushort { AnswerLobbyAnimation = 1 }
    // The lobby relax animations (male, female) and their pause: config ids 66-68, since ids 54-56
    // hold the default suits (GameMain.AddDefaultAvatarData) and the dance's critical count.
    public enum GDDef : ushort { DEF_0054 = 66, DEF_0055, DEF_0056 }

    /// <summary>
    /// Errors are logged, not thrown, and lines read before a bad one stay in the table. An empty
    /// first column stores the line under id 0, and an empty second column stores string.Empty.
    /// </summary>
    public static void LoadConfig()
    {
        try
        {
            dicGameDefine.Clear();
            TextAsset textAsset = ResManager.Load("Configs/GameDefine") as TextAsset;
            string[] line = textAsset.text.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string s in line)
            {
                if (s.Trim().Length > 0 && s.Trim()[0] != '#')
                {
                    // Columns after the second are read but ignored.
                    string[] value = s.Split(new char[] { ',' });
                    if (value.Length > 0)
                    {
                        int i = 0;
                        int tmpId = 0;
                        string value1 = string.Empty;
                        foreach (string v in value)
                        {
                            string tmp = v.Trim();
                            if (string.IsNullOrEmpty(tmp) == false)
                            {
                                switch (i)
                                {
                                    case 0:
                                        tmpId = int.Parse(tmp);
                                        break;
                                    case 1:
                                        value1 = tmp;
                                        break;

                                    default:
                                        break;
                                }
                            }
                            ++i;
                        }

                        if (!dicGameDefine.ContainsKey(tmpId))
                        {
                            dicGameDefine.Add(tmpId, value1);
                        }
                    }
                }
            }

        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
        }
    }

    public static string GetGameText(GameDefine.GDTxt txtCode)
    {
        ushort value = (ushort)txtCode;
        return GetGameDefine(value);
    }

    /// <summary>
    /// A missing id yields string.Empty, which int.Parse rejects with a FormatException.
    /// </summary>
    public static int GetGameIntText(GameDefine.GDTxt txtCode)
    {
        string tmp = GetGameText(txtCode);
        return int.Parse(tmp);
    }

    /// <summary>
    /// Returns string.Empty for an unknown id, the same as for a stored empty value.
    /// </summary>
    public static string GetGameDefine(int id)
    {
        if (dicGameDefine.ContainsKey(id))
        {
            return dicGameDefine[id];
        }
        return string.Empty;
    }
};
