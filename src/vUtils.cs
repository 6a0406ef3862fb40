/*
 * Reports available storage for the device. On Android it asks StatFs about the system root
 * directory through JNI and returns kilobytes. On iOS it calls a native getAvailableMem_iOS, and
 * other platforms get 0. getSDCardMem_Android measures external storage the same way, but only
 * when that storage is mounted.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class vUtils
{
    /// <summary>
    /// "__Internal" binds to a function statically linked into the iOS player.
    /// </summary>
    [DllImport("__Internal")]
    private static extern int getAvailableMem_iOS();

    public vUtils(){}

    private static int getSDCardMem_Android()
    {
        // 内存情况
        AndroidJavaClass environment = new AndroidJavaClass("android.os.Environment");
        // 内存状态  
        string sDcardStatus = environment.CallStatic<string>("getExternalStorageState");
        
        int result = 0;
        // Only mounted external storage is measured; otherwise the result stays 0.
        if (!string.IsNullOrEmpty(sDcardStatus) && sDcardStatus.Equals(environment.GetStatic<string>("MEDIA_MOUNTED")))  
        {  
            AndroidJavaObject sDcardDir = environment.CallStatic<AndroidJavaObject>("getExternalStorageDirectory");
            AndroidJavaObject statFs = new AndroidJavaObject("android.os.StatFs", sDcardDir.Call<string>("getPath"));

            int blockSize = statFs.Call<int>("getBlockSize");
            int blockCount = statFs.Call<int>("getBlockCount");
            int availableBlocks = statFs.Call<int>("getAvailableBlocks");

            // The product is taken as long so it cannot overflow int, e.g. 4096-byte blocks ×
            // 1,000,000 available / 1024 = 4,000,000 KB.
            result = (int)((long)blockSize * availableBlocks / 1024); //sDcardSize
        }
        return result;
    }

    private static int getSystemMem_Android()
    {
        // 内存情况
        AndroidJavaClass environment = new AndroidJavaClass("android.os.Environment");
        // Measures the partition holding the system root directory, not external storage.
        AndroidJavaObject sDcardDir = environment.CallStatic<AndroidJavaObject>("getRootDirectory");
        AndroidJavaObject statFs = new AndroidJavaObject("android.os.StatFs", sDcardDir.Call<string>("getPath"));
    
        int blockSize = statFs.Call<int>("getBlockSize");
        int blockCount = statFs.Call<int>("getBlockCount");
        int availableBlocks = statFs.Call<int>("getAvailableBlocks");
        
        return (int)((long)blockSize * availableBlocks / 1024);
    }

    private static int getAvailableMem_Android()
    {
        return getSystemMem_Android();
    }

    public static int getAvailableMem()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            return getAvailableMem_Android();
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return getAvailableMem_iOS();
        }
        return 0;
    }
}
