/*
 * Reads a comma-separated text asset into a static table of social actions keyed by ID, and
 * answers lookups on that table. LoadConfig must run before any getter or the panel that lists the
 * table. Each call empties the table and refills it from the asset. The getters return null or an
 * empty string for an ID that is not loaded.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class SocialAnimation
{
    public int ID;
    public string Name;
    public string IconName;
    public int Type;//类型 1单人，2双人
    public float MinDis;//距离
    public string SelfAnim;
    public string TarAnim;
    public string Describe;


}

public static class  SocialAnimConfig
{

    /// <summary>
    /// Shared by every caller. SocialAnimPanel enumerates it directly, so its order is the order
    /// the buttons are built in.
    /// </summary>
    public static Dictionary<int, SocialAnimation> mSocialAnimDic = new Dictionary<int, SocialAnimation>();
    public static void LoadConfig(string configPath)
    {
        try
        {
            mSocialAnimDic.Clear();
            TextAsset config = (TextAsset)ResManager.Load(configPath);
            // Splitting on both CR and LF, with empty entries removed, drops blank lines and works
            // with either line ending.
            string[] strContent = config.text.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            // Starts at 1, so the first non-blank line is treated as a header and never parsed.
            for (int index = 1; index < strContent.Length; index++)
            {
                string strLine = strContent[index].ToString();
                // A line of only spaces is skipped like a comment.
                if (strLine.Trim().Length == 0 || strLine.Trim()[0] == '#')
                    continue;

                // A plain split with no quoting, so a comma inside a name or description moves
                // every later column one place to the right.
                string[] strFields = strLine.Split(new char[] { ',' });

                if (strFields.Length > 0)
                {
                    SocialAnimation mSocialAnim = new SocialAnimation();
                    int field_index = 0;
                    foreach (string field in strFields)
                    {
                        string strTemp = field.Trim();
                        // An empty field is skipped, but field_index still advances so later
                        // columns stay aligned. The skipped member keeps its default. Example:
                        // "3,Wave,,1,2.5" gives ID 3, Name "Wave", IconName null, Type 1, MinDis
                        // 2.5, and the last three strings null.
                        if (!string.IsNullOrEmpty(strTemp))
                        {
                            switch (field_index)
                            {
                                case 0:
                                    mSocialAnim.ID = int.Parse(strTemp);
                                    break;
                                case 1:
                                    mSocialAnim.Name = strTemp;
                                    break;
                                case 2:
                                    mSocialAnim.IconName = strTemp;
                                    break;
                                case 3:
                                    mSocialAnim.Type = int.Parse(strTemp);
                                    break;
                                case 4:
                                    mSocialAnim.MinDis = float.Parse(strTemp);
                                    break;
                                case 5:
                                    mSocialAnim.SelfAnim = strTemp;
                                    break;
                                case 6:
                                    mSocialAnim.TarAnim = strTemp;
                                    break;
                                case 7:
                                    mSocialAnim.Describe = strTemp;
                                    break;
                                default:
                                    break;
                            }
                        }
                        // Fields past the eighth only advance the index and are ignored.
                        field_index++;
                    }
                    // Add throws on a repeated ID, and so does int.Parse on a bad number. Either
                    // one jumps to the catch and stops reading the rest of the lines.
                    mSocialAnimDic.Add(mSocialAnim.ID, mSocialAnim);
                }
            }
        }
        catch (Exception e)
        {
            // Any parse or load error is logged and the table stays partly filled.
            Debug.LogError("SocialAnimConfig load failed: " + configPath + "\n" + e.ToString());
        }
    }

    /// <summary>
    /// A missing ID returns null here, while the string getters below return string.Empty.
    /// </summary>
    public static SocialAnimation GetSocialAnimation(int id)
    {
        if (mSocialAnimDic.ContainsKey(id))
        {
            return mSocialAnimDic[id];
        }
        else
            return null;
    }

 

    public static string GetSlefSocialAnim(int id)
    {
        if (mSocialAnimDic.ContainsKey(id))
        {
            return mSocialAnimDic[id].SelfAnim;
        }
        else
            return string.Empty;
    }

    public static string GetTargetSocialAnim(int id)
    {
        if (mSocialAnimDic.ContainsKey(id))
        {
            return mSocialAnimDic[id].TarAnim;
        }
        else
            return string.Empty;
    }

    public static string GetSocialAnimDes(int id)
    {
        if (mSocialAnimDic.ContainsKey(id))
        {
            return mSocialAnimDic[id].Describe;
        }
        else
            return string.Empty;
    }

}
