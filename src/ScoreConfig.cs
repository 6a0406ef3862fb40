/*
 * Holds the scoring tables for dance modes and computes per-note scores. LoadConfig fills three
 * tables: per-input result scores for RingStar and Special, six rank values, and romantic team
 * scores. The string-keyed getters look values up there, falling back to 0 or 1. The GetScore
 * overload taking a GestureResult ignores these tables and multiplies fixed base, combo and result
 * factors by SimScore.AdjustFactor.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public static class ScoreConfig
{
	/// <summary>
	/// Dance type ("RingStar" or "Special") maps to a table keyed by the Input attribute. Each of
	/// those maps "Perfect", "Critical" and "Good" to boxed ints.
	/// </summary>
	private static Hashtable HashScore = new Hashtable();

	/// <summary>
	/// Keys "1" to "6" map to boxed floats from the Rank element.
	/// </summary>
	private static Hashtable HashLevel = new Hashtable();

	//浪漫组队
	private static Hashtable HashRomantic = new Hashtable();

	public static List<int> pKeyList = new List<int>();

	public static List<int> pComboList = new List<int>();

	public static Hashtable HashDifficutyValue = new Hashtable();

	public static string strKeyName = "SpcaceKey";

	public static string strKeyType = "1";

    public static float fMusicDiffFactor = 0f;

	/// <summary>
	/// Every table is filled with Hashtable.Add, which throws on an existing key, so this must run
	/// only once. A second Rank or Romantic element, or a repeated Input within one type, throws as
	/// well.
	/// </summary>
	public static void LoadConfig(string configFile)
	{
		TextAsset textAsset = ResManager.Load(configFile) as TextAsset;
		string strXMLData = textAsset.text;

        XmlDocument xDoc = new XmlDocument();
        xDoc.LoadXml(strXMLData);

        XmlNode xRoot = xDoc.SelectSingleNode("Score");

        // 如果xRoot是一个注释节点就结束操作
        if (xRoot.NodeType == XmlNodeType.Comment)
            return;

        XmlElement xEl = (XmlElement)xRoot;
        XmlNodeList xNl = xEl.ChildNodes;

        Hashtable input = new Hashtable();

        // The first pass handles RingStar, Rank and Romantic; Special elements are gathered in a
        // second pass over the same children, and other Type values are ignored.
        for (int i = 0; i < xNl.Count; i++) {
            if (xNl[i].NodeType == XmlNodeType.Comment)
                continue; // 如果是注释节点就跳过

			XmlElement xmlBg = (XmlElement)xNl[i];

            if (xmlBg.GetAttribute("Type") == "RingStar") {
				Hashtable hashAssist = new Hashtable();
				hashAssist.Add("Perfect", int.Parse(xmlBg.GetAttribute("Perfect")));
				hashAssist.Add("Critical", int.Parse(xmlBg.GetAttribute("Critical")));
				hashAssist.Add("Good", int.Parse(xmlBg.GetAttribute("Good")));

				input.Add(xmlBg.GetAttribute("Input"), hashAssist);
			} else if (xmlBg.GetAttribute("Type") == "Rank") {
				HashLevel.Add("1", float.Parse(xmlBg.GetAttribute("One")));
				HashLevel.Add("2", float.Parse(xmlBg.GetAttribute("Two")));
				HashLevel.Add("3", float.Parse(xmlBg.GetAttribute("Three")));
				HashLevel.Add("4", float.Parse(xmlBg.GetAttribute("Four")));
				HashLevel.Add("5", float.Parse(xmlBg.GetAttribute("Five")));
				HashLevel.Add("6", float.Parse(xmlBg.GetAttribute("Six")));
			}
            else if (xmlBg.GetAttribute("Type") == "Romantic")
            {
                HashRomantic.Add("Perfect", int.Parse(xmlBg.GetAttribute("Perfect")));
                HashRomantic.Add("Good", int.Parse(xmlBg.GetAttribute("Good")));
                HashRomantic.Add("Critical", int.Parse(xmlBg.GetAttribute("Critical")));
            }
		}

		// A type with no elements gets no entry, and GetScore then returns 0 for it.
		if (input.Count != 0)
		{
			HashScore.Add("RingStar", input);
		}

		Hashtable hashSpeical = new Hashtable();
		hashSpeical.Clear();
        for (int i = 0; i < xNl.Count; i++) {
            if (xNl[i].NodeType == XmlNodeType.Comment)
                continue; // 如果是注释节点就跳过

           XmlElement xmlBg = (XmlElement)xNl[i];

            if (xmlBg.GetAttribute("Type") == "Special") {
                Hashtable hashAssist = new Hashtable();
                hashAssist.Add("Perfect", int.Parse(xmlBg.GetAttribute("Perfect")));
                hashAssist.Add("Critical", int.Parse(xmlBg.GetAttribute("Critical")));
                hashAssist.Add("Good", int.Parse(xmlBg.GetAttribute("Good")));

                hashSpeical.Add(xmlBg.GetAttribute("Input"), hashAssist);
            }
        }

        if (hashSpeical.Count != 0)
        {
            HashScore.Add("Special", hashSpeical);
        }
	}

	/// <summary>
	/// Returns the strType attribute of the strDanceType element whose Input equals strLevel; a
	/// miss at any level gives 0.
	/// </summary>
	public static int GetScore(string strDanceType, string strLevel, string strType) {
		if (HashScore.ContainsKey(strDanceType)) {
			Hashtable hashAssist1 = HashScore[strDanceType] as Hashtable;
			if (hashAssist1.ContainsKey(strLevel)) {
				Hashtable hashAssist2 = hashAssist1[strLevel] as Hashtable;
				if (hashAssist2.ContainsKey(strType)) {
					int iScore = (int)hashAssist2[strType];
					return iScore;
				}
			}
		}
		return 0;
	}

	/// <summary>
	/// Returns the Rank value stored under "1" to "6"; any other key gives 1.
	/// </summary>
	public static float GetRand(string strLevel) {
		if (HashLevel.ContainsKey(strLevel)) {
			float fRand = (float)HashLevel[strLevel];

			return fRand;
		}
		return 1f;
	}


	// 浪漫组队数据
	public static int GetRomantic(string strType) {
		if (HashRomantic.ContainsKey(strType)) {
			int iRomantic = (int)HashRomantic[strType];
			return iRomantic;
		} else {
			Debug.Log("NoFind:::::::::RomanticTeamScore:::" + strType);
		}
		return 0;
	}

    /// <summary>
    /// Uses the combo this note would reach, one more than the current count. Example with
    /// AdjustFactor 1: a kArrow at current combo 49 reaches 50, and a kGood gives 10 × 1.2 × 0.4 =
    /// 4.8, rounded to 5. Mathf.Round sends exact halves to the even integer.
    /// </summary>
    public static int GetScore(GestureResult result, rsBeatController.Type type, bool isFirst)
    {
        int combo = dgUIComboController.sInstance.m_combo + 1;
        float ret = GetBasicByType(type, isFirst) * GetComboFactor(combo) * GetResultFactor(result) * SimScore.AdjustFactor();
        return (int)Mathf.Round(ret);
    }

    /// <summary>
    /// Slides and holds score 4 on their first part and 1 afterwards; unlisted types score 0, which
    /// zeroes the whole product.
    /// </summary>
    public static int GetBasicByType(rsBeatController.Type type, bool isFirst)
    {
        switch (type)
        {
            case rsBeatController.Type.kTap:
                return 5;

            case rsBeatController.Type.kSlide:
                if (isFirst)
                    return 4;
                return 1;

            case rsBeatController.Type.kHold:
                if (isFirst)
                    return 4;
                return 1;

            case rsBeatController.Type.kArrow:
            case rsBeatController.Type.kArrowNew:

                return 10;

            default:
                return 0;
        }
    }

    /// <summary>
    /// Bands are 50 combos wide. The factor rises by 0.2 per band up to 2 at 250–299, then by 0.1
    /// per band up to 2.5 from 500 on. Combos below 50, negatives included, give 1.
    /// </summary>
    public static float GetComboFactor(int combo)
    {
        if (combo < 50)
        {
            return 1;
        }
        else if (combo < 100)
        {
            return 1.2f;
        }
        else if (combo < 150)
        {
            return 1.4f;
        }
        else if (combo < 200)
        {
            return 1.6f;
        }
        else if (combo < 250)
        {
            return 1.8f;
        }
        else if (combo < 300)
        {
            return 2;
        }
        else if (combo < 350)
        {
            return 2.1f;
        }
        else if (combo < 400)
        {
            return 2.2f;
        }
        else if (combo < 450)
        {
            return 2.3f;
        }
        else if (combo < 500)
        {
            return 2.4f;
        }
        return 2.5f;
    }

    /// <summary>
    /// kGood and kGoodBetter share 0.4; any other result gives 0, so the note scores nothing.
    /// </summary>
    public static float GetResultFactor(GestureResult result)
    {
        if (result == GestureResult.kCritical)
        {
            return 1.2f;
        }
        else if (result == GestureResult.kPerfect)
        {
            return 1;
        }
        else if (result == GestureResult.kGreat)
        {
            return 0.6f;
        }
        else if (result == GestureResult.kGood || result == GestureResult.kGoodBetter)
        {
            return 0.4f;
        }
        return 0;
    }
}
