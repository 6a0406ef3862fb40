using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using UnityEngine;

/// <summary>
/// One cell of a line: the tap type and its length in rows.
/// </summary>
public class tpTap
{
    public TapType m_type = TapType.kNone;
    public int m_len = 1;
}
public class tpLine
{
    public ArrayList m_tapList = new ArrayList();
}
public class tpSection
{
    public float m_startTime = 0;
    public float m_speed = 0;
    public ArrayList m_lineList = new ArrayList();
}
public class tpTapLibrary
{
    public static tpTapLibrary sInstance = null;
    public static tpTapLibrary getInstance()
    {
        if (sInstance == null)
            sInstance = new tpTapLibrary();
        return sInstance;
    }
    // 从服务器获取tap数据文件解析
    public void requestGestureFromServer()
    {
        int danceid = gStaticVarNew.instance.sMusicId;

        ProNetWorkMsg.ReqStartDance(danceid);
    }
    // 从资源文件里读取tap数据文件解析
    public bool loadTap(int musicId, LorbeVioBuffer msg = null,int count = 0)
    {
        try
        {
            string fileName = GameData.instance.GetFileName(musicId);
            TextAsset xmlAsset = ResManager.Load("Configs/" + fileName + "_tap") as TextAsset;
            string xml = xmlAsset.text;

            // The queue is cleared before parsing, so a MusicID mismatch leaves it empty and a
            // parse error leaves it partly filled.
            m_sectionQueue.Clear();

            XmlDocument doc = new XmlDocument();
            // A null resolver stops the parser from loading external resources named in the XML.
            doc.XmlResolver = null;
            doc.LoadXml(xml);

            float beatDuration = float.Parse(doc.DocumentElement.Attributes["BeatDuration"].Value, CultureInfo.InvariantCulture);

            int song_id = int.Parse(doc.DocumentElement.Attributes["MusicID"].Value);
            if (musicId != song_id)
            {
                return false;
            }
            XmlNodeList rootList = doc.DocumentElement.ChildNodes;
            foreach(XmlNode node in rootList)
            {
                if(node.Name.Equals("Line"))
                {
                    if (node.Attributes["Time"] != null)
                    {
                        tpSection sec = new tpSection();
                        // One row spacing per beat: with a BeatDuration of 0.5 the speed is 220
                        // units per second.
                        sec.m_speed = (float)tpSectionController.RESPOND_SPACE_Y / beatDuration;
                        // Starts the section early by the time needed to travel 550 + 43 = 593
                        // units, which is 593 / 220 ≈ 2.7 s at that speed.
                        sec.m_startTime = float.Parse(node.Attributes["Time"].Value, CultureInfo.InvariantCulture) - (tpPanelController.PANEL_HEIGHT_COUNT * tpSectionController.RESPOND_SPACE_Y + tpSectionController.TAP_SIZE / 2) / sec.m_speed;
                        m_sectionQueue.Enqueue(sec);
                    }

                    tpLine line = new tpLine();
                    foreach(XmlNode tapNode in node.ChildNodes)
                    {
                        tpTap tap = new tpTap();
                        tap.m_type = (TapType)int.Parse(tapNode.Attributes["type"].Value);
                        if(tapNode.Attributes["len"] != null)
                        {
                            tap.m_len = int.Parse(tapNode.Attributes["len"].Value);
                        }
                        line.m_tapList.Add(tap);
                    }
                    // The last queued section receives the line; if the first Line has no Time,
                    // the index is −1 and the exception is caught below, returning false.
                    object[] objs = m_sectionQueue.ToArray();
                    ((tpSection)objs[objs.Length - 1]).m_lineList.Add(line);
                }
            }

            m_sectionQueue.TrimToSize();

            return true;
        }
        catch(Exception e)
        {
            Debug.LogError(e.ToString());
            return false;
        }
    }
    public Queue m_sectionQueue = new Queue();
    /// <summary>
    /// Returns at most one section per call, so two sections due in the same frame come out on
    /// consecutive frames.
    /// </summary>
    public tpSection getSection(float timer)
    {
        try
        {
            if (m_sectionQueue.Count > 0)
            {
                tpSection sec = m_sectionQueue.Peek() as tpSection;
                if (sec != null && timer >= sec.m_startTime)
                {
                    sec = (tpSection)m_sectionQueue.Dequeue();
                    return sec;
                }
            }
        }
        catch(Exception e)
        {
            Debug.LogError(e.ToString());
            return null;
        }

        return null;
    }
}
