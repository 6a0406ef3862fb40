/*
 * Maps exact score values to rank strings read from a comma-separated text asset, through a lazily
 * created single instance. LoadConfig clears the map and fills it from every line after the
 * header. GetRank answers "0%" for any score not listed.
 */
using UnityEngine;
using System;
using System.Xml.Schema;
using System.Collections.Generic;

public class SimulationRankingConfig
{
    public Dictionary<int, string> m_ranking = new Dictionary<int, string>();

    //  单态
    SimulationRankingConfig() { }
    private static SimulationRankingConfig sInstance = null;
    /// <summary>
    /// Created on first access; the private constructor keeps other code from making a second
    /// instance.
    /// </summary>
    public static SimulationRankingConfig instance
    {
        get
        {
            if (sInstance == null)
            {
                sInstance = new SimulationRankingConfig();
            }
            return sInstance;
        }
    }

    public void LoadConfig(string configPath)
    {
        try
        {
            m_ranking.Clear();

            TextAsset textAsset = ResManager.Load(configPath) as TextAsset;

            string[] spliteString = textAsset.text.Split(new char[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);

            // Every line after the first must begin with an integer score. Otherwise int.Parse
            // throws, and the catch below logs the error and keeps the rows read so far.
            for (int i = 1; i < spliteString.Length; i++)
            {
                int score = 0;
                string rank = string.Empty;

                string lineString = spliteString[i];

                string[] splitArray = lineString.Split(new char[] { ',' });

                if (splitArray.Length > 0)
                {
                    int num = 0;
                    foreach (string tmpSplite in splitArray)
                    {
                        string tmpString = tmpSplite.Trim();
                        if (!string.IsNullOrEmpty(tmpString))
                        {
                            switch (num)
                            {
                                case 0:
                                    score = int.Parse(tmpString);
                                    break;
                                case 1:
                                    rank = tmpString;
                                    break;

                                default:
                                    break;
                            }
                        }
                        // num counts empty fields too, so columns keep their places; a row with an
                        // empty first field gets score 0.
                        num++;
                    }
                    // When a score repeats, the first row wins.
                    if (!m_ranking.ContainsKey(score))
                    {
                        m_ranking.Add(score, rank);
                    }
                }
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError(e);
        }
    }

    /// <summary>
    /// Only exact matches count: with rows for 100 and 200, a score of 150 gets "0%".
    /// </summary>
    public string GetRank(int score)
    {
        if (m_ranking.ContainsKey(score))
        {
            return m_ranking[score];
        }

        return "0%";
    }
}
