/*
 * Keeps a table of resource entries keyed by URL, each with a name and version, and persists it as
 * ResFileList.xml under the persistent data path. The singleton reads the file when it is created.
 * addRes inserts entries or raises versions, save rewrites the whole file, and getResData looks up
 * an entry. ResManager.Exists uses the stored version to query Unity's cache.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.IO;

/// <summary>
/// One entry: its URL key, name and version number.
/// </summary>
public class vResData
{
    public string m_url;
    public string m_name;
    public int m_version;
}

public class vResource
{
	private static vResource sInstance = null;
	public static string RES_FILE = "ResFileList.xml";

    private Dictionary<string, vResData> m_resDic = new Dictionary<string, vResData>();

	private vResource() 
    {
        loadAll();
    }

	static public vResource getInstance()
	{
		if( sInstance == null )
			sInstance = new vResource();
		return sInstance;
	}

    public void addRes(string url, string name, int version)
    {
        // Keys are normalized to start with '/', matching the root-relative paths that
        // ResManager.Exists looks up.
        if (!url.StartsWith("/"))
        {
            url = "/" + url;
        }
        if (m_resDic.ContainsKey(url))
        {
            vResData tmpData = m_resDic[url];
            // An existing entry only moves to a higher version and keeps its name, e.g. stored 3:
            // adding 2 keeps 3, adding 5 stores 5.
            if (version > tmpData.m_version)
            {
                tmpData.m_version = version;
            }
        }
        else
        {
            vResData tmpData = new vResData();
            tmpData.m_url = url;
            tmpData.m_name = name;
            tmpData.m_version = version;
            m_resDic.Add(url, tmpData);
        }
    }

    /// <summary>
    /// A missing file leaves the list empty. Read and parse errors are logged, not thrown.
    /// </summary>
    public void loadAll()
    {
        m_resDic.Clear();
        string path = Application.persistentDataPath + "/" + RES_FILE;
        if (!File.Exists(path))
        {
            return;
        }

        XmlDocument rDoc = new XmlDocument();
        // With no resolver, external entities and DTDs are not fetched while loading.
        rDoc.XmlResolver = null;
        try
        {
            rDoc.Load(path);
            XmlNodeList items = rDoc.DocumentElement.ChildNodes;
            // Keys come straight from the Url attribute, without the '/' prefix that addRes adds.
            // A duplicate Url or a missing attribute throws, and the catch keeps the entries read
            // so far.
            foreach (XmlNode item in items)
            {
                vResData tmpData = new vResData();
                tmpData.m_url = item.Attributes["Url"].Value;
                tmpData.m_name = item.Attributes["Name"].Value;
                tmpData.m_version = int.Parse(item.Attributes["Ver"].Value);
                m_resDic.Add(tmpData.m_url, tmpData);
            }
        }
        catch (System.Exception ex)
        {
            Debug.Log(ex.ToString());
        }
    }

    public void save()
    {
        string path = Application.persistentDataPath + "/" + RES_FILE;
        XmlDocument xmlDoc = new XmlDocument();
        // Builds a fresh document, so the file holds exactly the current entries, one Asset
        // element each with Url, Name and Ver attributes.
        xmlDoc.LoadXml("<AssetBundle></AssetBundle>");

        foreach (vResData itor in m_resDic.Values)
        {
            XmlElement assetNode = xmlDoc.CreateElement("Asset");
            assetNode.SetAttribute("Url", itor.m_url);
            assetNode.SetAttribute("Name", itor.m_name);
            assetNode.SetAttribute("Ver", itor.m_version.ToString());
            xmlDoc.DocumentElement.AppendChild(assetNode);
        }
        xmlDoc.Save(path);
    }

    public vResData getResData(string path)
    {
        // Exact, case-sensitive key match; an unknown path returns null.
        if (m_resDic.ContainsKey(path))
        {
            return m_resDic[path];
        }
        return null;
    }
}
