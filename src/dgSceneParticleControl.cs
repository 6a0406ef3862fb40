/*
 * Loads a table of scene particle entries at Start and answers lookups by id. Each non-comment row
 * is split on commas into id, prefab name and duration. Lookups scan the list in order and return
 * the first match, or an empty string or 0 when there is none.
 */
using UnityEngine;
using System.Collections;
using System;

public class dgSceneParticleControl : MonoBehaviour {

	public class SceneParticleData
	{
		public int m_particleID;//粒子ID		
		public string m_particleResName;//粒子prefab名称
		public float m_duration;//停留动画时间
	}
	
	public ArrayList m_SceneParticleList=new ArrayList();//场景粒子列表

	// Use this for initialization
	void Start () {
		LoadConfig();
	}
	
	// Update is called once per frame
	void Update () {
	}

	//得到粒子资源string
	public string GetParticleResName(int id)
	{
		// If the table repeats an id, the first row with that id wins.
		for (int i=0;i<m_SceneParticleList.Count;i++)
		{
			SceneParticleData pd=(SceneParticleData)m_SceneParticleList[i];
			
			if(pd.m_particleID == id)
			{
				return pd.m_particleResName;
			}
		}
		return string.Empty;
	}
	
	//取得粒子动画时间
	public float GetParticleDuration(int id)
	{
		for (int i=0;i<m_SceneParticleList.Count;i++)
		{
			SceneParticleData pd=(SceneParticleData)m_SceneParticleList[i];
			
			if(pd.m_particleID == id)
			{
				return pd.m_duration;
			}
		}
		
		return 0;
	}
	
	/// <summary>
	/// Returns 1 for every id.
	/// </summary>
	public int GetSceneParticlePlayPoint(int id)
	{
		return 1;
	}

	//加载配置表 
	private void LoadConfig()
	{
		m_SceneParticleList.Clear();

		try
		{
			// Any exception, such as a missing asset or an unparsable number, is caught and
			// ignored, so the list keeps the rows added before it.
			TextAsset itemData=ResManager.Load("Configs/ParticleConfig") as TextAsset;
			
			//字符串分割
			string[] item=itemData.text.Split(new char[]{'\r','\n'},StringSplitOptions.RemoveEmptyEntries);
			for (int i=0;i<item.Length;i++)//表格行索引
			{
				string item_1=item[i].ToString();

				// A line is skipped when it is blank or starts with '#' after trimming.
				if(item_1.Trim().Length == 0 || item_1.Trim()[0] == '#') //注释
				{
					continue;
				}
				
				//需要读取的表格数据
				string[] result1=item_1.Split(new char[]{','});
				
				if(result1.Length>0)//结果1，解析出来的最终结果
				{
					SceneParticleData pd=new SceneParticleData();
					int j=0;
					foreach(string value in result1)
					{
						// An empty column keeps the field's default (0 or null) but still advances
						// the column index. Columns after the third are ignored.
						string value1=value.Trim();
						if(!string.IsNullOrEmpty(value1))//空
						{							
							switch(j)//表格列索引
							{
							case 0://粒子ID
								pd.m_particleID=int.Parse(value1);
								
								break;
							case 1://粒子prefab名称
								pd.m_particleResName=value1;
								
								break;
							case 2://停留动画时间
								// float.Parse here uses the current culture, unlike the
								// invariant-culture parsing in dgDanceParticleControl.
								pd.m_duration=float.Parse(value1);
								
								break;
							}
						}
						
						j+=1;
					}
					
					// A row is added even if its id column was empty, which gives an entry with id
					// 0.
					m_SceneParticleList.Add(pd);
				}
			}
		}
		catch(Exception)
		{
			
		}
		
	}

}
