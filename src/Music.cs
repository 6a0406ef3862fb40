/*
 * Describes one song and derives every resource name, local download path and server URL for its
 * cover, audio and three text chart files from BaseName. Each kind of file is first looked up as a
 * built-in resource under MUSIC_PATH by a name without an extension. Only when that load returns
 * null is the copy in the download folder used. The existence check and the content getters all
 * follow this built-in-then-downloaded order, while Status is written by the download code to
 * report progress.
 */
using UnityEngine;
using System;
using System.IO;


public class Music
{
	public int Id;
	public int DiffType;
	public int Type;
	public int Diff;
	public string Artist;
	public string Name;
	public float BPM;
	public int MusicPrice;
	public int BaseScore;
	public int BaseExp;
	public int BaseCoin;
	public string UnLockMusic;
	public int IsLockHide;
	public float MusicFactor = 1f;
	public string m_unLockMusic;
	public int m_IsLockHide;
	public int IsBuy;
	public int IsAlwayslock;
	
	// 方便访问的字段
	//BaseName
	public string BaseName;
	//资源文件存储根目录
	public static string MUSIC_PATH = "Music/";
	/// <summary>
	/// Windows standalone players keep downloads beside the game data folder; every other platform
	/// uses the persistent data folder.
	/// </summary>
	public static string DOWNLOAD_MUSIC_PATH {
		get {
			if( Application.platform == RuntimePlatform.WindowsPlayer)
			{
				return Application.dataPath + "/Download/Music";
			}

			return Application.persistentDataPath + "/Download/Music";

		}
	}
	//Cover文件名
	public string CoverFile{
		// Names without an extension are the keys for built-in resources; the Ext variants below
		// are the file names on disk and on the server.
		get{
			return BaseName + "_icon";
		}
	}
	//MP3文件名
	public string MP3File{
		get{
			return  BaseName + "";
		}
	}
	//PU文件名
	public string PUFile{
		get{
			// Example: BaseName "song" with DiffType 2 gives "songPU2"; the Ext form adds ".txt",
			// and the path form becomes DOWNLOAD_MUSIC_PATH + "/song/songPU2.txt".
			return  BaseName + "PU"+ DiffType ;
		}
	}
	//MOD文件名
	public string MODFile{
		get{
			return  BaseName + "MOD" + Type;
		}
	}
	//BQ文件名
	public string BQFile{
		get{
			return  BaseName + "BQ";
		}
	}

	//Cover文件名
	public string CoverFileExt{
		get{
			return BaseName + "_icon.png";
		}
	}
	//MP3文件名
	public string MP3FileExt{
		get{
			return  BaseName + ".mp3";
		}
	}
	//PU文件名
	public string PUFileExt{
		get{
			return  BaseName + "PU"+ DiffType + ".txt";
		}
	}
	//MOD文件名
	public string MODFileExt{
		get{
			return  BaseName + "MOD" + Type+ ".txt";
		}
	}
	//BQ文件名
	public string BQFileExt{
		get{
			return  BaseName + "BQ.txt";
		}
	}
	//Cover本地路径
	public string CoverFilePath{
		get{
			// Every local path puts the song's files in a folder named after BaseName inside the
			// download root.
			return DOWNLOAD_MUSIC_PATH + "/" + BaseName + "/" + CoverFileExt;
		}
	}
	//MP3本地路径
	public string MP3FilePath{			
		get{
			return DOWNLOAD_MUSIC_PATH + "/" + BaseName + "/" + MP3FileExt;
		}
	}
	//PU本地路径
	public string PUFilePath{			
		get{  
			return DOWNLOAD_MUSIC_PATH + "/" + BaseName + "/" + PUFileExt;
		}
	}
	//MOD本地路径
	public string MODFilePath{			
		get{
			return DOWNLOAD_MUSIC_PATH + "/" + BaseName + "/" + MODFileExt;
		}
	}
	//BQ本地路径
	public string BQFilePath{			
		get{
			return DOWNLOAD_MUSIC_PATH + "/" + BaseName + "/" + BQFileExt;
		}
	}
	//Cover URL
	public string CoverFileURL{
		get{
			// URLs mirror the local layout under AppInfo.MusicBaseUrl, so each downloaded file
			// maps to the matching local path.
			return AppInfo.MusicBaseUrl + "/" + BaseName + "/" + CoverFileExt;
		}
	}
	//MP3 URL
	public string MP3FileURL{
		get{
			return AppInfo.MusicBaseUrl + "/" + BaseName + "/" + MP3FileExt;
		}
	}
	//PU URL
	public string PUFileURL{
		get{
			return AppInfo.MusicBaseUrl + "/" + BaseName + "/" + PUFileExt;
		}
	}
	//MOD URL
	public string MODFileURL{
		get{
			return AppInfo.MusicBaseUrl + "/" + BaseName + "/" + MODFileExt;
		}
	}
	//BQ URL
	public string BQFileURL{
		get{
			return AppInfo.MusicBaseUrl + "/" + BaseName + "/" + BQFileExt;
		}
	}
	public MusicStatus Status;										//下载状态信息
	public bool IsExistMap;
	public bool IsExistALL;
	
	//判断该音乐文件是否内置在包里
	private bool _IsExistMusicFile = default(bool);
	/// <summary>
	/// Checks BQ, PU, MOD and audio as built-in resources in that order. The first miss switches to
	/// the download-folder check, which needs all four downloaded files present and non-empty. The
	/// cover is not part of either check.
	/// </summary>
	public bool IsExistMusicFile{
		get{
			// 判断内置包里是否存在
			bool isExist = true;
			object BGContent = ResManager.Load(MUSIC_PATH + this.BaseName + "/" + BQFile);
			if( BGContent == null){
				isExist = false;
				return getIsExistFiles();
			}
			object PUContent = ResManager.Load(MUSIC_PATH + this.BaseName + "/" + PUFile);
			if( PUContent == null){
				isExist = false;
				return getIsExistFiles();
			}
			object MODContent = ResManager.Load(MUSIC_PATH + this.BaseName + "/" + MODFile);
			if( MODContent == null){
				isExist = false;
				return getIsExistFiles();
			}
			object MP3Content = ResManager.Load(MUSIC_PATH + this.BaseName + "/" + MP3File); // AudioClip
			if( MP3Content == null){
				isExist = false;
				return getIsExistFiles();
			}

			if(isExist){
				return true;
			}else{
				return getIsExistFiles();
			}
		}
	}

	private bool getIsExistFiles(){
		string musicPath = DOWNLOAD_MUSIC_PATH + "/" + BaseName + "/";
		// File.Exists runs before each validity check, so FileInfo.Length is only read for files
		// that exist; the && chain stops at the first missing or empty file.
		bool isExist = File.Exists(musicPath + MP3FileExt) && getIsValidFile( musicPath + MP3FileExt) &&
						File.Exists(musicPath + PUFileExt) && getIsValidFile( musicPath + PUFileExt) &&
						File.Exists(musicPath + MODFileExt) && getIsValidFile( musicPath + MODFileExt) &&	
						File.Exists(musicPath + BQFileExt) && getIsValidFile( musicPath + BQFileExt);

		if( !isExist)
			Debug.Log(this.Id +"- Music is not found on Storage & package");

		return isExist;
	}

	/// <summary>
	/// Deletes a zero-length file as a side effect. An empty leftover then counts as absent, and
	/// StartDownloadOne will queue it again because it checks File.Exists.
	/// </summary>
	private bool getIsValidFile( string path){
		System.IO.FileInfo f = new System.IO.FileInfo(path);
		if(f.Length > 0)
			return true;

		File.Delete(path);
		return false;
	}

	/// <summary>
	/// The text getters invoke the callback synchronously, before they return.
	/// </summary>
	public void GetPUContent(Action<string> callback){
		string content = ReadFileText(MUSIC_PATH + BaseName + "/"+PUFile, PUFilePath);
		callback(content);
	}

	public void GetMODContent(Action<string> callback){
		string content = ReadFileText(MUSIC_PATH + BaseName + "/"+MODFile, MODFilePath);
		callback(content);
	}
	
	public void GetBQContent(Action<string> callback){
		string content = ReadFileText(MUSIC_PATH + BaseName + "/"+BQFile, BQFilePath);
		callback(content);
	}
	
	/// <summary>
	/// A built-in TextAsset wins; otherwise the downloaded file at the second path is read through
	/// FileUtil.
	/// </summary>
	private string ReadFileText(string BuiltinPath, string LocalPUFileURL) 
	{
		string content = string.Empty;
		// Load Builtin PU file at first time
		TextAsset BuiltinPU = (TextAsset)ResManager.Load(BuiltinPath);
		if ( BuiltinPU == null) 
		{
			content = FileUtil.LoadStringFile( LocalPUFileURL);
		}
		else{
			content = BuiltinPU.text;
		}

		return content;
	}

	public void GetMP3Content(Action<AudioClip> callback){
		// Load Builtin MP3 file at first time
		AudioClip MP3Content = (AudioClip)ResManager.Load(MUSIC_PATH + BaseName + "/"+MP3File);
		if ( MP3Content == null) 
		{
			string MP3PathURL = "file:///" + MP3FilePath;
			
			ASyncWWWLoader.Instance.Load( MP3PathURL, (www, param) => {
				callback(www.audioClip);
			});	
		}
		else{		
			callback(MP3Content);
		}
	}
	
	public void GetCoverContent(Action<Texture2D> callback){
		string path =  string.Empty;
		
		// Load Builtin cover file at first time
		path = MUSIC_PATH  + BaseName + "/"+CoverFile;
		Texture2D CoverContent = (Texture2D)ResManager.Load(path);

		// Without a built-in cover, a downloaded file is preferred over the server URL. Both loads
		// run only when AppInfo.HasNetwork is true, so with no network or a load error the
		// callback is not invoked.
		if ( CoverContent == null) 
		{
			if( File.Exists(CoverFilePath))
				path = "file:///" + CoverFilePath;
			else{
				path = AppInfo.MusicBaseUrl + "/" + BaseName + "/" + CoverFileExt;
			}
			
			if( AppInfo.HasNetwork){
				ASyncWWWLoader.Instance.Load( path, (picwww, picParam) => {
					if( picwww.error == null){
						callback(picwww.texture);
						//Save OnlineCoverFile
						if( !File.Exists(CoverFilePath) && picwww.bytes.Length > 0){
							FileUtil.SaveFileByteArray(DOWNLOAD_MUSIC_PATH + "/"+BaseName+"/"+ BaseName + "_icon.png",picwww.bytes);
						}
					}
				});	
			}
		}
		else{
			callback(CoverContent);
		}
	}
}
