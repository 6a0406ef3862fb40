/*
 * Loads the stage table from the Configs/Stage text asset, then builds one progress record per
 * stage and applies saved progress and friend scores from two files in the account's save folder.
 * One lazily built instance holds all three dictionaries. getInstance runs reload on its first
 * call, and ClearData drops the instance so the next call loads everything again. reload must load
 * stages before records, because records are created only for ids in the stage table. saveRecord
 * and saveFriendRank write the same line formats the loaders read, so progress carries over
 * between sessions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public class mpDataLib
{
	public Dictionary<uint, Stage> m_stageDic = new Dictionary<uint, Stage>();
	public Dictionary<uint, Record> m_recordDic = new Dictionary<uint, Record>();
	public Dictionary<uint, List<FriendRank>> m_friendRankDic = new Dictionary<uint, List<FriendRank>>();
	
	/// <summary>
	/// Column 7 of the stage table is cast straight to this enum, so member order fixes the
	/// numbers: kNone is 0, on through kLife at 8.
	/// </summary>
	public enum PassCondition
	{
		kNone,
		kCombo,
		kScore,
		kAccuracy,
		kMissMore,
		kMissLess,
		kCritical,
		kPerfect,
		kLife,
	};
	
	public class Stage
	{
		public uint m_id;
		public Vector2 m_position;
		public string m_name;
		public int m_sceneId;
		public int m_musicId;
		public int m_physicalPowerCost;
		public PassCondition m_passCondition;
		/// <summary>
		/// Always three entries, taken from columns 8 to 10; an empty column is read as 0.
		/// </summary>
		public int[] m_passValues;
		public int m_originLife;
		public float m_lifeIncreaseRate;
		public float m_lifeDecreaseRate;
		public int m_dropPackage;
		/// <summary>
		/// Ids of the stages this one opens; prevStage searches these lists to find which stage
		/// leads into a given one.
		/// </summary>
		public uint[] m_unlockStage;
		public int m_npcId;
		public float m_weakenPerSecond;
		public float m_moveRate;
		public string m_unlockMusics;
	};
	
	public class Record
	{
		public Record(uint id)	{ m_id = id; }
		public uint m_id;
		public bool m_locked = true;
		public bool m_passed;
		public int m_star;
		public bool m_allCombo;
		public bool m_allMaster;
		public int m_hiScore;
		public int m_hiCombo;
		public int m_hiAccuracy;
		public bool m_isUpdate;
	};
	
	public class FriendRank
	{
		public FriendRank() {}
		public FriendRank(uint guid, string nickname, byte gender, uint portraitId, uint hiScore)
		{
			m_charguid = guid;
			m_nickname = nickname;
			m_gender = gender;
			m_portraitId = portraitId;
			m_hiScore = hiScore;
		}
		
		public uint m_charguid;
		public string m_nickname = string.Empty;
		public byte m_gender;
		public uint m_portraitId = 1;
		public uint m_hiScore;
	}
	
	/// <summary>
	/// loadRecord unlocks this stage by default, before it applies saved progress.
	/// </summary>
	public static int FIRST_STAGE_ID = 1001;
	private static char SPLIT_CHARACTER;
	
	private static string LOCAL_DATA_LIST_FILE = "StageRecord.db";
	private static string LOCAL_FRIEND_RANK_LIST_FILE = "FriendRank.db";
	
	private static mpDataLib sInstance;
	
	private mpDataLib() { }
	
	/// <summary>
	/// Builds and loads the instance only on the first call; later calls return the same data until
	/// ClearData or reload is called.
	/// </summary>
	public static mpDataLib getInstance()
	{
		if (sInstance == null)
		{
			sInstance = new mpDataLib();
			sInstance.reload();
		}
		return sInstance;
	}
	
	/// <summary>
	/// Returns the name of the unlocked stage with the largest id, e.g. with 1001 and 1003 unlocked
	/// and 1002 locked it names stage 1003.
	/// </summary>
	public string pushmapStageName()
	{
		Record record = null;
		foreach (var i in m_recordDic.Values)
		{
			if (i.m_locked == false)
			{
				if ((record == null) || ( record.m_id < i.m_id))
				{
					record = i;
				}
			}
		}
		
		return m_stageDic[record.m_id].m_name;
	}
	
	/// <summary>
	/// Returns the first stage, in dictionary order, whose unlock list contains id, or null when no
	/// stage unlocks it, as for a starting stage.
	/// </summary>
	public Stage prevStage(uint id)
	{
		foreach (var j in m_stageDic.Values)
		{
			foreach (var i in j.m_unlockStage)
			{
				if (i == id)
				{
					return j;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Empties the dictionaries as well as dropping the instance, so a caller still holding the old
	/// reference sees no data.
	/// </summary>
	public static void ClearData()
	{
		if (sInstance != null)
		{
			sInstance.m_stageDic.Clear();
			sInstance.m_recordDic.Clear();
			sInstance.m_friendRankDic.Clear();
			sInstance = null;
		}
	}
	
	public void reload()
	{
		loadStage();
		loadRecord();
		loadFriendRank();
	}
	
	private void loadStage()
	{
		try
		{
			m_stageDic.Clear();
			
			TextAsset asset = ResManager.Load("Configs/Stage") as TextAsset;
			// Splitting on both CR and LF with empty entries removed handles either line ending
			// and skips blank lines.
			string[] txts = asset.text.Split( new char[]{'\n', '\r'}, StringSplitOptions.RemoveEmptyEntries );
			
			// Starts at 1 to skip the header row.
			for (int k=1; k<txts.Length; ++k)
			{
				// Each row needs at least 20 comma-separated columns; a short row or a bad number
				// throws, which ends the loop but keeps the rows already added.
				string[] words = txts[k].Split(new char[]{','});
				Stage stage = new Stage();
				stage.m_id = uint.Parse(words[0]);
				stage.m_position = new Vector2(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
				stage.m_name = words[3];
				stage.m_sceneId = int.Parse(words[4]);
				stage.m_musicId = int.Parse(words[5]);
				stage.m_physicalPowerCost = int.Parse(words[6]);
				stage.m_passCondition = (PassCondition)(int.Parse(words[7]));
				stage.m_passValues = new int[]{string.IsNullOrEmpty(words[8]) ? 0 : int.Parse(words[8]),
									string.IsNullOrEmpty(words[9]) ? 0 : int.Parse(words[9]),
									string.IsNullOrEmpty(words[10]) ? 0 : int.Parse(words[10])};
				stage.m_originLife = int.Parse(words[11]);
				stage.m_lifeIncreaseRate = float.Parse(words[12], CultureInfo.InvariantCulture);
				stage.m_lifeDecreaseRate = float.Parse(words[13], CultureInfo.InvariantCulture);
				stage.m_dropPackage = int.Parse(words[14]);
				// Unlock ids are separated by pipes, e.g. "1002|1003" gives {1002, 1003}; an empty
				// column gives an empty array.
				string[] unlockStageString = words[15].Split(new char[]{'|'}, StringSplitOptions.RemoveEmptyEntries);
				stage.m_unlockStage = new uint[unlockStageString.Length];
				for (int j=0; j<stage.m_unlockStage.Length; ++j)
				{
					stage.m_unlockStage[j] = uint.Parse(unlockStageString[j]);
				}
				stage.m_npcId = int.Parse(words[16]);
				stage.m_weakenPerSecond = float.Parse(words[17], CultureInfo.InvariantCulture);
				stage.m_moveRate = float.Parse(words[18], CultureInfo.InvariantCulture);
				stage.m_unlockMusics = words[19];
				
				// Add throws on a repeated id, which stops loading at that row.
				m_stageDic.Add( stage.m_id, stage );
			}
		}
		catch(Exception ex)
		{
			Debug.LogError(ex.ToString());
		}
	}
	
	private bool loadRecord()
	{
		try
		{
			// set default
			m_recordDic.Clear();
			// Every stage starts with a locked default record, so stages absent from the save file
			// stay locked.
			foreach (uint id in m_stageDic.Keys)
			{
				m_recordDic.Add(id, new Record(id));
			}
			// first level always free
			m_recordDic[(uint)FIRST_STAGE_ID].m_locked = false;
			
			string fileName = dLocalAccountList.getInstance().getSaveFolder()+"/"+LOCAL_DATA_LIST_FILE;
			// With no save file the defaults stay and false is returned; reload ignores the
			// result.
			if (File.Exists(fileName) == false)
			{
				return false;
			}
			StreamReader sr = File.OpenText(fileName);
			string input = string.Empty;
			while ((input = sr.ReadLine()) != null)
			{
				// Fields follow saveRecord's order: id, locked, passed, star, all-combo,
				// all-master, high score, high combo, high accuracy, update flag; a flag is true
				// only for "1".
				string[] words = input.Split(new char[]{SPLIT_CHARACTER});
				// A saved id that is not in the stage config is skipped and the rest of the
				// file is still read.
				Record data;
				if (!m_recordDic.TryGetValue(uint.Parse(words[0]), out data)) continue;
				// A saved lock value replaces the default, including the one set for
				// FIRST_STAGE_ID.
				data.m_locked =  int.Parse(words[1]) == 1 ? true : false;
				data.m_passed =  int.Parse(words[2]) == 1 ? true : false;
				data.m_star =  int.Parse(words[3]);
				data.m_allCombo =  int.Parse(words[4]) == 1 ? true : false;
				data.m_allMaster =  int.Parse(words[5]) == 1 ? true : false;
				data.m_hiScore = int.Parse(words[6]);
				data.m_hiCombo = int.Parse(words[7]);
				data.m_hiAccuracy = int.Parse(words[8]);
				data.m_isUpdate =  int.Parse(words[9]) == 1 ? true : false;
			}
			sr.Close();
		}
		catch(Exception ex)
		{
			Debug.LogError(ex.ToString());
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Rebuilds the per-stage friend lists; with no file they stay empty and false is returned.
	/// </summary>
	private bool loadFriendRank()
	{
		try
		{
			m_friendRankDic.Clear();
			
			string fileName = dLocalAccountList.getInstance().getSaveFolder()+"/"+LOCAL_FRIEND_RANK_LIST_FILE;
			if (File.Exists(fileName) == false)
			{
				return false;
			}
			StreamReader sr = File.OpenText(fileName);
			string input = string.Empty;
			while ((input = sr.ReadLine()) != null)
			{
				// Fields follow saveFriendRank's order: stage id, guid, nickname, gender, portrait
				// id, high score.
				string[] words = input.Split(new char[]{SPLIT_CHARACTER});
				FriendRank rank = new FriendRank();
				uint stageId = uint.Parse(words[0]);
				rank.m_charguid = uint.Parse(words[1]);
				rank.m_nickname = words[2];
				rank.m_gender = byte.Parse(words[3]);
				rank.m_portraitId = uint.Parse(words[4]);
				rank.m_hiScore = uint.Parse(words[5]);
				
				// The list is created at a stage's first line, so entries keep their file order.
				if (m_friendRankDic.ContainsKey(stageId) == false)
				{
					m_friendRankDic.Add(stageId, new List<FriendRank>());
				}
				m_friendRankDic[stageId].Add(rank);
			}
			sr.Close();
		}
		catch(Exception ex)
		{
			Debug.LogError(ex.ToString());
			return false;
		}
		return true;
	}

	/// <summary>
	/// Rewrites the whole file, one line per record in dictionary order. Unlike the loaders it has
	/// no try/catch, so IO errors reach the caller.
	/// </summary>
	public void saveRecord()
	{
		string fileName = dLocalAccountList.getInstance().getSaveFolder()+"/"+LOCAL_DATA_LIST_FILE;
		if (File.Exists(fileName))
		{
			File.Delete(fileName);
		}
		StreamWriter sw = File.CreateText(fileName);
		foreach (var data in m_recordDic.Values)
		{
			sw.WriteLine(data.m_id.ToString() + SPLIT_CHARACTER
				+ (data.m_locked == true ? "1":"0") + SPLIT_CHARACTER
				+ (data.m_passed == true ? "1":"0") + SPLIT_CHARACTER
				+ data.m_star.ToString() + SPLIT_CHARACTER
				+ (data.m_allCombo == true ? "1":"0") + SPLIT_CHARACTER
				+ (data.m_allMaster == true ? "1":"0") + SPLIT_CHARACTER
				+ data.m_hiScore.ToString() + SPLIT_CHARACTER
				+ data.m_hiCombo.ToString() + SPLIT_CHARACTER
				+ data.m_hiAccuracy.ToString() + SPLIT_CHARACTER
				+ (data.m_isUpdate == true ? "1":"0"));
		}
		sw.Flush();
		sw.Close();
	}
	
	/// <summary>
	/// Writes one line per friend and repeats the stage id on each, so loadFriendRank can group
	/// them again.
	/// </summary>
	public void saveFriendRank()
	{
		string fileName = dLocalAccountList.getInstance().getSaveFolder()+"/"+LOCAL_FRIEND_RANK_LIST_FILE;
		if (File.Exists(fileName))
		{
			File.Delete(fileName);
		}
		StreamWriter sw = File.CreateText(fileName);
		foreach (var stageId in m_friendRankDic.Keys)
		{
			List<FriendRank> list = m_friendRankDic[stageId];
			foreach (var data in list)
			{
				sw.WriteLine(stageId.ToString() + SPLIT_CHARACTER
					+ data.m_charguid.ToString() + SPLIT_CHARACTER
					+ data.m_nickname + SPLIT_CHARACTER
					+ data.m_gender.ToString() + SPLIT_CHARACTER
					+ data.m_portraitId.ToString() + SPLIT_CHARACTER
					+ data.m_hiScore.ToString());
			}

		}
		sw.Flush();
		sw.Close();
	}

	/// <summary>
	/// Counts records whose star value equals starNumber exactly, e.g. 0 counts every stage without
	/// stars, locked ones included.
	/// </summary>
	public int getCountOfStage(int starNumber)
	{
		int count = 0;
		foreach (var i in m_recordDic.Values)
		{
			if (i.m_star == starNumber)
			{
				count++;
			}
		}
		return count;
	}
}
