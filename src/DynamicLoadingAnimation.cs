using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// On a character model, beside its Animation: loads the clips the model needs where it is and
/// unloads the ones it no longer needs. Configs/AnimationLoad (DynamicAnimtionLib) lists the clips of
/// each place (dance stage, lobby, waiting room, personal space) per gender; a song adds the clips of
/// the action groups its chart uses (RandomAnimControl). Clips are loaded from
/// Characters/Animations/&lt;clip name&gt; and added to the Animation under their own name.
/// </summary>
public class DynamicLoadingAnimation : MonoBehaviour
{
    private const string ANIM_PATH = "Characters/Animations/";

    // The model's gender; taken from the model's name until a caller names it.
    private byte m_sex = 0;
    private bool m_hasSex = false;
    // Clips this component added to the Animation.
    private List<string> m_loadedClips = new List<string>();
    // Action groups of the song being danced, in chart order.
    private List<int> m_groupList = new List<int>();

    private Animation ModelAnimation
    {
        get
        {
            Animation anim = GetComponent<Animation>();
            if (anim == null)
            {
                anim = GetComponentInChildren<Animation>();
            }
            return anim;
        }
    }

    /// <summary>
    /// Puts the clips of that place for that gender on the model; clips of the place before are
    /// removed.
    /// </summary>
    public void ChangeAnimClip(DynamincLoadAnimType type, byte sex)
    {
        m_sex = sex;
        m_hasSex = true;

        Animation anim = ModelAnimation;
        if (anim == null)
        {
            return;
        }

        List<string> wanted = new List<string>();
        ArrayList anims = DynamicAnimtionLib.instance.GetThisTypeAnims(type);
        if (anims != null)
        {
            foreach (DynamicAnimData data in anims)
            {
                if (data.gender == sex && !string.IsNullOrEmpty(data.Name) && !wanted.Contains(data.Name))
                {
                    wanted.Add(data.Name);
                }
            }
        }

        for (int i = m_loadedClips.Count - 1; i >= 0; --i)
        {
            if (!wanted.Contains(m_loadedClips[i]))
            {
                anim.RemoveClip(m_loadedClips[i]);
                m_loadedClips.RemoveAt(i);
            }
        }
        foreach (string name in wanted)
        {
            LoadClip(anim, name);
        }
    }

    /// <summary>
    /// The clips of the scene being entered: the dance stage (multiplayer or alone), the lobby or the
    /// waiting room; any other scene keeps none.
    /// </summary>
    public void ChangeAnimClips(_enScene scene)
    {
        DynamincLoadAnimType type = DynamincLoadAnimType.Start;
        switch (scene)
        {
            case _enScene.GameLabby:
                type = DynamincLoadAnimType.GameLabby;
                break;
            case _enScene.WaitingRoom:
                type = DynamincLoadAnimType.WaittingRoom;
                break;
            case _enScene.DanceGame:
            case _enScene.Stand_alone:
                type = DynamincLoadAnimType.DanceScene;
                break;
        }
        ChangeAnimClip(type, GetSex());
    }

    /// <summary>
    /// Collects the action groups the loaded song uses: the chart's sections and the default table
    /// that stands in for sections whose clip is missing (vpGestureLibrary).
    /// </summary>
    public void InitGroupList()
    {
        m_groupList.Clear();
        vpGestureLibrary library = vpGestureLibrary.getInstance();
        foreach (vpSection sec in library.m_secList)
        {
            int group;
            if (sec.m_animation != null && int.TryParse(sec.m_animation, out group))
            {
                AddGroup(group);
            }
        }
        foreach (string id in library.m_defaultDic.Values)
        {
            int group;
            if (int.TryParse(id, out group))
            {
                AddGroup(group);
            }
        }
    }

    /// <summary>
    /// Loads the clips of the song's action groups, from that place in the group list to its end.
    /// </summary>
    public void LoadingDanceingAnims(int startIndex)
    {
        Animation anim = ModelAnimation;
        if (anim == null)
        {
            return;
        }
        for (int i = Mathf.Max(0, startIndex); i < m_groupList.Count; ++i)
        {
            foreach (string name in RandomAnimControl.instance.GetGroupAnims(m_groupList[i]))
            {
                LoadClip(anim, name);
            }
        }
    }

    private void AddGroup(int group)
    {
        if (!m_groupList.Contains(group))
        {
            m_groupList.Add(group);
        }
    }

    private void LoadClip(Animation anim, string name)
    {
        if (m_loadedClips.Contains(name))
        {
            return;
        }
        AnimationClip clip = ResManager.Load(ANIM_PATH + name) as AnimationClip;
        if (clip == null)
        {
            Debug.LogWarning("DynamicLoadingAnimation: no clip " + ANIM_PATH + name);
            return;
        }
        anim.AddClip(clip, name);
        m_loadedClips.Add(name);
    }

    private byte GetSex()
    {
        if (!m_hasSex)
        {
            // The character prefab holds one model per gender, named by GameDefine texts 20 (male)
            // and 21 (female).
            m_sex = (byte)(gameObject.name == GameDefine.GetGameText(GameDefine.GDTxt.TXT_0021) ? 1 : 0);
            m_hasSex = true;
        }
        return m_sex;
    }
}
