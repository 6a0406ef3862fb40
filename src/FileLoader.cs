/*
 * Downloads files to disk through the shared HttpClient, writing each into a ".tmp" sibling and
 * renaming it when the download finishes. Load hands over to createNewLoader, which either joins a
 * download already registered for the URL or builds a FileLoaderInfo, registers it in
 * mFileLoadersInfo and calls startDownload. startDownload opens or resumes the temp file and asks
 * for the remaining bytes with a Range header. The client then calls updateFileLoaderInfo with
 * each received chunk and onTaskFinish at the end. Every handler finds its entry by the request
 * URL, so one URL has at most one download registered.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

using Zentanex.Unity.Communication.Client;
using Zentanex.Unity.Communication.Client.Internals;
using Zentanex.Unity.Communication.Client.Models;
public class FileLoader : MonoBehaviour
{
	public static int FILE_NOT_EXIST = -1;
	public static int FILE_NOT_FINISHED = 0;
	public static int FILE_OK = 1;
	
	static string TMP = ".tmp";
	
	private Dictionary<string, FileLoaderInfo> mFileLoadersInfo = new Dictionary<string, FileLoaderInfo> ();
	static Zentanex.Unity.Communication.Client.HttpClient httpClient;
	
	static FileLoader instance = null;
	
	private FileLoader ()
	{
	}
	
	/// <summary>
	/// Runs once: builds a GameObject that survives scene loads, takes the HttpClient every
	/// download shares and sets ThreadManager.MaxThreadCount to 5.
	/// </summary>
	private static void init ()
	{
		if (instance == null) {
			GameObject gameObject = new GameObject ();
			gameObject.SetActive (true);
			instance = gameObject.AddComponent<FileLoader> ();
			DontDestroyOnLoad (gameObject);
			httpClient = UnityCommunicationManager.CreateInstance().GetHttpClient();
			ThreadManager.MaxThreadCount = 5;
		}
	}

	/// <summary>
	/// 取得單例
	/// </summary>
	/// <value>The instance.</value>
	public static FileLoader Instance {
		get {
			if (instance == null) {
				init ();
			}
			return instance;
		}
	}
	
	void Update ()
	{
	}

	/// <summary>
	/// Closes the stream of every download still registered; OnDestroy reuses this.
	/// </summary>
	void OnApplicationQuit ()
	{
		foreach (KeyValuePair<string, FileLoaderInfo> kp in mFileLoadersInfo) {
			FileLoaderInfo fi = kp.Value;
			if (fi.fs != null) {
				fi.fs.Dispose ();
			}
		}
	}
	
	void OnDestroy ()
	{
		OnApplicationQuit ();
	}
	
	/// <summary>
	/// A finished file outranks a leftover temp file: with "a.png" present it returns 1 whatever
	/// else exists, with only "a.png.tmp" it returns 0, and with neither it returns -1.
	/// </summary>
	public int GetFileStatus (string filePath)
	{
		if (File.Exists (filePath)) {
			return FILE_OK;
		}
		
		if (File.Exists (filePath + TMP)) {
			return FILE_NOT_FINISHED;
		}
		
		return FILE_NOT_EXIST;
	}
	
	public void CleanTemp (string filePath)
	{
		if (File.Exists (filePath + TMP)) {
			File.Delete (filePath + TMP);
		}
	}
	
	/// <summary>
	/// 加载文件
	/// </summary>
	/// <returns>The load.</returns>
	/// <param name="uri">URI.</param>
	/// <param name="taskFinishCallback">On finish callback.</param>
	/// <param name="taskUpdateCallback">On update callback.</param>
	/// <param name="taskErrorCallback">On error callback.</param>
	public FileLoaderInfo Load (string uri, Action<FileLoaderInfo> taskFinishCallback = null, Action<FileLoaderInfo> taskUpdateCallback = null, Action<FileLoaderInfo> taskErrorCallback = null, string savePath = null, string localFileName = null, bool overwrite = true)
	{
		
		FileLoaderInfo fileLoaderInfo = createNewLoader (uri, taskFinishCallback, taskUpdateCallback, taskErrorCallback, savePath, localFileName, overwrite);
		return fileLoaderInfo;
	}
	
	private FileLoaderInfo createNewLoader (string url, Action<FileLoaderInfo> taskFinishCallback = null, Action<FileLoaderInfo> taskUpdateCallback = null, Action<FileLoaderInfo> taskErrorCallback = null, string savePath = null, string localFileName = null, bool overwrite = true)
	{
		FileLoaderInfo fileLoaderInfo;
		//预先检查文件是否已经加载
		if (isFileLoading(url)) {
			fileLoaderInfo = getFileLoaderInfo(url);
			fileLoaderInfo.onFinish += taskFinishCallback;
			fileLoaderInfo.onUpdate += taskUpdateCallback;
			fileLoaderInfo.onError += taskErrorCallback;
			return fileLoaderInfo;
		}
		
		if (savePath == null) {
			savePath = Application.temporaryCachePath;
		}
		
		if (localFileName == null) {
			string[] temSplits = url.Split ("/".ToCharArray ());
			localFileName = temSplits [temSplits.Length - 1];
			if (localFileName == null) {
				throw new Exception ("Loading file name is not specified.");
			}
		}
		
		string localPath = savePath + "/" + localFileName;
		fileLoaderInfo = new FileLoaderInfo ();
		fileLoaderInfo.Url = url;
		fileLoaderInfo.FileName = localFileName;
		fileLoaderInfo.LocalFilePath = localPath;
		fileLoaderInfo.TempLocalFilePath = localPath + TMP;
		fileLoaderInfo.onFinish = taskFinishCallback;
		fileLoaderInfo.onUpdate = taskUpdateCallback;
		fileLoaderInfo.onError = taskErrorCallback;
		
		// Registration comes before startDownload, because the update and finish handlers, and the
		// immediate finish below, find the entry by URL.
		addFileLoaderInfo (fileLoaderInfo);
		
		startDownload (fileLoaderInfo, overwrite);
		
		return fileLoaderInfo;
	}
	
	private void startDownload (FileLoaderInfo fileLoaderInfo, bool overwrite)
	{
		//清理原有文件
		if (File.Exists (fileLoaderInfo.LocalFilePath)) {
			if (overwrite) {
				File.Delete (fileLoaderInfo.LocalFilePath);
			} else {
				FileStream fsf = File.OpenRead (fileLoaderInfo.LocalFilePath);
				fileLoaderInfo.DownloadedFileSize = fsf.Length;
				fileLoaderInfo.TotalFileSize = fsf.Length;
				fsf.Dispose ();
				finishTask (fileLoaderInfo.Url);
				return;
			}
		}
		
		FileStream fs;
		long fromBytes = 0;
		// A leftover temp file is resumed unless overwrite is on; with 300 bytes in it and
		// overwrite off, fromBytes is 300 and the request carries "bytes=300-".
		if (File.Exists (fileLoaderInfo.TempLocalFilePath)) {
			fs = File.OpenWrite (fileLoaderInfo.TempLocalFilePath);
			if (overwrite) {
				fromBytes = 0;
				fs.SetLength (0);
			} else {
				fromBytes = fs.Length;
			}
			// The seek is relative to the current position, which is 0 after opening, so it lands
			// at fromBytes. With overwrite on, the old temp bytes were cut off above.
			fs.Seek (fromBytes, SeekOrigin.Current);
			fileLoaderInfo.DownloadedFileSize = fs.Length;
		} else {
			fs = new FileStream (fileLoaderInfo.TempLocalFilePath, FileMode.Create);
			fromBytes = 0;
			fileLoaderInfo.DownloadedFileSize = 0;
		}
		fileLoaderInfo.fs = fs;
		
		Dictionary<string, string> headers = null;
		if (fromBytes > 0) {
			headers = new Dictionary<string, string> ();
			headers ["RANGE"] = "bytes=" + fromBytes.ToString () + "-";
		}
		
		HttpRequest request = httpClient.BeginGetHttpContent (fileLoaderInfo.Url, updateFileLoaderInfo, onTaskFinish, headers);
		request.onResponseError += delegate(int status) {
			// Status 416 means the requested range cannot be served, so the temp file is dropped
			// and the same registered entry restarts from byte 0.
			if (status == 416) {
				fileLoaderInfo.fs.Dispose ();
				System.IO.File.Delete (fileLoaderInfo.TempLocalFilePath);
				startDownload (fileLoaderInfo, true);
			} else {
				// The download ends here: its file is closed and a later load of the URL starts anew.
				fileLoaderInfo.fs.Dispose ();
				// removeFileLoaderInfo clears onUpdate and onFinish but not onError, so
				// triggerError still reaches the error callbacks after removal.
				removeFileLoaderInfo (fileLoaderInfo);
				fileLoaderInfo.triggerError (fileLoaderInfo);
			}
		};
	}
	
	/// <summary>
	/// Chunks are matched to their entry by the request URL and skipped once the entry is gone or
	/// its stream is closed. DownloadedFileSize is read back from the stream, so a resumed file
	/// counts the bytes it already had.
	/// </summary>
	private void updateFileLoaderInfo (HttpResponse response)
	{
		FileLoaderInfo fileLoaderInfo = getFileLoaderInfo (response.Request.Url);
		if (fileLoaderInfo == null || fileLoaderInfo.fs == null) {
			return;
		}
		// On a ranged response ContentLength is the whole file's size (from Content-Range), not
		// the remainder's.
		fileLoaderInfo.TotalFileSize = response.ContentLength;
		byte[] bytes = response.GetBufferedData ();
		if (bytes != null) {
			fileLoaderInfo.fs.Write (bytes, 0, bytes.Length);
			fileLoaderInfo.DownloadedFileSize = fileLoaderInfo.fs.Length;
		}
		fileLoaderInfo.triggerUpdate (fileLoaderInfo);
	}
	
	private void onTaskFinish (HttpResponse response)
	{
		// The finish is posted to the main thread, which may run it before a frame's update hands
		// over the last bytes received, so they are written here first.
		if (response.IsResponseOK)
			updateFileLoaderInfo (response);
		finishTask (response.Request.Url);
	}
	
	/// <summary>
	/// Order matters: the stream is closed and the temp file renamed before onFinish runs, so
	/// callbacks see the final file, and removal comes last.
	/// </summary>
	private void finishTask (string url)
	{
		FileLoaderInfo fileLoaderInfo = getFileLoaderInfo (url);
		if (fileLoaderInfo == null) {
			return;
		}
		finishFileDownloading (fileLoaderInfo);
		fileLoaderInfo.triggerFinish (fileLoaderInfo);
		
		removeFileLoaderInfo (fileLoaderInfo);
	}

	/*
	 * Loader Info operation
	 * */
	private void addFileLoaderInfo (FileLoaderInfo fileLoaderInfo)
	{
		mFileLoadersInfo [fileLoaderInfo.Url] = fileLoaderInfo;
	}
	
	private bool isFileLoading (string url)
	{
		return mFileLoadersInfo.ContainsKey (url);
	}
	
	private FileLoaderInfo getFileLoaderInfo (string url)
	{
		if (isFileLoading (url)) {
			return mFileLoadersInfo [url];
		}
		return null;
	}
	
	private void finishFileDownloading (FileLoaderInfo fileLoaderInfo)
	{
		if (fileLoaderInfo.fs != null) {
			fileLoaderInfo.fs.Dispose ();
			fileLoaderInfo.fs = null;
		}

		// A failed rename is logged, not rethrown, so finish callbacks still run.
		try
		{
			if (File.Exists (fileLoaderInfo.TempLocalFilePath)) {
				File.Move (fileLoaderInfo.TempLocalFilePath, fileLoaderInfo.LocalFilePath);
			}
		}
		catch(Exception e) {
			Debug.LogException(e);
		}
	}
	
	private void removeFileLoaderInfo (FileLoaderInfo fileLoaderInfo)
	{
		mFileLoadersInfo.Remove (fileLoaderInfo.Url);
		fileLoaderInfo.onUpdate = null;
		fileLoaderInfo.onFinish = null;
	}
	
	/// <summary>
	/// Per-download state handed to every callback; the stream and callback fields are internal and
	/// owned by FileLoader.
	/// </summary>
	public class FileLoaderInfo
	{
		public string Url;
		public string FileName;
		public string TempLocalFilePath;
		public string LocalFilePath;
		public long TotalFileSize;
		public long DownloadedFileSize;
		internal Action<FileLoaderInfo> onUpdate;
		internal Action<FileLoaderInfo> onFinish;
		internal Action<FileLoaderInfo> onError;
		internal FileStream fs;

		/// <summary>
		/// Compares sizes only, so it is true before any response arrives, when both are still 0.
		/// </summary>
		public bool isDone { get { return TotalFileSize == DownloadedFileSize; } }
		
		internal void triggerUpdate (FileLoaderInfo fileLoaderInfo)
		{
			if (onUpdate != null) {
				onUpdate (fileLoaderInfo);
			}
		}
		
		internal void triggerFinish (FileLoaderInfo fileLoaderInfo)
		{
			if (onFinish != null) {
				onFinish (fileLoaderInfo);
			}
		}

		internal void triggerError (FileLoaderInfo fileLoaderInfo)
		{
			if (onError != null) {
				onError (fileLoaderInfo);
			}
		}
	}
}
