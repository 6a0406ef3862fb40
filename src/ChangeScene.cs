using UnityEngine;

/// <summary>
/// Sits beside GameMain (kept across scenes) and does the scene switch for GameMain.ChangeScene: the
/// current scene's 3D camera (the "Def_Camera" object) stops drawing, then the named scene is loaded.
/// </summary>
public class ChangeScene : MonoBehaviour
{
    public void GotoScene(string sceneName)
    {
        Application.LoadLevel(sceneName);
    }

    /// <summary>
    /// Turns the drawing of the scene's 3D camera on or off; a scene without one is left alone.
    /// </summary>
    public void Set3DCameraRander(bool isRander)
    {
        GameObject cameraObj = GameObject.Find("Def_Camera");
        if (cameraObj == null || cameraObj.camera == null)
        {
            return;
        }
        cameraObj.camera.enabled = isRander;
    }
}
