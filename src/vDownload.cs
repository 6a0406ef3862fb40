/*
 * Runs one Unity WWW request at a time from a coroutine. load fetches a URL, loadFromCache goes
 * through Unity's versioned cache, and loadAndSave writes the downloaded bytes to a file. isDone,
 * progress, getAsset and getWWW report on whichever request is current. cancel unloads any asset
 * bundle, disposes the request and clears the state; the finalizer calls it too.
 */
using UnityEngine;
using System.Collections;

public class vDownload
{
    private WWW 	m_www = null;
    private bool 	m_isDone = false;

    public vDownload(){}

    ~vDownload()
    {
        cancel();
    }

    public IEnumerator load( string url ) 
    {
        m_isDone = false;

        m_www = new WWW(url);
        yield return m_www;
        // Errors are only logged; isDone still becomes true once the request finishes, so isDone
        // alone does not mean success.
        if (!string.IsNullOrEmpty(m_www.error))  
        {  
            Debug.LogError(m_www.error);
        }
        if(m_www.isDone)
        {
            m_isDone = true;
        }
	}

    public IEnumerator loadFromCache(string url, int version)
    {
        m_isDone = false;

        m_www = WWW.LoadFromCacheOrDownload(url, version);
        yield return m_www;

        if (!string.IsNullOrEmpty(m_www.error))  
        {  
            Debug.LogError(m_www.error);
        }
		if(m_www.isDone)
		{
		    m_isDone = true;
		}
    }

    public IEnumerator loadAndSave( string url, string filePath ) 
    {
        m_isDone = false;

        m_www = new WWW(url);
        yield return m_www;
        // A failed download here leaves the target file and folder untouched.
        if (m_www.isDone && string.IsNullOrEmpty(m_www.error))
        {
            string folder = System.IO.Path.GetDirectoryName(filePath);
            // An existing file is deleted first because FileMode.CreateNew throws if the file
            // exists; a newly created folder cannot hold it yet.
            if (!System.IO.Directory.Exists(folder))
            {
                System.IO.Directory.CreateDirectory(folder);
            }
            else if (System.IO.File.Exists(filePath))
            {
                System.IO.File.Delete(filePath);
            }
            System.IO.FileStream fs = new System.IO.FileStream(filePath, System.IO.FileMode.CreateNew);
            fs.Write(m_www.bytes, 0, m_www.bytes.Length);
            fs.Close();
            m_isDone = true;
        }
        else if (m_www.error != null)
        {
            Debug.LogError(m_www.error);
            // Failure also sets m_isDone, so isDone means finished, not succeeded.
            m_isDone = true;
        }
	}

    public void cancel()
    {
        if (m_www != null)
        {
            // Unload(false) keeps objects already loaded from the bundle alive while the bundle
            // itself is released.
            if (null != m_www.assetBundle)
            {
                m_www.assetBundle.Unload(false);
            }
            m_www.Dispose();
            m_www = null;
            m_isDone = false;
        }
    }

    public bool isDone
    {
        get { return m_isDone; }
    }

    public float progress
    {
        // Reports 0 when there is no request, such as after cancel.
        get { return m_www != null ? m_www.progress : 0.0f; }
    }

    public Object getAsset()
    {
        // Null until isDone is true, and also when the response holds no asset bundle.
        return (isDone && m_www.assetBundle != null) ? m_www.assetBundle.mainAsset : null;
    }
    public WWW getWWW()
    {
        return m_www;
    }
}
