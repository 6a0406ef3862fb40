/*
 * Loads the background scene prefab and sets the scene ambient light from a comma-separated
 * config. Awake stores the singleton and then runs InitData, which reads Configs/background into
 * m_backgroundList and picks the background id for local dances. That id is the push-map stage id,
 * or a random one when none is set. The prefab named by the id is instantiated under this object
 * and its color row is applied. load retries once with a fallback id from
 * GameDefine.GetGameDefine(51), and DynamicChangeScene swaps the prefab later. Lite mode, set by
 * flag or on the lowest render level, forces the default room and its light.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// One parsed config row: id, prefab resource path, ambient color kept as "r;g;b;a" text, and a
/// skybox name.
/// </summary>
public class BackGroundData
{
    public int m_BackGroundID;
    public string m_BackGroundName;
    public string m_BackGroundColor;
    public string m_skyBox;
}
public class dgSceneManager : MonoBehaviour
{
    public static dgSceneManager sInstance = null;
    void Awake()
    {
        sInstance = this;
        m_prefabName = string.Empty;
        InitData();
    }
    string m_prefabName;
    public ArrayList m_backgroundList = new ArrayList();
    void InitData()
    {
        // Must come first, because GetLocalBackground and GetBackgroundName both read
        // m_backgroundList; with an empty list the name is empty and Random.Range(1, 1) returns 1.
        loadBackGroundConfig();
        if (dgDefine.IdanceModel == IsDanceModel.Local_Dance)
        {
            if (dgDefine.IsPushMap)
            {
                gStaticVarNew.instance.sDgBackgroundID = dgDefine.PushMapStage.m_sceneId;
            }
            else if(gStaticVarNew.instance.sDgBackgroundID < 0)
            {
                gStaticVarNew.instance.sDgBackgroundID = GetLocalBackground();
            }
        }
        string backgroundName = GetBackgroundName(gStaticVarNew.instance.sDgBackgroundID);
        load(backgroundName);
        SetSceneAmbientLight(gStaticVarNew.instance.sDgBackgroundID);
        SetSceneSkyBox(gStaticVarNew.instance.sDgBackgroundID);
        if (dgDanceMonitoringContol.sInstance != null)
        {
            dgDanceMonitoringContol.sInstance.StartMonioring();
        }
    }
    string[] m_scenePath;
    /// <summary>
    /// The fallback call passes isFirst false, so a missing fallback prefab logs an error instead
    /// of recursing again.
    /// </summary>
    private void load(string resName, bool isFirst = true)
    {
        Object obj = ResManager.Load(resName);
        if (null != obj)
        {
            GameObject scene = Instantiate(obj) as GameObject;
            scene.transform.parent = this.transform;
            // Instantiate names the copy with a "(Clone)" suffix, and DynamicChangeScene looks the
            // scene up by exactly this stored name.
            m_prefabName = scene.name;
        }
        else if (isFirst)
        {
            // Overwriting the shared id means the later light setup in InitData reads the fallback
            // row, not the one that failed to load.
            gStaticVarNew.instance.sDgBackgroundID = int.Parse(GameDefine.GetGameDefine(51));
            load(GetBackgroundName(gStaticVarNew.instance.sDgBackgroundID),false);
        }
        else
        {
            Debug.LogError(resName + " prefab can't find.");
        }
    }
    public string GetBackGourndPrefabName()
    {
        return m_prefabName;
    }
    /// <summary>
    /// Unknown ids return an empty string; the lowest render level switches UseLiteScene on, so
    /// this and later calls, and SetSceneAmbientLight, use the default room.
    /// </summary>
    public string GetBackgroundName(int id)
    {
        if (GameData.instance.UseLiteScene)
            return "Background/Default/Default_room";
        else if(AppInfo.Performance.GetRenderLevel() == Performance.RenderLevel.LOW_NO_ALL)
        {
            GameData.instance.UseLiteScene = true;
            return "Background/Default/Default_room";
        }
        else
        {
            for(int i = 0; i < m_backgroundList.Count;i++)
            {
                BackGroundData backData = (BackGroundData)m_backgroundList[i];
                if(backData.m_BackGroundID == id)
                    return backData.m_BackGroundName;
            }
        }
        return string.Empty;
    }
    int GetLocalBackground()
    {
        // The int overload of Random.Range excludes its upper bound, so four rows give an id from
        // 1 to 4.
        return Random.Range(1, m_backgroundList.Count + 1);
    }
    void SetSceneAmbientLight(int backgroundID)
    {
        if (GameData.instance.UseLiteScene)
        {
            SetDefaultRoomLight();
            return;
        }


        // An id with no row, or a row with no color, falls back to white light.
        string light = GetAmbientLight(backgroundID);
        if (string.IsNullOrEmpty(light))
        {
            RenderSettings.ambientLight = Color.white;
            return;
        }
        string[] colors = light.Split(';');
        // Each channel is divided by 256, so "128;64;255;256" gives 0.5, 0.25, about 0.996 and
        // 1.0; the text needs at least four parts.
        float r = float.Parse(colors[0]) / 256.0f;
        float g = float.Parse(colors[1]) / 256.0f;
        float b = float.Parse(colors[2]) / 256.0f;
        float a = float.Parse(colors[3]) / 256.0f;
        RenderSettings.ambientLight = new Color(r, g, b, a);
    }
    void SetSceneSkyBox(int backgroundID)
    {
    }
    string GetAmbientLight(int id)
    {
        for (int i = 0; i < m_backgroundList.Count; i++)
        {
            BackGroundData backData = (BackGroundData)m_backgroundList[i];
            if (backData.m_BackGroundID == id)
                return backData.m_BackGroundColor;
        }
        return string.Empty;
    }
    string GetSkyBox(int backgroundID)
    {
        for (int i = 0; i < m_backgroundList.Count; i++)
        {
            BackGroundData backData = (BackGroundData)m_backgroundList[i];
            if (backData.m_BackGroundID == backgroundID)
                return backData.m_skyBox;
        }
        return string.Empty;
    }
    /// <summary>
    /// Fields are taken by position, and an empty field leaves its default but still advances the
    /// index, so the later columns stay aligned. Any exception ends parsing quietly and keeps the
    /// rows already added.
    /// </summary>
    void loadBackGroundConfig()
    {
        try
        {
            m_backgroundList.Clear();
            TextAsset txt = ResManager.Load("Configs/background") as TextAsset;
            // Splitting on both '\r' and '\n' with empty entries removed handles either line
            // ending.
            string[] gestures = txt.text.Split(new char[] { '\r','\n'}, System.StringSplitOptions.RemoveEmptyEntries);
            // Starts at 1, so the first line is always skipped as a header; lines starting with
            // '#' are skipped too.
            for (int i = 1; i < gestures.Length; i++)
            {
                string itenInfo = gestures[i].ToString();
                if (itenInfo.Trim().Length == 0 || itenInfo.Trim()[0] == '#')
                    continue;
                string[] data = itenInfo.Split(',');
                if (data.Length > 0)
                {
                    BackGroundData backData = new BackGroundData();
                    int index = 0;
                    foreach (string str in data)
                    {
                        string info = str.Trim();
                        if (!string.IsNullOrEmpty(info))
                        {
                            switch (index)
                            {
                                case 0:
                                    backData.m_BackGroundID = int.Parse(info);
                                    break;
                                case 1:
                                    backData.m_BackGroundName = info;
                                    break;
                                case 2:
                                    backData.m_BackGroundColor = info;
                                    break;
                                case 3:
                                    if (!string.IsNullOrEmpty(info))
                                    {
                                        backData.m_skyBox = info;
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }
                        index++;
                    }
                    m_backgroundList.Add(backData);
                }
            }
        }
        catch (System.Exception)
        {

        }
    }
    /// <summary>
    /// Removes the current background and loads either the default room with its light, or the
    /// configured background again with its color row.
    /// </summary>
    public void DynamicChangeScene(bool isDefault)
    {
        // GameObject.Find matches the clone name recorded by load; if no object has that name,
        // nothing is removed before the new prefab loads.
        GameObject tmp = GameObject.Find(m_prefabName);
        Destroy(tmp);
        tmp = null;
        if (isDefault)
        {
            load("Background/Default/Default_room");
            SetDefaultRoomLight();
        }
        else
        {
            string fileName = GetBackgroundName(gStaticVarNew.instance.sDgBackgroundID);
            load(fileName);
            SetSceneAmbientLight(gStaticVarNew.instance.sDgBackgroundID);
        }
    }

    /// <summary>
    /// Reads the default room color from GameDefine.GetGameDefine(61) in the same "r;g;b;a" format,
    /// scaled by 1/256, with white when empty.
    /// </summary>
    void SetDefaultRoomLight()
    {
        string light = GameDefine.GetGameDefine(61);
        if (string.IsNullOrEmpty(light))
        {
            RenderSettings.ambientLight = Color.white;
            return;
        }
        string[] colors = light.Split(';');
        float r = float.Parse(colors[0]) / 256.0f;
        float g = float.Parse(colors[1]) / 256.0f;
        float b = float.Parse(colors[2]) / 256.0f;
        float a = float.Parse(colors[3]) / 256.0f;
        RenderSettings.ambientLight = new Color(r, g, b, a);
    }
}
