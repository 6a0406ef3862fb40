using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The dance action groups. A chart section names an action group by number (vpSection.m_animation,
/// or the default table's id); the group holds several interchangeable clips. They come from the
/// animation table Configs/AnimationList, one clip a row: id, name, bpm, players, action group,
/// type, gender. dgAniLib reads the other columns; the action group column is read here. A clip of
/// gender 1 is the girl's clip of a romantic pair, any other gender the normal (boy's) clip, and the
/// n-th girl clip of a group pairs with its n-th normal clip. Rows without a group are not dances.
/// </summary>
public class RandomAnimControl
{
    private RandomAnimControl() { }

    private static RandomAnimControl sInstance = null;

    public static RandomAnimControl instance
    {
        get
        {
            if (sInstance == null)
            {
                sInstance = new RandomAnimControl();
            }
            return sInstance;
        }
    }

    private Dictionary<int, List<string>> m_maleGroups = new Dictionary<int, List<string>>();
    private Dictionary<int, List<string>> m_femaleGroups = new Dictionary<int, List<string>>();
    // Clips in the largest group: random indexes are taken below this.
    private int m_maxGroupSize = 1;

    public void ReadActionGroup()
    {
        m_maleGroups.Clear();
        m_femaleGroups.Clear();
        m_maxGroupSize = 1;
        try
        {
            TextAsset ta = ResManager.Load("Configs/AnimationList") as TextAsset;
            string[] lines = ta.text.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string line in lines)
            {
                string trimmed = line.Trim();
                if (trimmed.Length == 0 || trimmed[0] == '#')
                    continue;

                string[] items = line.Split(',');
                if (items.Length < 5)
                    continue;

                string name = items[1].Trim();
                int group = 0;
                if (name.Length == 0 || !int.TryParse(items[4].Trim(), out group))
                    continue;

                int gender = 0;
                if (items.Length > 6 && items[6].Trim().Length > 0)
                {
                    gender = int.Parse(items[6].Trim());
                }

                Dictionary<int, List<string>> groups = (gender == 1) ? m_femaleGroups : m_maleGroups;
                if (!groups.ContainsKey(group))
                {
                    groups.Add(group, new List<string>());
                }
                groups[group].Add(name);
                if (groups[group].Count > m_maxGroupSize)
                {
                    m_maxGroupSize = groups[group].Count;
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
        }
    }

    /// <summary>
    /// The clip index used for one section of the current song. It is drawn from the song and the
    /// section number, so every player of the room, and every later ask for the same section, gets
    /// the same one.
    /// </summary>
    public int GetRandomIndex(int sectionIndex)
    {
        System.Random random = new System.Random(gStaticVarNew.instance.sMusicId * 1000 + sectionIndex);
        return random.Next(m_maxGroupSize);
    }

    /// <summary>
    /// The normal clip of the group at that index; "Empty" (nothing to play) for an unknown group.
    /// </summary>
    public string GetMaleRandom(int randomIndex, int groupId)
    {
        return GetRandom(m_maleGroups, randomIndex, groupId, "Empty");
    }

    /// <summary>
    /// The girl's clip of the group at that index; "empty" when the group has no girl's clip, so
    /// both dancers take the normal one.
    /// </summary>
    public string GetFemaleRandom(int randomIndex, int groupId)
    {
        return GetRandom(m_femaleGroups, randomIndex, groupId, "empty");
    }

    /// <summary>
    /// Every clip of the group, normal ones first (DynamicLoadingAnimation loads them for a song).
    /// </summary>
    public List<string> GetGroupAnims(int groupId)
    {
        List<string> anims = new List<string>();
        if (m_maleGroups.ContainsKey(groupId))
        {
            anims.AddRange(m_maleGroups[groupId]);
        }
        if (m_femaleGroups.ContainsKey(groupId))
        {
            anims.AddRange(m_femaleGroups[groupId]);
        }
        return anims;
    }

    private string GetRandom(Dictionary<int, List<string>> groups, int randomIndex, int groupId, string none)
    {
        List<string> anims;
        if (!groups.TryGetValue(groupId, out anims) || anims.Count == 0)
        {
            return none;
        }
        // Groups are not all the same size; the index wraps round in a smaller one.
        return anims[Math.Abs(randomIndex) % anims.Count];
    }
}
