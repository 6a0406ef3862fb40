/*
 * Loads an animation table once, on first use of the lazy singleton, and answers lookups by clip
 * name: tempo, player count, and a fallback clip for the same type and gender.
 * LoadAnimationListConfig builds the name table first, then builds the per-type fallback pairs by
 * resolving ids against it. That order is required because getAniBpmById searches the name table.
 * playAnimation, getDefaultName and parseName try the requested clip on an Animation component and
 * drop to the fallback pair when the component lacks it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class dgAniLib
{
    public enum AniType
    {
        kNone = 0,
        kDance,
        kBasic,
        kIdle,
        kCelebrateHi,
        kCelebrateLow,
        kFailed,
        kDress,
        kExpress,
        kCount
    };

    public class animationBPM
    {
        public int m_id;
        public string m_name;
        public float m_bpm;
        public int m_playerNum;
		public AniType m_aniType;
		public int m_gender;
	}

	private dgAniLib()
	{
	}

	private static dgAniLib sInstance = null;

	public static dgAniLib instance
	{
		get
		{
			if (sInstance == null)
			{
				sInstance = new dgAniLib();
				sInstance.LoadAnimationListConfig();
			}
			return sInstance;
		}
	}

    Dictionary<AniType, animationBPM[]> m_defaultDic = new Dictionary<AniType, animationBPM[]>(); 

    /// <summary>
    /// Reads the text asset as comma-separated rows and then reads the fallback pairs from game
    /// define 52. The whole load runs inside one try block, so a bad number stops parsing at that
    /// row. Rows already added stay, and the instance keeps whatever was built before the error.
    /// </summary>
    void LoadAnimationListConfig()
    {
        try
        {
            m_dicAnimBPM.Clear();
            TextAsset ta = ResManager.Load("Configs/AnimationList") as TextAsset;
            // Splitting on both '\r' and '\n' with RemoveEmptyEntries handles CRLF and LF files
            // alike and drops blank lines.
            string[] lines = ta.text.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string line in lines)
            {
                string trimmed = line.Trim();
                if (trimmed.Length == 0 || trimmed[0] == '#')
                    continue;

                string[] strs = line.Split(new char[] { ','});
                if (strs.Length > 0)
                {
                    animationBPM node = new animationBPM();
                    int index = 0;
                    foreach (string item in strs)
                    {
                        string str = item.Trim();
                        // An empty field still advances the column index, so later values keep
                        // their column positions. Example: "5,,90" leaves m_name null and sets
                        // m_bpm to 90.
                        if (string.IsNullOrEmpty(str))
                        {
                            index++;
                            continue;
                        }

                        switch(index)
                        {
                            case 0: node.m_id = int.Parse(str);
                                break;
                            case 1: node.m_name = str;
                                break;
                            case 2: node.m_bpm = float.Parse(str);
                                break;
                            case 3: 
                            if (!string.IsNullOrEmpty(str))
                                node.m_playerNum = int.Parse(str);
                                break;
                            // Column 4 falls into the default branch and is not stored. Column 5
                            // is cast straight to AniType without a range check.
                            case 5:
                                node.m_aniType = (AniType)(int.Parse(str));
                                break;
                            case 6:
                                node.m_gender = int.Parse(str);
                                break;
                            default :
                                break;
                        }
                        index++;
                    }
                    // When a name appears more than once, only its first row is kept.
                    if (!m_dicAnimBPM.ContainsKey(node.m_name))
                        m_dicAnimBPM.Add(node.m_name, node);
                }
            }

            m_defaultDic.Clear();
            string defaultXml = GameDefine.GetGameDefine(52);
            // Each ';' entry has the form "maleId-femaleId", and entry i maps to AniType i+1.
            // Example: "3-4;7-8" maps kDance to ids {3,4} and kBasic to ids {7,8}. An id with no
            // row resolves to null inside the pair.
            string[] defaultval = defaultXml.Split(new char[] { ';'}, StringSplitOptions.RemoveEmptyEntries);
            for (int i= 0 ; i < defaultval.Length ; i++) {
                string[] names = defaultval[i].Split(new char[] {'-'}, StringSplitOptions.RemoveEmptyEntries);
                animationBPM male = getAniBpmById(int.Parse(names[0]));
                animationBPM femeal = getAniBpmById(int.Parse(names[1]));
                m_defaultDic.Add((AniType)(i + 1), new animationBPM[] {male,femeal});
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
        }
    }

    /// <summary>
    /// Linear scan over the name table by numeric id. Returns the first match, or null when there
    /// is none.
    /// </summary>
    animationBPM getAniBpmById(int id)
    {
        foreach (animationBPM ani in m_dicAnimBPM.Values)
        {
            if (id == ani.m_id)
                return ani;
        }
        return null;
    }

    public bool playAnimation(Animation animation, string aniName, float fadeLength = 0.18f,PlayMode mode = PlayMode.StopSameLayer)
    {
		// The fadeLength argument is replaced by half a beat of the music tempo. At 120 BPM the
		// cross-fade is 30/120 = 0.25 s, whatever the caller passed.
		fadeLength = 30/gStaticVarNew.instance.sMusicBPM;
        if (animation == null)
            return false;
        if (null != animation[aniName])
        {
            animation.CrossFade(aniName, fadeLength, mode);
            return true;
        }
        else
        {
            // The fallback is tried only when the requested state is absent. A false return means
            // neither clip exists on the component.
            animationBPM Defalt = getDefault(aniName);
            if ( Defalt != null && null != animation[Defalt.m_name])
            {
                animation.CrossFade(Defalt.m_name, fadeLength, mode);
                return true;
            }
            Debug.LogError("Can't find " + aniName);
        }
             
		return false;
    }

    /// <summary>
    /// The fallback clip of aniName's type; a gender above 1 uses the male (index 0) one. Null when
    /// aniName is not in the table or its type has no fallback pair.
    /// </summary>
    animationBPM getDefault(string aniName)
    {
        animationBPM temp;
        animationBPM[] pair;
        if (!m_dicAnimBPM.TryGetValue(aniName, out temp) || !m_defaultDic.TryGetValue(temp.m_aniType, out pair))
            return null;
        return pair[temp.m_gender > 1 ? 0 : temp.m_gender];
    }

    /// <summary>
    /// Returns 1.0 for unknown names. Callers divide the music tempo by this value, so an unknown
    /// clip plays at a speed equal to the music BPM.
    /// </summary>
    public float GetAnimBPM(string name)
    {
        if (m_dicAnimBPM.ContainsKey(name))
            return m_dicAnimBPM[name].m_bpm;
        return 1.0f;
    }

    /// <summary>
    /// Unknown names count as one-player clips.
    /// </summary>
    public int  GetAnimPlayerNum(string name)
    {
        if (m_dicAnimBPM.ContainsKey(name))
            return m_dicAnimBPM[name].m_playerNum;
        return 1;
    }

	Dictionary<string, animationBPM> m_dicAnimBPM = new Dictionary<string, animationBPM>();

    /// <summary>
    /// The Animation indexer returns null for a state name the component does not contain.
    /// </summary>
    public bool isExist(Animation animation, string aniName)
    {
        if (null != animation[aniName])
        {
            return true;
        }
        return false;
    }


    /// <summary>
    /// Returns the fallback name only if the component actually has it. Otherwise it logs an error
    /// and returns aniName unchanged, so callers always get a non-null name to try.
    /// </summary>
    public string getDefaultName(Animation animation,string aniName) {
        
        animationBPM Defalt = getDefault(aniName);
        if ( Defalt != null && null != animation[Defalt.m_name])
        {
            return Defalt.m_name;
        }
        Debug.LogError("Can't find " + (Defalt != null ? Defalt.m_name : aniName));
        return aniName;
    }
    
    
    
    /// <summary>
    /// First choice is the requested clip, then the fallback, then the original name again.
    /// </summary>
    public string parseName(Animation animation,string aniName) {
        if (isExist(animation, aniName))
        {
            return aniName;
        }
        return getDefaultName(animation,aniName);
    }
}
