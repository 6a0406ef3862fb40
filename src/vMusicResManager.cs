/*
 * Lazily creates and returns one shared vMusicResManager, which holds no other state.
 */
using UnityEngine;

public class vMusicResManager
{
    public static vMusicResManager sInstance = null;

    public static vMusicResManager getInstance()
    {
        if (null == sInstance)
        {
            sInstance = new vMusicResManager();
        }
        return sInstance;
    }
}
