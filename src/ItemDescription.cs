/*
 * Loads item description text from an XML asset into a static table keyed by the id attribute as
 * text, and returns the text for a numeric item ID.
 */
using System.Collections;
using System.Xml;
using UnityEngine;

public class ItemDescription : MonoBehaviour
{
	private static Hashtable txtData = new Hashtable();

	public static void LoadConfig(string configFile)
	{
		TextAsset textAsset = ResManager.Load(configFile) as TextAsset;
		string strXMLData = textAsset.text;

        XmlDocument xDoc = new XmlDocument();
        xDoc.LoadXml(strXMLData);

        XmlNode xRoot = xDoc.SelectSingleNode("ItemDes");

        // 如果xRoot是一个注释节点就结束操作
        if (xRoot.NodeType == XmlNodeType.Comment)
            return;

        XmlElement xEl = (XmlElement)xRoot;
        XmlNodeList xNl = xEl.ChildNodes;

        for (int i = 0; i < xNl.Count; i++) {
            if (xNl[i].NodeType == XmlNodeType.Comment)
                continue; // 如果是注释节点就跳过

            XmlElement xmlBg = (XmlElement)xNl[i];

            string key = xmlBg.GetAttribute("id");
            string value = xmlBg.GetAttribute("txt");

            // Indexer assignment lets a later element with the same id replace an earlier one.
            txtData[key] = value;
        }
	}

    public static string GetItemDescription(uint id)
    {
        string des = string.Empty;

        // The uint is turned back into decimal text, so an id written with leading zeros such as
        // "007" never matches 7; a missing entry gives an empty string.
        if (txtData.ContainsKey(id.ToString()))
        {
            des = txtData[id.ToString()] as string;
        }

        return des;
    }
}
