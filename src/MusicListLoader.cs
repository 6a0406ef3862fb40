/*
 * Builds the music catalogue in MusicProxy.Instance.MusicDict from an XML music list. The text
 * comes from the persisted file, else the bundled language resource, or from a remote download.
 * The singleton keeps the list text in listContent along with the caller's callback.
 * prepareMusicData parses and then always invokes that callback, even when parsing threw.
 * onMusicListLoaded handles the download started by loadContentFromRemote: it re-parses, then
 * saves the text back to the file.
 */
using System.Linq;
using UnityEngine;
using System.Xml;
using System.Globalization;

class MusicListLoader
{
	private static MusicListLoader instance;
	/// <summary>
	/// Computed once at type initialization; the same language path is the fallback Resources key
	/// in loadContentFromLocal.
	/// </summary>
	private static string LOCAL_MUSIC_LIST_FILE_PATH = Application.persistentDataPath + LanguageUtil.getLanguagePath("musicList");

	public static MusicListLoader Instance
	{
		get
		{
			if (instance == null)
				instance = new MusicListLoader();
			return instance;
		}
	}
	
	private MusicListLoader()
	{
	}
	
	private string listContent;
	private System.Action callback;
	
	public void LoadMusicListLocalOrServer(System.Action callback)
	{
		this.callback = callback;
		prepareMusicData();
	}
	
	
	private string getLocalVersion()
	{
		listContent = loadContentFromLocal();
		// An absent or empty list counts as version "0.0.0". A missing version attribute makes
		// Value throw on null and also returns "0.0.0", but malformed XML throws from LoadXml
		// outside the try and propagates.
		if(listContent==null || listContent.Length<1) return "0.0.0";
		XmlDocument xml = new XmlDocument();
		listContent = listContent.Trim();
		xml.LoadXml(listContent);
		string version = "0.0.0";
		try{
			version = xml.SelectSingleNode("/MusicList/@version").Value;
		}catch(System.Exception){
			return "0.0.0";
		}
	
		return version;
	}


	private string loadContentFromLocal()
	{
		string content = null;
		if(System.IO.File.Exists(LOCAL_MUSIC_LIST_FILE_PATH))
		{
			content = FileUtil.LoadStringFile(LOCAL_MUSIC_LIST_FILE_PATH);
		}
		
		// An empty persisted file is treated like a missing one, so the bundled resource is used;
		// if that is also absent the result is null.
		if(content==null || content.Length<1)
		{
			string languagePath = LanguageUtil.getLanguagePath("musicList");
			Object resObj = Resources.Load(languagePath);
			if(resObj!=null){
				content = ((TextAsset)resObj).text;
			}
		}
		return content;
	}

	private void loadContentFromRemote()
	{
		Debug.LogWarning("音乐列表有更新,正在下载.." + AppInfo.MusicListUrl);
		ASyncWWWLoader.Instance.Load (AppInfo.MusicListUrl, new ASyncWWWLoader.LoadFinishDelegate(onMusicListLoaded));
	}
	
	
	private void onMusicListLoaded(WWW www, object param)
	{
		if(www.error==null)
		{
			// refresh music xml data
			listContent = www.text;
		}
		
		// anyway, still show data that has been loaded
		prepareMusicData();
		
		Debug.Log ("存储新的音乐列表:" + LOCAL_MUSIC_LIST_FILE_PATH);
		// On a download error listContent keeps the earlier text, so the file is rewritten with
		// it; this write happens after prepareMusicData has already run the callback.
		FileUtil.SaveStringFile(LOCAL_MUSIC_LIST_FILE_PATH, listContent);
	}
	
	private void prepareMusicData(){
		if(listContent==null) listContent = loadContentFromLocal();
		try
		{
			this.parseMusicList();
		}
		catch(System.Exception)
		{
		
		}
		allOk();
	}
	
	private void parseMusicList(){
		MusicProxy musicProxy = MusicProxy.Instance;
		XmlDocument xml = new XmlDocument();
		listContent = listContent.Trim();
		xml.LoadXml(listContent);
		
		XmlNodeList nodeList = xml.DocumentElement.ChildNodes;
		foreach(XmlNode node in nodeList)
		{
			if(node.Name.Equals("Music"))
			{ 
				Music music = new Music();
				// A missing required attribute, a non-numeric value, or a duplicate ID at the Add
				// below throws; prepareMusicData's catch then ends parsing there, keeping the
				// entries already added.
				music.Id = int.Parse(node.SelectSingleNode("@ID").Value) ;
				music.DiffType = int.Parse(node.SelectSingleNode("@DiffType").Value);
				music.Type = int.Parse(node.SelectSingleNode("@Type").Value);
				music.Diff = int.Parse(node.SelectSingleNode("@Diff").Value);
				music.Artist = node.SelectSingleNode("@Artist").Value;
				music.Name = node.SelectSingleNode("@Name").Value ;
				music.BPM = float.Parse(node.SelectSingleNode("@BPM").Value, CultureInfo.InvariantCulture);
				music.MusicPrice = int.Parse(node.SelectSingleNode("@sell_price").Value) ;
				music.BaseScore = int.Parse(node.SelectSingleNode("@basescore").Value);
				music.BaseExp = int.Parse(node.SelectSingleNode("@basesexp").Value);
				music.BaseCoin = int.Parse(node.SelectSingleNode("@basecoin").Value);
				music.BaseName = node.SelectSingleNode("@ResBaseName").Value;

				if(node.Attributes["MusicFactor"]!=null)
				{
					music.MusicFactor = float.Parse(node.SelectSingleNode("@MusicFactor").Value, CultureInfo.InvariantCulture);
				}
				music.IsLockHide = int.Parse(node.SelectSingleNode("@Hide").Value);

				if(node.SelectSingleNode("@UnlockMusic")!=null){
					music.UnLockMusic = node.SelectSingleNode("@UnlockMusic").Value;
				}
				
				if(node.SelectSingleNode("@Alwayslock")!=null){
					music.IsAlwayslock = int.Parse(node.SelectSingleNode("@Alwayslock").Value);
				}
				else
				{
					music.IsAlwayslock =  0;
				}

				//add status for every music
				music.Status = new MusicStatus();

				musicProxy.MusicDict.Add(music.Id,music);
				
			}
		}

		//按难度排序
		musicProxy.MusicDict.OrderBy(keyValuePair => keyValuePair.Value.Diff);
	}
	

	private void allOk(){
		if(callback!=null){
			callback();
		}
	}
}
