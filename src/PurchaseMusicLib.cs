/*
 * Keeps the set of song ids the player may play. These are the bought ids, stored one per line in
 * a file in the account's save folder, plus free ids read from a game define. The lazy singleton's
 * first access loads the file and merges in the free ids, which also rewrites the file. Ownership
 * queries treat free songs as owned. Each save first re-adds any free id missing from the bought
 * list, so the file holds every free id.
 */
using System;
using System.Collections;
using System.IO;

using UnityEngine;

/// <summary>
/// 已经购买的歌曲
/// </summary>
public class PurchaseMusicLib 
{
	private static char SPLIT_CHARACTER;
	
	static PurchaseMusicLib sInstance = null;
	/// <summary>
	/// Holds boxed uint values; every reader casts entries back to uint.
	/// </summary>
	public ArrayList sPurchasedMusicList = new ArrayList();
	private ArrayList sFreeMusicList = new ArrayList();
	
	private PurchaseMusicLib ()
	{
		if (sPurchasedMusicList.Count == 0) {
			LoadLib ();
			AddFreeMusic ();
		}
	}
	
	private static string LOCAL_DATA_LIST_FILE = "PurchaseMusicLib.db";

	public static PurchaseMusicLib getInstance {
		get {
			if (sInstance == null) {
				sInstance = new PurchaseMusicLib ();
			}
			return sInstance;
		}
		
		// Assigning any value drops the instance, so the next read builds a new one and reloads
		// the file.
		set {
			sInstance = null;
		}
	}
		
	/// <summary>
	/// 载入本地存储的文件
	/// </summary>
	public void LoadLib ()
	{		
		// Without a default account, or with an empty account id, the method returns before
		// clearing, so the list keeps its current entries.
		dLocalAccountList.AccountInfo account = dLocalAccountList.getInstance().getDefaultAccount();
		if(account == null)
		{
			return;	
		}
		if(string.IsNullOrEmpty(account.m_id))
		{
			return;
		}
		
		sPurchasedMusicList.Clear ();
		string path = dLocalAccountList.getInstance().getSaveFolder() + "/" + LOCAL_DATA_LIST_FILE;
		if (!File.Exists (path)) {
			return;
		}
		try {
			StreamReader sr = File.OpenText (path);
			string line = string.Empty;
			while ((line = sr.ReadLine ()) != null) {
				// Only the first token of each line is read as the id. A line that fails to parse
				// stops the read, leaves the ids already added in the list and deletes the file.
				string []token = line.Split (SPLIT_CHARACTER);
				uint musicID = uint.Parse(token[0]);
				sPurchasedMusicList.Add(musicID);
			}
			sr.Close ();	
		}
		catch (Exception e) {
			Debug.LogError(e.ToString());
			//删除local的硬盘文件
			File.Delete (path);
		}
	}
	
	public void SavePurchaseLib()
	{
		string path = dLocalAccountList.getInstance().getSaveFolder() + "/" + LOCAL_DATA_LIST_FILE;
		//check the current file 
		if (File.Exists (path)) {
			// The file is rewritten in full from the list on every save.
			File.Delete (path);
		}
				
		checkFreeMusic();
		StreamWriter sw = File.CreateText (path);
		foreach(uint musicID in sPurchasedMusicList) 
		{
			// Each id is followed by SPLIT_CHARACTER, the separator LoadLib splits on.
			sw.WriteLine (musicID.ToString() + SPLIT_CHARACTER);
		}
		sw.Flush ();
		sw.Close ();
	}
	
	/// <summary>
	/// 是否已经购买该歌曲
	/// </summary>
	/// <param name='musicID'>
	/// Music I.
	/// </param>
	/// <returns></returns>
	public bool IsPurchasedMuisc(uint musicID)
	{
		return IsPurchasedOrFreeMusic(musicID);;
	}
	
	private bool IsPurchasedOrFreeMusic(uint musicID)
	{
		if(IsPurchased(musicID) || IsFreeMusic(musicID))
			return true;
		return false;
	}
	
	/// <summary>
	/// 成功购买了歌曲
	/// </summary>
	/// <param name='musicID'>
	/// Music I.
	/// </param>
	public void ShowBuyMusicResult(uint musicID)
	{
		// A song already owned, free ones included, returns without writing the file.
		if(IsPurchasedMuisc(musicID))
		{
			return;
		}
		//还没有购买,则添加		
		sPurchasedMusicList.Add(musicID);
		getInstance.SavePurchaseLib();
	}
	
	/// <summary>
	/// 解锁歌曲: the song counts as bought, kept in the list and written to the file at once.
	/// </summary>
	/// <param name='musicID'>
	/// Music I.
	/// </param>
	public void PurchaseMusic(uint musicID)
	{
		ShowBuyMusicResult(musicID);
	}
	
	
	/// <summary>
	/// 给个人添加已经购买的歌曲
	/// </summary>
	/// <param name='musicID'>
	/// Music I.
	/// </param>
	public void AddSelfPrchasedMusic(uint musicID)
	{
		// Unlike ShowBuyMusicResult, this only adds to memory; the id reaches the file at the next
		// SavePurchaseLib.
		if(IsPurchasedMuisc(musicID))
		{
			return;	
		}
		//还没有购买,则添加		
		sPurchasedMusicList.Add(musicID);
	}
	
	/// <summary>
	/// 添加免费的歌曲
	/// </summary>
	private void AddFreeMusic()
	{
		// The define is a ';'-separated id list in which every entry must parse as a uint. Free
		// ids are appended to the bought list, skipping ones already there, and the result is
		// saved.
		string  freeMusicList = GameDefine.GetGameDefine(59);
		string[] freeMusics = freeMusicList.Split(';');
		
		//only add once
		for(int i = 0; i < freeMusics.Length; i++)
		{			
			uint musicID = uint.Parse(freeMusics[i]);
			sFreeMusicList.Add(musicID);		
		}
		
		for(int i = 0; i < freeMusics.Length; i++)
		{
			uint musicID = uint.Parse(freeMusics[i]);
			if (IsPurchased(musicID)) 
			{
				continue;
			}
			sPurchasedMusicList.Add(musicID);
		}
		
		SavePurchaseLib();
	}
	
	public bool IsFreeMusic(uint id)
	{
		for(int i = 0; i < sFreeMusicList.Count; i++)
		{
			uint nextID = (uint)sFreeMusicList[i];
			if(nextID == id)
			{
				return true;	
			}	
		}
		return false;
	}
		
	private bool IsPurchased(uint musicID)
	{
		for (int i = 0; i < sPurchasedMusicList.Count; i++) {
			uint nextID = (uint)sPurchasedMusicList[i];
			if (musicID == nextID) {
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// 检查免费曲目的
	/// </summary>
	void checkFreeMusic()
	{
		//防止里列表里有删除的免费歌曲没有被删除
		for(int i = 0; i < sFreeMusicList.Count; i++)
		{
			// Runs before every save, so a free id that was removed from the bought list is
			// appended again.
			uint nextID = (uint)sFreeMusicList[i];
			if (IsPurchased(nextID)) 
			{
				continue;
			}
			sPurchasedMusicList.Add(nextID);
		}
	}
}
