using UnityEngine;

/// <summary>
/// The small chat bar shown in place of the full-screen chat (csMainController.m_miniBarController).
/// Clicking it opens the full screen; MessageTo opens it on the thread with one player.
/// </summary>
public class csMiniBarController : MonoBehaviour
{
    public void MessageTo(string name)
    {
        csMainController.sInstance.showFullScreen(name);
    }

    void OnClickOpen(GameObject go)
    {
        csMainController.sInstance.showFullScreen();
    }
}
