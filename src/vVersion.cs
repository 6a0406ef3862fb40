/*
 * Stores the app version string in PlayerPrefs, writing "1.0.0" on the first read, and turns
 * version strings into numbers for storage or comparison.
 */
using System;


using UnityEngine;

public class vVersion
{
    public static string VERSION_KEY = "version";

    public static string setVersion(string newVersion)
    {
        PlayerPrefs.SetString(VERSION_KEY, newVersion);
        PlayerPrefs.Save();
        return newVersion;
    }

    public static string getVersion()
    {
        if( PlayerPrefs.HasKey(VERSION_KEY) )
        {
            return PlayerPrefs.GetString(VERSION_KEY);
        }
        // The first read stores and returns the default, so later reads find the key.
        return setVersion("1.0.0");
    }

    public static int getVersionByNumber()
    {
        string version = getVersion();
        string[] items = version.Split(new char[]{'.'}, StringSplitOptions.RemoveEmptyEntries);
        int result = 0;
        int left  = 20;
        foreach( string item in items )
        {
            // The first three parts go into 10-bit fields shifted by 20, 10 and 0, e.g. "1.2.3"
            // gives 1048576 + 2048 + 3 = 1050627; a part over 1023 spills into the next field up.
            result += (int.Parse(item))<<(left&0x1F);
            left -= 10;
        }
        return result;
    }




    /// <summary>
    /// 比较版本
    /// </summary>
    /// <returns>-1,1,0</returns>
    public static int compareVersion(string v1, string v2)
    {
        // Parts are compared number by number; only when the shared parts are equal does the
        // version with more parts count as greater.
        string[] items1 = v1.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
        string[] items2 = v2.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
        // A non-numeric part makes int.Parse throw; "1.10" against "1.9" gives 1 because parts
        // compare as numbers, not text.
        int count = Math.Min(items1.Length, items2.Length);
        for (int i = 0; i < count; ++i)
        {
            int num1 = int.Parse(items1[i]);
            int num2 = int.Parse(items2[i]);
            if (num1 > num2)
            {
                return 1;
            }
            if (num1 < num2)
            {
                return -1;
            }
        }

        if (items1.Length > items2.Length)
        {
            return 1;
        }
        else if (items1.Length < items2.Length)
        {
            return -1;
        }

        return 0;
    }
}
