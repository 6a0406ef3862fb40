/*
 * Loads a word list from a text resource once, groups the words by first character and sorts each
 * group by length, then checks or masks text against them. getInstance creates the single instance
 * and loads it on the first call, so checkAvailable and replaceWith always see a filled table.
 * Both scans visit each position in the text. Where that position's character starts some word,
 * they test whether the rest of the text begins with any word in that group.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

public class FilterWordLibrary
{
    private static FilterWordLibrary sInstance = null;

    public static FilterWordLibrary getInstance()
    {
        if (sInstance == null)
        {
            sInstance = new FilterWordLibrary();
            sInstance.load();
        }
        return sInstance;
    }

    /// <summary>
    /// Maps a first character to every word that starts with it; after load each list is ordered
    /// shortest first.
    /// </summary>
    private Dictionary<char, ArrayList> m_prefixDic = new Dictionary<char, ArrayList>();


    private void load()
    {
        TextAsset textAsset = ResManager.Load("Configs/FilterWord") as TextAsset;
        // Splitting on both newline characters and dropping empty entries means CRLF line endings
        // leave no blank words, so filterWord[0] below always has a character.
        string[] filterWords = textAsset.text.Split(new char[] { '\n', '\r' }, System.StringSplitOptions.RemoveEmptyEntries);

        foreach (string filterWord in filterWords)
        {
            char key = filterWord[0];
            if (!m_prefixDic.ContainsKey(key))
            {
                m_prefixDic.Add(key, new ArrayList());
            }
            ArrayList array = m_prefixDic[key];
            array.Add(filterWord);

        }

        foreach (ArrayList list in m_prefixDic.Values)
        {
            list.TrimToSize();
            sort(list);
        }
    }
    /// <summary>
    /// Insertion sort by length, shortest first. Words of equal length keep their file order,
    /// because a swap happens only when a word is strictly shorter than the one before it.
    /// </summary>
    private void sort(ArrayList list)
    {
        for (int i = 1; i < list.Count; i++)
        {
            for (int j = i; j > 0; j--)
            {
                string s1 = (string)list[j];
                string s2 = (string)list[j - 1];

                if (s1.Length < s2.Length)
                {
                    string tmp = s1;
                    list[j] = s2;
                    list[j - 1] = tmp;

                }
                else
                {
                    break;
                }

            }

        }

    }
    /// <summary>
    /// Returns false at the first word found anywhere in the text, and true otherwise, including
    /// for an empty string.
    /// </summary>
    public bool checkAvailable(string text)
    {
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (m_prefixDic.ContainsKey(c))
            {
                string sub = text.Substring(i);
                ArrayList list = m_prefixDic[c];

                foreach (string filter in list)
                {
                    if (sub.StartsWith(filter))
                    {
                        return false;
                    }
                }


            }

        }

        return true;
    }
    /// <summary>
    /// Overwrites each matched word with the placeholder, one for one, so the returned string has
    /// the same length as the input.
    /// </summary>
    public string replaceWith(char placeholder, string text)
    {

        char[] cs = text.ToCharArray();

        for (int i = 0; i < cs.Length; i++)
        {
            if (m_prefixDic.ContainsKey(cs[i]))
            {
                string sub = text.Substring(i);
                ArrayList list = m_prefixDic[cs[i]];
                // Walking the length-sorted list backwards tries the longest word first, so with
                // the words "ab" and "abc", the text "abcd" gets three characters masked.
                for (int j = list.Count - 1; j >= 0; j--)
                {
                    string filter = (string)list[j];
                    if (sub.StartsWith(filter))
                    {
                        for (int k = i; k < i + filter.Length; k++)
                        {
                            cs[k] = placeholder;

                        }
                        // Jumps to the last masked character; the loop's own i++ then resumes
                        // right after the match, so a word overlapping an earlier match is not
                        // masked.
                        i += filter.Length - 1;
                        break;
                    }
                }

            }

        }
        return new string(cs);
    }

}
