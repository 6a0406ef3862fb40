/*
 * Saves and restores the local player's experience, level and gift-card count as a small XML file
 * on disk, exposing the restored values through static fields. WriteNewXml builds a
 * Skin/ParameterSet document and picks a folder by platform. ReadXML parses that file back, fills
 * iExp, iLevel and gift_card, then derives iMaxExp. gift_card is written from the static field, so
 * it must hold the wanted value before WriteNewXml runs.
 */
using System;
using System.Xml;
using UnityEngine;

public class LevelUpExp : MonoBehaviour
{
	/// <summary>
	/// Relative path appended to either Application.dataPath or Application.persistentDataPath;
	/// both methods assign it before use.
	/// </summary>
	private static string xmlFilePath;

	public static byte iLevel;

	public static long gift_card;

	public static long iExp;

	public static long iMaxExp;

	public static void WriteNewXml(byte iLocallevel, long iLocalExp)
	{
		// The role data's level is updated here only when not logged in; the file is written in
		// both cases.
		if (!GameMain.sIsLogin)
		{
			GameMain.instance.GetLocalRoleData().level = iLocallevel;
		}

		xmlFilePath = "/Resources/Configs/LevelUp/config.xml";
		XmlDocument xMLDocument = new XmlDocument();
		XmlNode newChild = xMLDocument.CreateNode(XmlNodeType.Element, "Skin", string.Empty);
		xMLDocument.AppendChild(newChild);
		XmlNode xmlNode = xMLDocument.CreateNode(XmlNodeType.Element, "ParameterSet", string.Empty);
		newChild.AppendChild(xmlNode);
		XmlElement xmlElement = xMLDocument.CreateElement("Exp");
		xmlElement.InnerText = iLocalExp.ToString();
		xmlNode.AppendChild(xmlElement);
		XmlElement xmlElement2 = xMLDocument.CreateElement("Level");
		xmlElement2.InnerText = iLocallevel.ToString();
		xmlNode.AppendChild(xmlElement2);
		XmlElement xmlElement3 = xMLDocument.CreateElement("GiftCard");
		xmlElement3.InnerText = gift_card.ToString();
		xmlNode.AppendChild(xmlElement3);
		// Standalone Windows and macOS players outside the editor write next to the game data and
		// return early. The editor and every other platform fall through to persistentDataPath.
		if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer)
		{
			if (!Application.isEditor)
			{
				// XmlDocument.Save does not create missing folders, so the folder path is created
				// first.
				if (!System.IO.Directory.Exists(Application.dataPath + "/Resources/Configs/LevelUp/"))
				{
					System.IO.Directory.CreateDirectory(Application.dataPath + "/Resources/Configs/LevelUp/");
				}
				xMLDocument.Save(Application.dataPath + xmlFilePath);
				Debug.Log(Application.dataPath + xmlFilePath + ".exe");
				return;
			}
		}
		if (!System.IO.Directory.Exists(Application.persistentDataPath + "/Resources/Configs/LevelUp/"))
		{
			System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/Resources/Configs/LevelUp/");
		}
		xMLDocument.Save(Application.persistentDataPath + xmlFilePath);
	}

	public static bool ReadXML()
	{
            XmlDocument xmlDocument = new XmlDocument();
            xmlFilePath = "/Resources/Configs/LevelUp/config.xml";
            // ReadXML reads from the same location WriteNewXml saves to: dataPath on standalone
            // Windows and macOS builds, persistentDataPath elsewhere.
            string basePath = Application.persistentDataPath;
            if ((Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer) && !Application.isEditor)
            {
                basePath = Application.dataPath;
            }
            // A missing folder means nothing was saved on this platform, and the method returns
            // false.
            if (!System.IO.Directory.Exists(basePath + "/Resources/Configs/LevelUp/"))
            {
                return false;
            }
            xmlDocument.Load(basePath + xmlFilePath);
            XmlNode xmlNode = xmlDocument.SelectSingleNode("Skin").SelectSingleNode("ParameterSet");
            // Each missing element throws a localized "XML_error" exception rather than returning
            // false, so callers see false only for the absent folder.
            if (xmlNode == null)
            {
                throw new Exception(LanguageUtil.getText(new string[] { "XML_error" }));
            }
            XmlElement xmlElement = (XmlElement)xmlNode.SelectSingleNode("Exp");
            if (xmlElement == null)
            {
                throw new Exception(LanguageUtil.getText(new string[] { "XML_error" }));
            }
            LevelUpExp.iExp = long.Parse(xmlElement.InnerText);
            XmlElement xmlElement2 = (XmlElement)xmlNode.SelectSingleNode("Level");
            if (xmlElement2 == null)
            {
                throw new Exception(LanguageUtil.getText(new string[] { "XML_error" }));
            }
            LevelUpExp.iLevel = byte.Parse(xmlElement2.InnerText);
            XmlElement xmlElement3 = (XmlElement)xmlNode.SelectSingleNode("GiftCard");
            if (xmlElement3 == null)
            {
                throw new Exception(LanguageUtil.getText(new string[] { "XML_error" }));
            }
            LevelUpExp.gift_card = uint.Parse(xmlElement3.InnerText);
            // iMaxExp uses the level held in the local role data, not the iLevel just read from
            // the file.
            LevelUpExp.iMaxExp = ExpConfig.GetCurrentLevelMaxExp(GameMain.instance.GetLocalRoleData().level);
            return true;
    }
}
