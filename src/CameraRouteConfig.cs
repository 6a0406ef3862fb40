/*
 * Reads camera route rows from a comma-separated text asset into a shared static list and answers
 * lookups against it. LoadCameraRouteConfig must run before any getter. Each getter scans
 * cameraRouteDataList in file order and returns its first match, or a fallback value when the list
 * is empty or has no match. Each row becomes one CameraRouteData, filled by column position.
 */
using System;
using System.Collections;
using mobileClientSim;
using UnityEngine;

public static class CameraRouteConfig
{
    /// <summary>
    /// One parsed row; a column left empty keeps the field default of 0, null or false.
    /// </summary>
    public class CameraRouteData
    {
        public int pathID;
        public string pathName;
        public int startPointID;
        public int targetPointID;
        public int endPointID;

        public float speed;

        public bool isSwing;
    };

    /// <summary>
    /// Holds rows in file order and is never cleared here, so a second load appends copies while
    /// the first-match lookups keep returning the earlier rows.
    /// </summary>
    public static ArrayList cameraRouteDataList = new ArrayList();

    /// <summary>
    /// Logs and returns false when the asset is missing or any field fails to parse; rows added
    /// before the failing line stay in the list.
    /// </summary>
    public static bool LoadCameraRouteConfig()
    {
        try
        {
            TextAsset textAsset = ResManager.Load("Configs/CameraRouteConfig") as TextAsset;
            string[] line = textAsset.text.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string s in line)
            {
                if (s.Trim().Length > 0 && s.Trim()[0] != '#')
                {
                    string[] value = s.Split(new char[] { ',' });
                    // Split always returns at least one element, so every non-comment line adds a
                    // row, even one made only of commas.
                    if (value.Length > 0)
                    {
                    	CameraRouteData data = new CameraRouteData();
                        int i = 0;
                        // i counts empty columns too, so positions stay fixed: "4,,5" gives pathID
                        // 4, pathName null and startPointID 5. Columns past the seventh are
                        // ignored.
                        foreach (string v in value)
                        {
                            string tmp = v.Trim();
                            if (string.IsNullOrEmpty(tmp) == false)
                            {
                                switch (i)
                                {
                                    case 0: //pathID
                                        data.pathID = int.Parse(tmp);
                                        break;
									
									case 1: //pathName
                                        data.pathName = tmp;
                                        break;
									
									case 2: //startPointID
                                        data.startPointID = int.Parse(tmp);
                                        break;
									
									case 3: //targetPointID
                                        data.targetPointID = int.Parse(tmp);
                                        break;
										
									case 4: //endPointID
                                        data.endPointID = int.Parse(tmp);
                                        break;

									case 5:	// 摄像机移动速度
										data.speed = float.Parse(tmp);
										break;
										
									case 6:	// 摄像机是否摆动：不摆动：“FALSE”，摆动：“TRUE”
										// bool.Parse accepts "true" or "false" in any letter case;
										// any other text throws and fails the whole load.
										data.isSwing = bool.Parse(tmp);
										break;
									
                                    default:
                                        break;
                                }
                            }
                            ++i;
                        }
                        cameraRouteDataList.Add(data);
                    }
                }
            }
            cameraRouteDataList.TrimToSize();
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns null when no row has this pathID.
    /// </summary>
    public static CameraRouteData GetRouteData(int pathID)
    {
		for (int i=0; i<cameraRouteDataList.Count; ++i)
		{
			CameraRouteData data = (CameraRouteData) cameraRouteDataList[i];
			if (data.pathID == pathID)
			{
				return data;
			}
		}
		return null;
    }
	
	/// <summary>
	/// Returns 0 for a missing path, which cannot be told apart from a stored point ID of 0; the
	/// target and end getters below behave the same way.
	/// </summary>
	public static int GetCameraRouteStartPoint(int pathID)
    {
        for (int i=0; i<cameraRouteDataList.Count; ++i)
		{
			CameraRouteData data = (CameraRouteData) cameraRouteDataList[i];
			if (data.pathID == pathID)
			{
				return data.startPointID;
			}
		}
		return 0;
    }
	
	public static int GetCameraRouteTargetPoint(int pathID)
    {
		for (int i=0; i<cameraRouteDataList.Count; ++i)
		{
			CameraRouteData data = (CameraRouteData) cameraRouteDataList[i];
			if (data.pathID == pathID)
			{
				return data.targetPointID;
			}
		}
		return 0;
    }
	
	public static int GetCameraRouteEndPoint(int pathID)
    {
        for (int i=0; i<cameraRouteDataList.Count; ++i)
		{
			CameraRouteData data = (CameraRouteData) cameraRouteDataList[i];
			if (data.pathID == pathID)
			{
				return data.endPointID;
			}
		}
		return 0;
    }
	
	/// <summary>
	/// Names must match exactly, letter case included; returns -1 when none does.
	/// </summary>
	public static int GetCameraRoutePathID(string pathName)
    {
        for (int i=0; i<cameraRouteDataList.Count; ++i)
		{
			CameraRouteData data = (CameraRouteData) cameraRouteDataList[i];
			if (data.pathName == pathName)
			{
				return data.pathID;
			}
		}
		return -1;
    }
	
	/// <summary>
	/// Takes a point ID, not a path ID, and returns the speed of the first row using it as start,
	/// target or end point, or 0 when no row does.
	/// </summary>
	public static float GetCameraRouteMoveSpeed(int pointID)
	{
		for (int i=0; i<cameraRouteDataList.Count; ++i)
		{
			CameraRouteData data = (CameraRouteData) cameraRouteDataList[i];
			if (data.endPointID == pointID || data.startPointID == pointID || data.targetPointID == pointID)
			{
				return data.speed;
			}
		}
		return 0f;
	}
};
