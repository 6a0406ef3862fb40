/*
 * Indexes the child gsStance points by m_stanceIndex, filled by FillGroup or by UpdateGroup, which
 * first adds a teamStance_<n> prefab under this object. Lookups return Vector3.zero for an unknown
 * index. Move and partner commands go to the point under the given index and are ignored when none
 * is found.
 */
using System.Collections.Generic;
using UnityEngine;

public class gsStanceGroup : MonoBehaviour
{
    /// <summary>
    /// The key is only m_stanceIndex. A later point with an index that is already present is not
    /// added, whatever its enum.
    /// </summary>
    private Dictionary<int, gsStance> dicStances = new Dictionary<int, gsStance>();

    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }

    /// <summary>
    /// A missing index gives Vector3.zero, the same value as a point placed at the world origin.
    /// </summary>
    public Vector3 GetPointByIndex(int index)
    {
        if (dicStances.ContainsKey(index))
        {
            return dicStances[index].gameObject.transform.position;
        }
        return Vector3.zero;
    }

    /// <summary>
    /// Looks up two points: this point's m_partnerIndex, then the position stored under that index.
    /// </summary>
    public Vector3 GetPartnerPosBySelfIndex(int selfIndex)
    {
        int partnerIndex = -1;
        if (dicStances.ContainsKey(selfIndex))
        {
            partnerIndex = dicStances[selfIndex].m_partnerIndex;
            return GetPartnerPosByIndex(partnerIndex);
        }
        return Vector3.zero;
    }

    public Vector3 GetPartnerPosByIndex(int partnerIndex)
    {
        return GetPointByIndex(partnerIndex);
    }

    /// <summary>
    /// 处理展示舞台点组
    /// </summary>
    public void FillGroup()
    {
        // GetComponentsInChildren with no argument skips inactive objects and includes this
        // object's own components. Duplicate indices keep the first point found.
        foreach (gsStance item in this.gameObject.GetComponentsInChildren<gsStance>())
        {
            if (!dicStances.ContainsKey(item.m_stanceIndex))
            {
                dicStances.Add(item.m_stanceIndex, item);
            }
        }
    }

    /// <summary>
    /// 重新加载另一个浪漫场景
    /// </summary>
    public void UpdateGroup(int teamNum)
    {
        //加载队内跳舞的场景

        GameObject newOne = (GameObject)GameObject.Instantiate(ResManager.Load("Prefabs/DanceGame/PositionPoint/teamStance_" + teamNum.ToString()));
        // Parents the new prefab and zeroes its local position, so it sits at this group's origin.
        // Entries already in the dictionary are kept, and only new indices are added.
        newOne.transform.parent = this.gameObject.transform;
        newOne.transform.localPosition = Vector3.zero;
        foreach (gsStance item in this.gameObject.GetComponentsInChildren<gsStance>())
        {
            if (!dicStances.ContainsKey(item.m_stanceIndex))
            {
                dicStances.Add(item.m_stanceIndex, item);
            }
        }
    }

    public Vector3 GetPositionByEnum(IStanceEnum curEnum, int index)
    {
        foreach (KeyValuePair<int, gsStance> item in dicStances)
        {
            if ((item.Value.m_curStanceEnum == curEnum) && (item.Value.m_stanceIndex == index))
            {
                return item.Value.transform.position;
            }
        }
        return Vector3.zero;
    }

    /// <summary>
    /// vec must have room for every match. Matches are written from slot 0 in dictionary
    /// enumeration order, and slots past the last match are left as they were.
    /// </summary>
    public void GetPositionsByEnum(IStanceEnum curEnum, ref Vector3[] vec)
    {
        int i = 0;
        foreach (KeyValuePair<int, gsStance> item in dicStances)
        {
            if (item.Value.m_curStanceEnum == curEnum)
            {
                vec[i] = item.Value.gameObject.transform.position;
                i++;
            }
        }
    }

    public void SetMoveData(Vector3 toPosition, StancePointInfo player, StancePointInfo tarPlayer, int targetIndex)
    {
        // targetIndex picks which point runs the move. The player to move comes from the
        // arguments.
        if (dicStances.ContainsKey(targetIndex))
        {
            dicStances[targetIndex].SetPlayerMoveData(toPosition, player, tarPlayer);
        }
    }

    public void SetSingleMoveData(Vector3 toPosition, StancePointInfo curPlayer, int targetIndex)
    {
        if (dicStances.ContainsKey(targetIndex))
        {
            // The same targetIndex is what the single move writes into curPoint on arrival.
            dicStances[targetIndex].SetSingleMoveData(curPlayer, toPosition, targetIndex);
        }
    }

    public void SetPartnerData(int partner, int index)
    {
        if (dicStances.ContainsKey(index))
        {
            dicStances[index].SetPartnerData(partner);
        }
    }

    public Vector3 GetPointEulerAngles(int index)
    {
        if (dicStances.ContainsKey(index))
        {
            return dicStances[index].GetPointEulerAngles();
        }
        return Vector3.zero;
    }
}
