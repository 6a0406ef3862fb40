/// <summary>
/// Lazily creates one shared MallProxy on first access to Instance. It loads the item config for
/// the current language and the item cameras, and only then sets IsInit.
/// </summary>
public class MallProxy
{
	private static MallProxy instance;
    public bool IsInit = false;

	MallProxy ()
	{
	    
	}

	public static MallProxy Instance {
		get {
			if (instance == null) {
				instance = new MallProxy ();
                instance.Init();
                
                UnityEngine.Debug.Log("Mall Inited");
                instance.IsInit = true;
			}
			return instance;
		}
	}

    private void Init() {
        ItemDataConfig.LoadConfig(LanguageUtil.getLanguagePath("ItemDataConfig"));
        MallCameraController.LoadItemCamera();
    }

}
