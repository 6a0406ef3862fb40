using System;
using System.IO;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 存储成绩
/// </summary>
public class LocalMusicResult
{
	/// <summary>
	/// A new instance starts locked; UnLockMusic and both loaders set mIsLocked explicitly.
	/// </summary>
	public uint mMusicID;
	public uint mScore;
	public uint mPlayTimes;
	public ushort mStarNum;
	public uint mMaxCombo;
	public uint mAccuracy;
	public bool mAllCombo;
	public bool mAllMaster;
	public uint mCritical;
	public uint mPerfect;
	public uint mGreate;
	public uint mGood;
	public uint mMiss;
	public int mSaveTime;
	public bool mIsLocked = true;
}

/// <summary>
/// 保存本地的结果
/// </summary>
public class SaveLocalMusicResult
{
	private static SaveLocalMusicResult sInstance = null;
	
	/// <summary>
	/// Keyed by song id; GetMusicResult returns null for an id not in it.
	/// </summary>
	public Dictionary<uint ,LocalMusicResult> mLocalMusicDataList = new Dictionary<uint, LocalMusicResult>();
	
	/// <summary>
	/// Ids read from the latest server message, checked by CheckSendID.
	/// </summary>
	private ArrayList sendList = new ArrayList();
	
	private SaveLocalMusicResult ()
	{
		if (mLocalMusicDataList.Count == 0) {
			Load ();
		}
	}
	
	private static string LOCAL_DATA_LIST_FILE = "LocalMusicResult.xml";

	public static SaveLocalMusicResult getInstance {
		get {
			if (sInstance == null) {
				sInstance = new SaveLocalMusicResult ();
			}
			return sInstance;
		}
		
		// Assigning any value drops the instance, so the next access reloads the file.
		set {
			sInstance = null;
		}
	}
	
	public void ClearData()
	{
		// Clears memory only; the file stays as it is until the next Save.
		mLocalMusicDataList.Clear();	
	}
	
	private void Load ()
	{		
		mLocalMusicDataList.Clear ();
		string path = dLocalAccountList.getInstance().getSaveFolder() + "/" + LOCAL_DATA_LIST_FILE;
		if (!File.Exists (path)) {
			return;
		}
		try
		{
			XmlDocument xmlDoc = new XmlDocument();
			// With no resolver, external resources named in the document are not fetched while it
			// loads.
			xmlDoc.XmlResolver = null;
			xmlDoc.Load(path);
			foreach (XmlNode node0 in xmlDoc.DocumentElement.ChildNodes)
			{
				if(node0.Name.Equals("Result"))
				{
					try
					{
					LocalMusicResult result = new LocalMusicResult();
					
					// Every attribute is required; a record with a missing or bad one is skipped,
					// and the other records are kept.
					result.mMusicID = uint.Parse(node0.Attributes["ID"].Value);
					result.mScore = uint.Parse(node0.Attributes["Score"].Value);
					result.mPlayTimes = uint.Parse(node0.Attributes["PlayTimes"].Value);
					result.mStarNum = ushort.Parse(node0.Attributes["Star"].Value);
					result.mMaxCombo = uint.Parse(node0.Attributes["MaxCombo"].Value);
					result.mAccuracy = uint.Parse(node0.Attributes["Accuracy"].Value);
					result.mAllCombo = bool.Parse(node0.Attributes["AllCombo"].Value);
					result.mAllMaster = bool.Parse(node0.Attributes["AllMaster"].Value);
					result.mCritical = uint.Parse(node0.Attributes["Critical"].Value);
					result.mPerfect = uint.Parse(node0.Attributes["Perfect"].Value);
					result.mGreate = uint.Parse(node0.Attributes["Great"].Value);
					result.mGood = uint.Parse(node0.Attributes["Good"].Value);
					result.mMiss = uint.Parse(node0.Attributes["Miss"].Value);
					result.mSaveTime = int.Parse(node0.Attributes["SaveTime"].Value);
					result.mIsLocked = bool.Parse(node0.Attributes["IsLocked"].Value);
					
					// Dictionary.Add throws on a duplicate ID, which the inner catch turns into a
					// skipped record, so the first record for an id wins.
					mLocalMusicDataList.Add(result.mMusicID,result);
					}catch(Exception ex)
					{
						Debug.LogError(ex.ToString());
					}
				}	
			}
		}catch(Exception e)
		{
			// A file that cannot be loaded leaves the dictionary empty, and the unlock pass below
			// still runs.
			Debug.LogError(e.ToString());
		}
		
		// Every known song without a record gets one here. Each added record triggers a full Save
		// and, when logged in, a server send.
		foreach(Music musicData in GameData.instance.sMusicList)
		{
			UnLockMusic((uint)musicData.Id);
		}
	}
	
	public void AddServerResultData(ref LorbeVioBuffer msg)
	{
		sendList.Clear();
		
		ushort count = 0;
		// Wire order per record is id, score, star (16-bit), play count, max combo, accuracy, then
		// critical, perfect, great, good and miss. These are followed by the all-combo and
		// all-master bytes, the save time and the lock byte; a byte equal to 1 means true. This
		// order differs from the XML attribute order.
		msg.getUInt16(ref count);
		for(int i = 0; i < count; i++)
		{
			LocalMusicResult result = new LocalMusicResult();
			msg.getUInt32(ref result.mMusicID);
			msg.getUInt32(ref result.mScore);
			msg.getUInt16(ref result.mStarNum);
			msg.getUInt32(ref result.mPlayTimes);
			msg.getUInt32(ref result.mMaxCombo);
			msg.getUInt32(ref result.mAccuracy);
			msg.getUInt32(ref result.mCritical);
			msg.getUInt32(ref result.mPerfect);
			msg.getUInt32(ref result.mGreate);
			msg.getUInt32(ref result.mGood);
			msg.getUInt32(ref result.mMiss);
			
			byte isAllCombo = 0;	
			msg.getInt8(ref isAllCombo);
			result.mAllCombo = (isAllCombo == 1);
					
			msg.getInt8(ref isAllCombo);
			result.mAllMaster = (isAllCombo == 1);
			
			msg.getInt32(ref result.mSaveTime);
			
			msg.getInt8(ref isAllCombo);
			result.mIsLocked = (isAllCombo == 1);
			
			if(mLocalMusicDataList.ContainsKey(result.mMusicID))
			{
				// For an id known locally, equal save times take the server record. Only a
				// strictly newer local record is kept, and it is sent back to the server.
				LocalMusicResult localResult = mLocalMusicDataList[result.mMusicID];
				//time local time > server time
				if(localResult.mSaveTime > result.mSaveTime)
				{
					//need save to GS
					ProNetWorkMsg.ReqMusicResultList(localResult);
				}
				else
				{
					//server data
					mLocalMusicDataList[result.mMusicID] = result;
				}
			}
			else
			{
				mLocalMusicDataList.Add(result.mMusicID,result);
			}
			
			// Every received id is recorded here, whichever side won the merge.
			sendList.Add(result.mMusicID);
		}

		// The push only runs when local holds more records than the server sent; it sends the
		// records the server did not send and any song that is not bought or free.
		if(mLocalMusicDataList.Count > count)
		{
			foreach(uint musicID in mLocalMusicDataList.Keys)
			{
				if(!CheckSendID(musicID) || !IsMusicBought(musicID))
				{
					LocalMusicResult result = mLocalMusicDataList[musicID];	
					ProNetWorkMsg.ReqMusicResultList(result);
				}
			}
		}
		
		// The merged dictionary is written whether or not anything changed.
		this.Save ();
	}
	
	private bool CheckSendID(uint id)
	{
		for(int i = 0; i < sendList.Count; i++)
		{
			uint nextID = (uint)sendList[i];
			if(nextID == id)
			{
				return true;	
			}
		}	
		return false;
	}
	
	
	private bool IsMusicBought(uint musicID)
	{
		return PurchaseMusicLib.getInstance.IsPurchasedMuisc(musicID);
	}
	
	public void Save()
	{			
		string path = dLocalAccountList.getInstance().getSaveFolder() + "/" + LOCAL_DATA_LIST_FILE;
		// The file is rebuilt from scratch, with root MusicResult and one Result element per
		// record. Bools are written as True or False, which bool.Parse reads back.
		XmlDocument m_Doc = new XmlDocument();
		m_Doc.LoadXml("<MusicResult></MusicResult>");
		foreach(LocalMusicResult result in mLocalMusicDataList.Values)
		{
			XmlElement element = m_Doc.CreateElement("Result");
			element.SetAttribute("ID",result.mMusicID.ToString());
			element.SetAttribute("Score",result.mScore.ToString());
			element.SetAttribute("PlayTimes",result.mPlayTimes.ToString());
			element.SetAttribute("Star",result.mStarNum.ToString());
			element.SetAttribute("MaxCombo",result.mMaxCombo.ToString());
			element.SetAttribute("Accuracy",result.mAccuracy.ToString());
			element.SetAttribute("AllCombo",result.mAllCombo.ToString());
			element.SetAttribute("AllMaster",result.mAllMaster.ToString());
			element.SetAttribute("Critical",result.mCritical.ToString());
			element.SetAttribute("Perfect",result.mPerfect.ToString());
			element.SetAttribute("Great",result.mGreate.ToString());
			element.SetAttribute("Good",result.mGood.ToString());
			element.SetAttribute("Miss",result.mMiss.ToString());
			element.SetAttribute("SaveTime",result.mSaveTime.ToString());
			element.SetAttribute("IsLocked",result.mIsLocked.ToString());
			element.SetAttribute("GUID",GameMain.instance.m_localCharGUID.ToString());
			
			m_Doc.DocumentElement.AppendChild(element);
		}

		m_Doc.Save(path);
	}
	
	//获取指定歌曲的数据
	public LocalMusicResult GetMusicResult(uint musicID)
	{
		if(mLocalMusicDataList.ContainsKey(musicID))
		{
			return mLocalMusicDataList[musicID];	
		}
		return null;
	}
	
	/// <summary>
	/// 计算跳舞技巧数
	/// </summary>
	/// <returns>
	/// The dancing skill num.
	/// </returns>
	public uint GetDancingSkillNum()
	{
		// Each record adds 20, each all-combo 50 more, each all-master 100 more, plus the record's
		// score. For example, two records scoring 1000 and 0, one of them all-combo, give 2*20 +
		// 50 + 1000 = 1090. Records made by UnLockMusic add 20 each.
		uint totalScoreCount = 0;
		uint totalAllComboCount = 0;
		uint totalMASTERCount = 0;
		uint totalScoreSkillPoint = 0;
		
		foreach(KeyValuePair<uint,LocalMusicResult> keyValue in mLocalMusicDataList)
		{
			totalScoreCount++;
			if(keyValue.Value.mAllCombo)
			{
				totalAllComboCount++;
			}
			if(keyValue.Value.mAllMaster)
			{
				totalMASTERCount++; 
			}
			totalScoreSkillPoint += keyValue.Value.mScore;
		}
		return totalScoreCount*20 + totalAllComboCount*50 + totalMASTERCount*100 + totalScoreSkillPoint;
	}
	
	public void UnLockMusic(uint musicID)
	{
		// An existing record is left untouched, so a second call has no effect.
		if(mLocalMusicDataList.ContainsKey(musicID))
		{
			return;
		}
		//增加一条指定时间、分数为0 的数据
		LocalMusicResult defaultData = new LocalMusicResult();
		defaultData.mMusicID = musicID;
		defaultData.mIsLocked = false;
		defaultData.mSaveTime = 0;
		defaultData.mScore = 0;
		
		mLocalMusicDataList.Add(musicID,defaultData);
		// The record goes to the server only when logged in, but it is saved locally either way.
		if(GameMain.sIsLogin == true)
		{
			ProNetWorkMsg.ReqMusicResultList(defaultData);
		}
		Save();
	}
	
	public bool CheckNewRecord(uint musicID,int score)
	{
		if(mLocalMusicDataList.ContainsKey(musicID))
		{
			// uint and int are compared as long. With a stored 500, a score of 501 is a new record
			// and 500 is not; an unknown song always counts as new.
			return mLocalMusicDataList[musicID].mScore < score;	
		}
		return true;
	}
	
	public void AddMusicResult(LocalMusicResult result,uint musicID)
	{
		if(mLocalMusicDataList.ContainsKey(musicID))
		{
			LocalMusicResult localData = mLocalMusicDataList[musicID];
			
			// Score and the five judgement counts change together, and only when the new score is
			// higher, so the counts stay those of the highest-scoring play.
			if(localData.mScore < result.mScore)
			{
				localData.mScore = result.mScore;
				localData.mCritical = result.mCritical;
				localData.mPerfect = result.mPerfect;
				localData.mGreate = result.mGreate;
				localData.mGood = result.mGood;
				localData.mMiss = result.mMiss;
			}
			if(localData.mStarNum < result.mStarNum)
			{
				localData.mStarNum = result.mStarNum;
			}
			if(localData.mMaxCombo < result.mMaxCombo)
			{
				localData.mMaxCombo = result.mMaxCombo;
			}
			if(localData.mAccuracy < result.mAccuracy)
			{
				localData.mAccuracy = result.mAccuracy;
			}
			
			
			// The badges are kept once earned, so a worse replay cannot clear them.
			localData.mAllCombo = localData.mAllCombo || result.mAllCombo;
			localData.mAllMaster = localData.mAllMaster || result.mAllMaster;
			
			localData.mPlayTimes++;
			// Ticks are 100-nanosecond units, so dividing by 10^9 gives a count of 100-second
			// steps. AddServerResultData compares this value with the server's save time.
			localData.mSaveTime = int.Parse((System.DateTime.Now.Ticks / 1000000000).ToString("0"));
			localData.mIsLocked = false;
			
			mLocalMusicDataList[musicID] = localData;
			
			ProNetWorkMsg.ReqMusicResultList(localData);
			
		}else
		{			
			// A first result is stored as the caller's own object under the musicID argument, with
			// play count 1 and whatever save time it already carries.
			result.mPlayTimes = 1;
			mLocalMusicDataList.Add(musicID,result);
			ProNetWorkMsg.ReqMusicResultList(result);
		}
		this.Save ();
	}
}
