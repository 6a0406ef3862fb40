/*
 * Reads scene colour settings from a comma-separated text asset and groups them by scene ID, each
 * group a list of entries named per effect. Lookups find the group for a scene, then scan it for
 * the first entry whose name equals the effect name. They return an empty string or 0 when either
 * step fails. LoadConfig clears the table first, so each call replaces what was loaded before.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One row of the table. Fields left unset by a short row keep null or 0, so a row without a scene
/// ID lands in scene 0.
/// </summary>
public class SceneColorData
{
    //场景名称
    public string m_sceneColorName;
    //起始颜色
    public string m_formColor;
    //结束颜色
    public string m_toColor;
    //变化速度
    public float m_speed;
    public int m_sceneID;
}

public static class SceneColorConfig
{
    /// <summary>
    /// Each list holds only SceneColorData objects, which GetData casts back.
    /// </summary>
    public static Dictionary<int, ArrayList> m_sceneColors = new Dictionary<int, ArrayList>();

    /**
    * 读取配置文件
    */
    public static void LoadConfig(string configPath)
    {
        // Any exception, such as an unparsable speed, is swallowed silently and leaves the rows
        // read before it in place.
        try
        {
            m_sceneColors.Clear();

            TextAsset textAsset = ResManager.Load(configPath) as TextAsset;

            string[] spliteString = textAsset.text.Split(new char[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);

            // Starting at 1 drops the first line as a header, whatever it holds.
            for (int i = 1; i < spliteString.Length; i++)
            {
                string lineString = spliteString[i].ToString();
                if (lineString.Trim().Length > 0 && lineString.Trim()[0] != '#')
                {
                    string[] splitArray = lineString.Split(new char[] { ',' });
                    if (splitArray.Length > 0)
                    {
                        SceneColorData data = new SceneColorData();
                        int num = 0;
                        // num advances only for non-empty fields, so a blank field shifts the
                        // later ones left. For example, "a,,b,1.5,2" gives from colour "b", to
                        // colour "1.5", speed 2 and scene 0.
                        foreach (string tmpSplite in splitArray)
                        {
                            string tmpString = tmpSplite.Trim();
                            if (!string.IsNullOrEmpty(tmpString))
                            {
                                switch (num)
                                {
                                    case 0:
                                        data.m_sceneColorName = tmpString;
                                        break;

                                    case 1:
                                        data.m_formColor = tmpString;
                                        break;
                                    case 2:
                                        data.m_toColor = tmpString;
                                        break;
                                    case 3:
                                        data.m_speed = float.Parse(tmpString);
                                        break;
                                    case 4:
                                        data.m_sceneID = int.Parse(tmpString);
                                        break;

                                    default:
                                        break;
                                }
                                num++;
                            }
                        }
                        AddSceneColorData(data.m_sceneID, data);
                    }
                }
            }
        }
        catch (System.Exception)
        {
        }
    }

    /**
     * 返回入场背景颜色字符串
     */
    public static string GetFromColor(int sceneID, string effectName)
    {
        if (m_sceneColors.ContainsKey(sceneID))
        {
            SceneColorData tmpList = GetData(effectName, m_sceneColors[sceneID]);
            return tmpList == null ? string.Empty : tmpList.m_formColor;
        }
        return string.Empty;
    }

    /**
     * 返回出场背景颜色字符串
     */
    public static string GetToColor(int sceneID, string effectName)
    {
        if (m_sceneColors.ContainsKey(sceneID))
        {
            SceneColorData tmpList = GetData(effectName, m_sceneColors[sceneID]);
            return tmpList == null ? string.Empty : tmpList.m_toColor;
        }
        return string.Empty;
    }

    /**
     * 返回花纹变化速度
     */
    public static float GetSpeed(int sceneID, string effectName)
    {
        if (m_sceneColors.ContainsKey(sceneID))
        {
            SceneColorData tmpList = GetData(effectName, m_sceneColors[sceneID]);
            return tmpList == null ? 0.0f : tmpList.m_speed;
        }
        return 0.0f;
    }

    private static SceneColorData GetData(string name, ArrayList sceneList)
    {
        int nLen = sceneList.Count;
        // Linear scan; when two entries in one scene share a name, the earlier row wins.
        for (int i = 0; i < nLen; i++)
        {
            SceneColorData tmpData = (SceneColorData)sceneList[i];
            if (tmpData.m_sceneColorName == name)
                return tmpData;
        }
        return null;
    }

    /// <summary>
    /// Appends to the scene's list, creating the list on the first row for that scene; file order
    /// is kept, which GetData relies on for duplicate names.
    /// </summary>
    private static void AddSceneColorData(int sceneID, SceneColorData newData)
    {
        if (m_sceneColors.ContainsKey(sceneID))
        {
            if (m_sceneColors[sceneID] != null)
            {
                m_sceneColors[sceneID].Add(newData);
            }
        }
        else
        {
            m_sceneColors.Add(sceneID, new ArrayList());
            m_sceneColors[sceneID].Add(newData);
        }
    }
}
