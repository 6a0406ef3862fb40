/*
 * Builds random nicknames and tips from word lists in a language-specific "NickName" text asset,
 * loaded once on first getInstance. Each of the first five non-blank lines is a comma-separated
 * list: adjectives, male names, female names, signals and tips. Later lines are ignored. Each
 * getRandom method picks entries uniformly from these lists.
 */
using UnityEngine;
using System.Collections;

public class regRandomLibrary
{
    public ArrayList m_adjs;
    public ArrayList m_maleNames;
    public ArrayList m_femaleNames;
    public ArrayList m_signals;
    public ArrayList m_tips;
        
    private static regRandomLibrary sInstance = null;
    public static regRandomLibrary getInstance()
    {
        if(sInstance == null)
        {
            sInstance = new regRandomLibrary();
            // load() runs only when the instance is first created, so later callers reuse the same
            // lists.
            sInstance.load();
        }
        return sInstance;
    }

    void load()
    {
        string path = LanguageUtil.getLanguagePath("NickName");
        TextAsset txt = ResManager.Load(path) as TextAsset;
        // Splitting on both '\r' and '\n' with empty entries removed drops blank lines, so a
        // list's meaning comes from its position among the non-blank lines. With fewer than five
        // lines, the lists after the last line stay null.
        string[] lines = txt.text.Split(new char[]{'\r', '\n'}, System.StringSplitOptions.RemoveEmptyEntries);

        for (int i = 0; i < lines.Length; i++)
        {
            string line = lines[i];
            if(i == 0)
            {
                m_adjs = new ArrayList();
                // Entries are trimmed after splitting, so "a, b" yields "a" and "b"; an entry of
                // spaces only survives as an empty string.
                string[] words = line.Split(new char[]{','}, System.StringSplitOptions.RemoveEmptyEntries);
                foreach(string w in words)
                {
                    m_adjs.Add(w.Trim());
                }
                m_adjs.TrimToSize();
            }
            else if(i == 1)
            {
                m_maleNames = new ArrayList();
                string[] words = line.Split(new char[]{','}, System.StringSplitOptions.RemoveEmptyEntries);
                foreach(string w in words)
                {
                    m_maleNames.Add(w.Trim());
                }
                m_maleNames.TrimToSize();
            }
            else if(i == 2)
            {
                m_femaleNames = new ArrayList();
                string[] words = line.Split(new char[]{','}, System.StringSplitOptions.RemoveEmptyEntries);
                foreach(string w in words)
                {
                    m_femaleNames.Add(w.Trim());
                }
                m_femaleNames.TrimToSize();
            }
            else if(i == 3)
            {
                m_signals = new ArrayList();
                string[] words = line.Split(new char[]{','}, System.StringSplitOptions.RemoveEmptyEntries);
                foreach(string w in words)
                {
                    m_signals.Add(w.Trim());
                }
                m_signals.TrimToSize();
            }
            else if(i == 4)
            {
                m_tips = new ArrayList();
                string[] words = line.Split(new char[]{','}, System.StringSplitOptions.RemoveEmptyEntries);
                foreach(string w in words)
                {
                    m_tips.Add(w.Trim());
                }
                m_tips.TrimToSize();
            }
        }

        
    }

    public string getRandomName(int gender,bool isSignal)
    {
        // Range(0, Count) excludes Count, so every index is valid; each list used must be
        // non-empty, since Range(0,0) gives 0 and indexing an empty ArrayList throws.
        string adj = (string)m_adjs[UnityEngine.Random.Range(0,m_adjs.Count)];
        string name = string.Empty;
        // Gender 0 takes a male name, 1 a female name, and any other value leaves the name empty,
        // giving just the adjective.
        if(gender == 0)
        {
            name = (string)m_maleNames[UnityEngine.Random.Range(0, m_maleNames.Count)];
        }
        else if(gender == 1)
        {
            name = (string)m_femaleNames[UnityEngine.Random.Range(0, m_femaleNames.Count)];
        }
        if (isSignal)
        {
            // Three signals are drawn independently. For example, adjective "Happy", name "Cat"
            // and signals "*", "~", "*" give "*Happy~Cat*".
            return (string)m_signals[UnityEngine.Random.Range(0, m_signals.Count)] + adj +
                   (string)m_signals[UnityEngine.Random.Range(0, m_signals.Count)] + name +
                   (string)m_signals[UnityEngine.Random.Range(0, m_signals.Count)];
        }
        else
        {
            // With signals off, "Happy" and "Cat" simply give "HappyCat".
            return adj  + name;
        }
            
    }

	/// <summary>
	/// 随即生成角色备注
	/// </summary>
	/// <returns></returns>
    public string getRandomTips()
    {
        return (string)m_tips[UnityEngine.Random.Range(0, m_tips.Count)];
    }

    public string getRandomName(string name)
    {
        // One signal goes before the given name and two independent ones after it, so "Cat" with
        // draws "~", "*", "*" gives "~Cat**".
        return (string)m_signals[UnityEngine.Random.Range(0, m_signals.Count)] + name +
               (string)m_signals[UnityEngine.Random.Range(0, m_signals.Count)] +
               (string)m_signals[UnityEngine.Random.Range(0, m_signals.Count)];
    }
}
