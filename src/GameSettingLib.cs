/*
 * Keeps one setting, whether the lite scene is used, in an XML file in the account save folder.
 * getInstance lazily builds a single shared GameSettingLib, whose constructor loads the file into
 * m_settingData. SaveSetting rewrites the whole file from m_settingData.
 */
using UnityEngine;
using System.Xml;
using System;
using System.IO;

public class GameSettingData
{
	public bool	m_IsUsedLiteScene;

	public GameSettingData()
	{
		Clear();
	}

	public void Clear()
	{
		m_IsUsedLiteScene = false;
	}
}

/************************************************************************/
/* 本地设置项(GameSetting.xml)                                          */
/************************************************************************/
public class GameSettingLib
{
	private string LOCAL_DATA_LIST_FILE = "GameSetting.xml";
	
	private GameSettingLib()
	{
		// On a new instance m_settingData is still null, so the file is always read at
		// construction.
		if (m_settingData == null)
		{
			LoadSetting();
		}
	}
	
	
	private static GameSettingLib sInstance = null;
	/// <summary>
	/// Creates the instance on the first call; later calls return the same object.
	/// </summary>
	public static GameSettingLib getInstance()
	{
		if (sInstance == null)
		{
			sInstance = new GameSettingLib();
		}
		
		return sInstance;
	}

	public GameSettingData	m_settingData;

	//读取游戏设置项
	public bool LoadSetting()
	{
		try
		{
			// The data is reset to defaults before the file check, so a missing or unreadable file
			// leaves the flag false rather than keeping an earlier value.
			m_settingData = new GameSettingData();

			string filename = GetClientConfgPath();

			if(!File.Exists(filename))
			{
				return false;
			}

			XmlDocument xmlFile = new XmlDocument();
			// With no resolver, loading does not fetch external DTDs or entities.
			xmlFile.XmlResolver = null;
			xmlFile.Load(filename);
			

			// Only direct children named GameSetting are read, and if there are several the last
			// one wins. A missing UsedLiteScene attribute or a value bool.Parse rejects throws,
			// which is caught below and makes the method return false.
			foreach( XmlNode node in xmlFile.DocumentElement.ChildNodes)
			{
				 if(node.Name.Equals("GameSetting"))
				 {
					 m_settingData.m_IsUsedLiteScene = bool.Parse(node.Attributes["UsedLiteScene"].Value);
				 }
			}
		}
		catch(Exception e)
		{
			Debug.LogError(e.ToString());
			return false;
		}

		return true;
	}

	//保存游戏设置项
	public void SaveSetting()
	{
		string filename = GetClientConfgPath();
	
		XmlDocument xmlFile = new XmlDocument();
		// Each save builds a new document, so any other content in the file is lost. bool.ToString
		// writes "True" or "False", which bool.Parse reads back.
		xmlFile.LoadXml("<GameSettings></GameSettings>");

		XmlElement node = xmlFile.CreateElement("GameSetting");
		node.SetAttribute("UsedLiteScene", m_settingData.m_IsUsedLiteScene.ToString());

		xmlFile.DocumentElement.AppendChild(node);
		xmlFile.Save(filename);
	}

	//游戏设置项文件路径
	private string GetClientConfgPath()
	{
		string filename = string.Empty;

		// Every branch builds the same path: the save folder plus "/GameSetting.xml".
		if (Application.platform == RuntimePlatform.WindowsPlayer ||
		 	Application.platform == RuntimePlatform.OSXPlayer)
		{
			if (!Application.isEditor)
			{
				filename = dLocalAccountList.getInstance().getSaveFolder() + "/"+LOCAL_DATA_LIST_FILE; 
			}
			else
			{
				filename = dLocalAccountList.getInstance().getSaveFolder() + "/"+LOCAL_DATA_LIST_FILE;
			}
		}
		else
		{
			filename = dLocalAccountList.getInstance().getSaveFolder() + "/"+LOCAL_DATA_LIST_FILE;
		}

		return filename;
	}
}
