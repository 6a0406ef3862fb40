/*
 * Loads a comma-separated animation config into a lazily created singleton that groups animation
 * records by their type number. LoadConfig clears the table and refills it, skipping the header
 * row. GetThisTypeAnims then returns the list for one type, or null when no row of that type was
 * stored.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// One config row, read from the columns in the order ID, Type, gender, Name.
/// </summary>
public class DynamicAnimData
{	
	public int ID;

	public string Name;

    public int Type;

    public int gender;
}

public class DynamicAnimtionLib
{
	private DynamicAnimtionLib(){}

	public Dictionary<int, ArrayList> m_DynamicAnimArray = new Dictionary<int, ArrayList>();

	private static DynamicAnimtionLib sInstance = null;

	public static DynamicAnimtionLib instance
	{
		get
		{
			if(sInstance == null)
			{
				sInstance = new DynamicAnimtionLib();
			}
			return sInstance;
		}
	}


	public void LoadConfig()
	{
		m_DynamicAnimArray.Clear();

        try
        {
            TextAsset animLoad = ResManager.Load("Configs/AnimationLoad") as TextAsset;
            // Splitting on both '\r' and '\n' leaves empty strings between CRLF pairs. Each of
            // these still yields a record with default fields, and AddDynamicAnim drops it because
            // its type is 0.
            string[] lines = animLoad.text.Split(new char[] { '\r', '\n' });

            // Starts at 1 to skip the header row.
            for (int i = 1; i < lines.Length; ++i)
            {
                string line = lines[i].ToString();
                string[] items = line.Split(',');

                if (items.Length > 0)
                {
                    DynamicAnimData data = new DynamicAnimData();
                    int index = 0;
                    foreach (string field in items)
                    {
                        string trimField = field.Trim();
                        // An empty column leaves that field at its default, but index still
                        // advances so later columns keep their positions.
                        if (!string.IsNullOrEmpty(trimField))
                        {
                            switch (index)
                            {
                                case 0: data.ID = int.Parse(trimField); break;
                                case 1: data.Type = int.Parse(trimField); break;
                                case 2: data.gender = int.Parse(trimField); break;
                                case 3: data.Name = trimField; break;
                            }
                        }
                        ++index;
                    }

                    AddDynamicAnim(data.Type, data);
                }
            }
        }
		catch(Exception e)
		{
			// A parse failure stops the rest of the file; rows added before it stay in the table.
			Debug.LogError(e.ToString());
		}

	}

	public ArrayList GetThisTypeAnims(DynamincLoadAnimType curType)
	{
		int typeIndex = (int)curType;
		
		if( m_DynamicAnimArray.ContainsKey(typeIndex) )
		{
			// Returns the stored list itself, so any change the caller makes to it changes the
			// table.
			return m_DynamicAnimArray[typeIndex];
		}
		
		return null;
	}
	
	private void AddDynamicAnim(int type, DynamicAnimData anims)
	{
        // Rows with type 0, which include blank lines, are never stored.
        if (type == 0)
        {
            return;
        }
		if (m_DynamicAnimArray.ContainsKey(type))
		{
			m_DynamicAnimArray[type].Add(anims);
		}
		else
		{
			ArrayList animtionArray = new ArrayList();
			m_DynamicAnimArray.Add(type, animtionArray);
			m_DynamicAnimArray[type].Add(anims);
		}
	}
}
