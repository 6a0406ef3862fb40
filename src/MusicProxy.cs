/*
 * Holds the song catalogue by id as a singleton that persists across scenes, and downloads
 * whichever files of one song are missing locally. A download builds a list of missing files and
 * fetches them one at a time. Each HttpService completion saves the file and starts the next
 * request, and the last one fires the completion callback. The callbacks and the queue position
 * live in fields, so only one download is tracked at a time.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;
using System.Linq;


public class MusicProxy : MonoBehaviour
{
	public Dictionary<int, Music> MusicDict = new Dictionary<int, Music>();
	public static Music CurrentMusic;
	private static MusicProxy sInstance = null;
	public string Version;
   
	private List<Music> musicList;
	private List<MusicAsset> DownloadFileList = new List<MusicAsset>();

	private MusicProxy()
	{
	}

	private static GameObject obj = null;

	public static MusicProxy Instance
    {
		get 
		{
			// Falls back to searching the scene when Awake has not yet stored an instance.
			if (sInstance == null)
			{
				sInstance = UnityEngine.Object.FindObjectOfType(typeof(MusicProxy)) as MusicProxy;
			}
			
			return sInstance;
		}
		set 
		{
			sInstance = value;
		}
    }

	void Awake()
	{
		sInstance = this;
		// Keeps the catalogue alive across scene loads.
		DontDestroyOnLoad(this);
	}

	public Music GetMusicById(int id){
		// An unknown id logs a warning, after which the dictionary indexer throws
		// KeyNotFoundException.
		if(!MusicDict.ContainsKey(id)){
			Debug.LogWarning ("MusicProxy GetMusicById Error: "+ id );
		}
		return MusicDict[id];
	}
	
	public List<Music> GetMusicList(string arg = ""){
		Debug.LogWarning (">>>>>>>>GetMusicList:"+ arg.ToString() );
		// The list is built from MusicDict once and cached; songs added to the dictionary later do
		// not appear in it.
		if( musicList == null){

			musicList =  MusicDict.Values.ToList();
		}
		return musicList;
	}

	private Action<Music> onCompleteCallback;
	private Action<Music> onProgressCallback;
	public void StartDownloadMusicAsset(int musicID, Action<Music> onCompleteCallback = null, Action<Music> onProgressCallback = null)
	{
		// Null callbacks become empty delegates so the download chain can invoke them without
		// checks. A new call replaces the callbacks of any earlier download.
		this.onCompleteCallback = onCompleteCallback ?? delegate { };
		this.onProgressCallback =onProgressCallback ?? delegate { };
		
		Music music = GetMusicById(musicID);
	
		if (AppInfo.HasNetwork){

			StartDownloadOne( music);
		}else{
			Debug.LogWarning("Muisc Proxy : Network Down!");
			// Without a network the song is reported complete right away, with nothing fetched.
			this.onCompleteCallback(music); //任务已完成
		}
	}

	int DowloadCurrentIndex, DowloadCount;
	float AllProgress;
	MusicAsset  DowloadCurrentMusic;
	void StartDownloadOne(Music music){
		DownloadFileList.Clear();
		DowloadCurrentMusic = null;
		DowloadCount = 0;
		this.DowloadCurrentIndex = 0;

		music.Status.DownloadingPercent = 0;
		// Status must be set before this call.
		onProgressCallback(music);

		// Only files absent on disk are queued, in the order audio, cover, PU, MOD, BQ. The
		// numbers are MusicAsset type codes, and the weights sum to 1.0.
		if( !File.Exists( music.MP3FilePath)){
			DownloadFileList.Add( new MusicAsset(music, music.MP3FileExt, 1, music.MP3FileURL, music.MP3FilePath, 0.7f));
		}
		
		if( !File.Exists( music.CoverFilePath)){
			DownloadFileList.Add( new MusicAsset(music, music.CoverFileExt, 2, music.CoverFileURL, music.CoverFilePath, 0.15f));
		}
		
		if( !File.Exists( music.PUFilePath)){
			DownloadFileList.Add( new MusicAsset(music, music.PUFileExt, 0, music.PUFileURL, music.PUFilePath, 0.05f));
		}		
		
		if( !File.Exists( music.MODFilePath)){
			DownloadFileList.Add( new MusicAsset(music, music.MODFileExt, 0, music.MODFileURL, music.MODFilePath, 0.05f));
		}
		
		if( !File.Exists( music.BQFilePath)){
			DownloadFileList.Add( new MusicAsset(music, music.BQFileExt, 0, music.BQFileURL, music.BQFilePath, 0.05f));
		}

		DowloadCount = DownloadFileList.Count;
		music.Status.IsDownloading = true;

		StartOneTask( DownloadFileList[DowloadCurrentIndex]);
	}	


	void UpdateProgress(WWW wwwObject)
	{
		// Only the first queued file reports progress; a progress of 0.42, for example, becomes 42
		// percent.
		if (DowloadCurrentIndex == 0 && DowloadCurrentMusic != null) {

			DowloadCurrentMusic.music.Status.DownloadingPercent = (int)( wwwObject.progress * 100.0 );
			onProgressCallback( DowloadCurrentMusic.music);
		}
	}

	void ResetProgress( float userProgressValue = -1)
	{		
		// Sets the percent directly, under the same first-index guard as UpdateProgress.
		if (DowloadCurrentIndex == 0 && DowloadCurrentMusic != null) {			
			DowloadCurrentMusic.music.Status.DownloadingPercent = (int)( userProgressValue);
			onProgressCallback(DowloadCurrentMusic.music);
		}
	}

	void StartOneTask(MusicAsset musicAsset){
		DowloadCurrentMusic =  musicAsset;
		HttpService.Instance.Load(DowloadCurrentMusic.Url, OnOneTaskDone, UpdateProgress, null);
	}

	void OnOneTaskDone(WWW wwwObj, object param)
	{	
		// A failed request is logged and skipped, and the chain still moves on to the next file.
		if (wwwObj.error == null ) {
			SaveFile(wwwObj, DowloadCurrentMusic.Type);
		} else {
			Debug.LogWarning("HttpService:Skiped the not exist file: index"+ DowloadCurrentIndex +" url:" + DowloadCurrentMusic.Url );
		}
		
		this.DowloadCurrentIndex ++;		
		if( this.DowloadCurrentIndex < DowloadCount) {
			SaveFile(wwwObj, DowloadCurrentMusic.Type);

			StartOneTask( DownloadFileList[DowloadCurrentIndex]);	
				
		}else{
			ResetProgress( 100);
			onCompleteCallback(DowloadCurrentMusic.music); //任务已完成
		}
	}

	void SaveFile( WWW www, uint Type){
		if( www.progress == 1.0f ){
			//MP3格式保存
			if( Type == MusicAsset.AUDIO && www.bytes.Length > 0){
				FileUtil.SaveFileByteArray( DowloadCurrentMusic.LocalPath, www.bytes);
			}
			
			//用于封面图片保存
			if( Type == MusicAsset.IMAGE && www.bytes.Length > 0){
				FileUtil.SaveFileByteArray( DowloadCurrentMusic.LocalPath, www.bytes);
			}
			
			//用于编码保存
			if( Type == MusicAsset.TEXT && www.bytes.Length > 0){
				FileUtil.SaveStringFile( DowloadCurrentMusic.LocalPath, www.text);
			}
			
		}
	}
}

public class MusicAsset
{
	/// <summary>
	/// Type codes that StartDownloadOne assigns and SaveFile reads to choose how a file is written.
	/// </summary>
	public const uint TEXT = 0;
	public const uint AUDIO = 1;
	public const uint IMAGE = 2;
	public Music music;
	public string Url;
	public uint Type;
	public string LocalPath;
	public float sizeWeight;
	
	public MusicAsset( Music music, string baseName, uint type, string url, string localPath, float sizeWeight)
	{
		this.music = music;
		this.Url = url;
		this.Type = type;
		this.LocalPath = localPath;
		this.sizeWeight = sizeWeight;
	}
}
