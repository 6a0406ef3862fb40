/*
 * Downloads a list of asset-bundle URLs one after another through Unity's versioned cache, all at
 * the same version, and counts finished ones in m_curIndex. startDownload stops at the first
 * error, so isDone stays false and progress stops short of 1.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class vLoad
{
    private WWW 		m_www = null;
    private ArrayList 	m_loadList = new ArrayList();
	private int 		m_curIndex = 0;

    public vLoad(){}

    ~vLoad()
    {
        cancel();
    }

    public void addUrl(string url)
    {
        m_loadList.Add(url);
    }

	public IEnumerator startDownload(int version) 
    {
        m_curIndex = 0;
        foreach( string url in m_loadList )
        {
            Debug.Log(url + "," + version);
			m_www = WWW.LoadFromCacheOrDownload(url, version);
			yield return m_www;
			if(m_www.isDone && m_www.error == null)
			{
			    m_curIndex++;
			    // Each bundle is unloaded right away, so the loop's effect is to fill the cache.
			    m_www.assetBundle.Unload(false);
			}
			else if(m_www.error != null)  
			{  
				Debug.LogError(m_www.error + " (" + m_curIndex + ")");  
                break;
			}  
        }
	}

    public float progress()
    {
        // Example: with 4 URLs, 2 done and the current one at 0.5, progress is 2/4 + 0.5/4 =
        // 0.625; an empty list gives 0/0, which is NaN.
        float allProgress = (float)m_curIndex / m_loadList.Count;
        if (null != m_www && m_curIndex < m_loadList.Count)
        {
            allProgress += m_www.progress / m_loadList.Count;
        }
        return allProgress;
    }

    public bool isDone()
    {
        return m_loadList.Count == m_curIndex;
    }

    public void cancel()
    {
        if (null != m_www)
        {
            m_www.Dispose();
            m_www = null;
        }
    }
}
