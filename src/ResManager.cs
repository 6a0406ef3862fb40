/*
 * Finds game resources by name. Load tries the built-in Resources folders in a fixed order, and
 * NewLoad hands the path to ASyncWWWLoader. Exists also checks the local package folder or Unity's
 * download cache, using names built by GetPackagePath and RootPath. Load and loadObj go through
 * the sInstance that Awake sets, so Load needs this component to have woken first; otherwise the
 * exception is caught, logged, and null returned.
 */
using UnityEngine;
using System.IO;

public class ResManager : MonoBehaviour {

	private static  ResManager sInstance;

	void Awake(){
		sInstance = this;
	}

	public static char PLACEHOLD_CHAR = '_'; 
	public static  string RES_EXTENSION = ".u3d";
	public static  int DEFAULT_VERSION = 1;
	public static bool DEVELOP_IN_LOCAL = true;

	public static Object Load(string path){
		try {
			return sInstance.loadObj(path);
		}
		catch (System.Exception ex) {
			Debug.Log("load error:" + path);
			Debug.Log ( ex.ToString () );
			return null;
		}
	}

	public static void NewLoad(string path,ASyncWWWLoader.LoadFinishDelegate callback){
		ASyncWWWLoader.Instance.Load(path,callback);
	}

	public static bool Exists(string path){
		// Unlike loadObj, this skips the Versions folders and checks only the plain and Download
		// paths.
		if(null != Resources.Load(path)){
			return true;
		}
		if(null != Resources.Load( "Download/" + path)){
			return true;
		}
		path = GetPackagePath(path);
		string root = RootPath( false );
		// GetPackagePath gives a leading slash for a name with no folder, such as "/icon.u3d", so
		// no second separator is added.
		if(path.StartsWith("/") || path.StartsWith("\\")){
			path = root + path;
		}else{
			path = root + "/" + path;
		}
		if(Application.isEditor && DEVELOP_IN_LOCAL ){
			return File.Exists(path);
		}
		// The lookup key is the root-relative path, which starts with '/' like the keys that
		// vResource.addRes stores; without an entry, DEFAULT_VERSION is checked.
		vResData res = vResource.getInstance().getResData(path.Substring(root.Length));
		if( res != null ){
			return Caching.IsVersionCached (path, res.m_version);
		}
		return Caching.IsVersionCached (path, DEFAULT_VERSION);
	}

	public static string RootPath(bool isFilePrefix = true){
		string path = string.Empty;
		if(Application.isEditor && DEVELOP_IN_LOCAL){
			path = Application.dataPath + "/../Package/Android";
			if(isFilePrefix){
				path = "file://" + path;
			}
		}else{
			path = "http://<>/app/assets/Download/Android";
		}
		return path;
	}

	public static string GetPackagePath( string path){
		path = path.Replace(' ',PLACEHOLD_CHAR).ToLower();
		string[] paths = path.Split(new char[]{'/'},System.StringSplitOptions.RemoveEmptyEntries);
		string parentPath = string.Empty;
		// Each parent folder is appended to the file name after an underscore, e.g. "UI/My
		// Icon.png" becomes "ui/my_icon_ui.u3d".
		for(int i=0;i<paths.Length - 1;++i ){
			parentPath = parentPath + "_" + paths[i];
		}
		path = Path.GetDirectoryName(path) + "/" +
			Path.GetFileNameWithoutExtension( path ) + parentPath + RES_EXTENSION;
		return path;
	}

	private Object loadObj(string path){

		Object obj = Resources.Load(path);    // 先加载Resource目录

		// Falls back through Versions/1.1.0, then Versions/1.0.0, then Download; returns null if
		// none match.
		if(null == obj) {
			obj = Resources.Load("Versions/1.1.0/" + path);
		}
		if (null == obj) {
			obj = Resources.Load("Versions/1.0.0/" + path);
		}

		if (null == obj) {
			obj = Resources.Load("Download/" + path);
		}
		return obj;
	}

}
