/*
 * Reads channel groups from a localized comma-separated text resource into a singleton that is
 * created on first use. For each group it builds the numbered channels, then writes the group rows
 * back out as a text file under the persistent data path. Lookups find a group by id, or find a
 * channel by searching every group's channel dictionary. Setting the current channel id also moves
 * the current group id to that channel's group when the channel is known.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class chnChannel
{
    private static chnChannel sInstance;

    /// <summary>
    /// Private, so instances come only from the instance property, which also loads the data.
    /// </summary>
    private chnChannel() { }

    /// <summary>
    /// One channel built from its group: the player count starts at zero here, and the maximum is
    /// copied from the group's member limit.
    /// </summary>
    public class Channel
    {
        public int m_id;
        public string m_name;
        public int m_playerCount;
        public int m_playerMax;
        public chnChannel.ChannelGroup m_group;
    }

    public class ChannelGroup
    {
        public int m_id;
        public string m_name;
        public int m_maxMember;
        public int m_maxAccess;
        public int m_channelCount;
        public string m_channelPrefix;
        public string m_mode1;
        public string m_mode2;
        public string m_mode3;
        public string m_mode4;
        public string m_serverAddress;
        public string m_serverPort;
        public string m_gssid;

        /// <summary>
        /// Keyed by channel id, which is the group id times 100 plus the channel's zero-based
        /// index.
        /// </summary>
        public Dictionary<int, chnChannel.Channel> m_channelDic;
    }

    private const string FILE_NAME = "ChannelList.txt";

    /// <summary>
    /// Keyed by group id, so a repeated group id in the resource makes Add throw during load.
    /// </summary>
    private Dictionary<int, ChannelGroup> m_channelGroupDic = new Dictionary<int, ChannelGroup>();

    public static chnChannel instance
    {
        get 
        { 
            // The first access creates the object and loads it. Later accesses return the same
            // object without reloading.
            if ( sInstance == null )
            {
                sInstance = new chnChannel();
                sInstance.load(); 
            }
            return sInstance;
        }
    }

    public void load()
    {   
        // Clearing first makes a repeated call replace the groups instead of throwing on ids that
        // are already present.
        m_channelGroupDic.Clear();

        string path = LanguageUtil.getLanguagePath("ChannelGroup");
        TextAsset ta = ResManager.Load(path) as TextAsset;
        // Splitting on both CR and LF and removing empty entries handles either line ending and
        // drops blank lines.
        string[] linesGroup = ta.text.Split(new char[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);

        // Starts at 1 to skip the header row.
        for (int i = 1; i < linesGroup.Length; i++)
        {
            ChannelGroup group = new ChannelGroup();
            // Empty fields are dropped by the split. A row that ends up with fewer than 13 fields
            // throws IndexOutOfRangeException, and a non-numeric id or count throws
            // FormatException.
            string[] items = linesGroup[i].Split(new char[] { ','}, System.StringSplitOptions.RemoveEmptyEntries);
            group.m_id = int.Parse(items[0].Trim());
            group.m_name = items[1].Trim();
            group.m_maxMember = int.Parse(items[2].Trim());
            group.m_maxAccess = int.Parse(items[3].Trim());
            group.m_channelCount = int.Parse(items[4].Trim());
            group.m_channelPrefix = items[5].Trim();
            group.m_mode1 = items[6].Trim();
            group.m_mode2 = items[7].Trim();
            group.m_mode3 = items[8].Trim();
            group.m_mode4 = items[9].Trim(); 
            group.m_serverAddress = items[10].Trim();
            group.m_serverPort = items[11].Trim();
            group.m_gssid = items[12].Trim();
            group.m_channelDic = new Dictionary<int, Channel>();
            for ( int j = 0; j < group.m_channelCount; ++j )
            {
                Channel channel = new Channel();
                // Example: group 3 with 4 channels gives ids 300 to 303, named with the prefix
                // followed by 1 to 4.
                channel.m_id = group.m_id * 100 + j;
                channel.m_name = group.m_channelPrefix + (j + 1);
                channel.m_playerCount = 0;
                channel.m_playerMax = group.m_maxMember;
                channel.m_group = group;
                group.m_channelDic.Add(channel.m_id, channel);
            }
            m_channelGroupDic.Add(group.m_id, group);
        }

        // Every load ends by rewriting the file, so the file matches the resource just read.
        save();
    }

    public void save()
    {
        string path = Application.persistentDataPath + @"/" + FILE_NAME;

        // The old file is deleted and recreated, so the write is always a full overwrite.
        if (File.Exists(path))
            File.Delete(path);

        StreamWriter writer = File.CreateText(path);
        // The header names the 13 columns written below, in the same order they were parsed.
        writer.WriteLine("Group_ID,Group_Name,Max_Member_Number,Max_Access_Number,Channel_Number,Channel_Prefix,Mode_Name1,Mode_Name2,Mode_Name3,Mode_Name4,Server_Address,Server_Port,GSSID");

        foreach (ChannelGroup group in m_channelGroupDic.Values)
        {
            // Values are joined without quoting, so a comma inside a name would become an extra
            // column if the file were read back.
            writer.WriteLine(group.m_id + "," + group.m_name + "," + group.m_maxMember + "," + group.m_maxAccess + "," + group.m_channelCount + "," + group.m_channelPrefix + "," + group.m_mode1 + "," + group.m_mode2 + "," + group.m_mode3 + "," + group.m_mode4 + "," + group.m_serverAddress + "," + group.m_serverPort + "," + group.m_gssid);
        }

        writer.Close();
    }

    /// <summary>
    /// Searches group by group and returns null when no group holds the id.
    /// </summary>
    public Channel channelById(int id)
    {
        foreach (ChannelGroup group in m_channelGroupDic.Values)
        {
            if (group.m_channelDic.ContainsKey(id))
            {
                return group.m_channelDic[id];
            }
        }
        return null;
    }

    public ChannelGroup groupById(int id)
    {
        // An unknown id gives null rather than an exception.
        if (m_channelGroupDic.ContainsKey(id))
        {
            return m_channelGroupDic[id];
        }
        return null;
    }

    public Dictionary<int, ChannelGroup> groupDic
    {
        // Returns the live dictionary itself, so changes made through it affect every lookup.
        get { return m_channelGroupDic; }
    }

    private int m_currentGroupId;
    public int currentGroupId
    {
        get { return m_currentGroupId; }
        set { m_currentGroupId = value; }
    }

    private int m_currentChannelId;
    public int currentChannelId
    {
        get { return m_currentChannelId; }
        set 
        { 
            // Example: setting 302 also sets the group to 3. An id that matches no channel changes
            // only the channel id and leaves the group id as it was.
            m_currentChannelId = value;
            Channel channel = channelById(m_currentChannelId);
            if ( channel != null )
            {
                m_currentGroupId = channel.m_group.m_id;
            }
        }
    }
}
