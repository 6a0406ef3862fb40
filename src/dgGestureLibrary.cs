/*
 * Loads a song's rhythm XML into a queue of sections, each holding gestures timed relative to the
 * section start, and hands the sections out in time order. loadGesture parses Section and Key
 * nodes. Each gesture's type comes from its index attribute, or from bytes read off a network
 * buffer while count lasts. getSection dequeues the head section once the timer reaches its start
 * time, which loadGesture has already moved earlier by the section's duration. getInstance lazily
 * creates one shared instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;

using CFG = VP_ProtoCol;


public class dgGesture
{
	
	/// <summary>
	/// m_difficult is the tens digit of the key index; m_offsetTime is seconds after the section's
	/// StartTime attribute.
	/// </summary>
	public int 			m_difficult;	
	public float 		m_offsetTime;
	public GestureType 	m_type;
}

public class dgSection
{	
	public float 		m_startTime;
	public float 		m_duration;
	public ArrayList 	m_gestureList = new ArrayList();
	public dgSection(){}
}

public class dgGestureLibrary
{
	
	public int 			m_id;
	
	public Queue 		m_sectionQueue = new Queue();
	
	
	static dgGestureLibrary sInstance = null;
	public static dgGestureLibrary getInstance()
	{
		// Created on the first call; later calls return the same instance.
		if(sInstance == null)
		{
			sInstance = new dgGestureLibrary();
		}
		return sInstance;
	}	
	
    public void requestGestureFromServer()
    {
		int musicId = gStaticVarNew.instance.sMusicId;
		ProNetWorkMsg.ReqStartDance(musicId);//这个需要要服务器返回oneScroeInfo 所以把关于意境相关的都要随oneScroeInfo发送.		
    }
	
	/// <summary>
	/// Returns false on a MusicID mismatch or on any load or parse exception, which is logged. A
	/// failure after the queue is cleared leaves the queue empty or only partly filled.
	/// </summary>
	public bool loadGesture(int musicId,LorbeVioBuffer msg = null,int count = 0)
	{
		
		try
		{
			m_id = musicId;
			string m_file = GameData.instance.GetFileName(musicId);
			
			TextAsset asset = ResManager.Load("Configs/"+m_file+"_rhythm") as TextAsset ;
			
			string data = asset.text;
			
			m_sectionQueue.Clear();

    		
			XmlDocument doc = new XmlDocument();
			// With a null resolver, parsing fetches no external resources.
			doc.XmlResolver = null;
			doc.LoadXml(data);
			  
			if (m_id != int.Parse(doc.DocumentElement.Attributes["MusicID"].Value) )
			{
				return false;
			}
			XmlNodeList nodeList = doc.DocumentElement.ChildNodes;
			for (int i = 0; i < nodeList.Count; i++)
			{
				if(nodeList[i].Name.Equals("Section"))
				{						
					dgSection t_section		= new dgSection();					
					
					// The section's duration is GESTURE_DURATION_MIN plus the speed attribute
					// times GESTURE_DURATION_RATE.
					t_section.m_startTime	= float.Parse(nodeList[i].Attributes["StartTime"].Value, CultureInfo.InvariantCulture);					
					//-----------------------------------------------速度处理---Begin
					t_section.m_duration	= dgDefine.GESTURE_DURATION_MIN + 
											  float.Parse(nodeList[i].Attributes["speed"].Value, CultureInfo.InvariantCulture)
											  * dgDefine.GESTURE_DURATION_RATE;					
					//-----------------------------------------------速度处理---End
					
					foreach(XmlNode keyNode in nodeList[i].ChildNodes)
					{
						if( keyNode.Name.Equals("Key") )
						{
							dgGesture gesture 	= new dgGesture();
							gesture.m_offsetTime = float.Parse(keyNode.Attributes["StartTime"].Value, CultureInfo.InvariantCulture) - t_section.m_startTime;
							
							// For example, index 23 gives difficulty 2 and variant 3, which in
							// rhythm mode is kArrowLeft; other modes ignore the variant and pick
							// at random within difficulty 2. With a buffer and a positive count,
							// one byte is read per key and its variant is always used. Once count
							// reaches zero, the XML index takes over again.
							if(msg == null || count == 0){
								int index = int.Parse(keyNode.Attributes["index"].Value);								
								
								gesture.m_difficult = index/10;
								
								if(gStaticVarNew.instance.sDanceMode == DanceMode.kRhythm)//难度{1为Tap,2为十字平面,3为对角线(斜方向),4为X字(双目标)}
								{
									gesture.m_type = getGestureType(gesture.m_difficult,index%10);
								}else{
									gesture.m_type = getGestureType(gesture.m_difficult);
								}
							}else{
								count -- ;
								byte temp_index = 0;
								msg.getInt8(ref temp_index);
								
								gesture.m_difficult = temp_index /10 ;
								
								gesture.m_type = getGestureType(gesture.m_difficult,temp_index%10);

								
							}
													
							t_section.m_gestureList.Add(gesture);
						}
					}
					// Moving the start earlier by the duration hands the section out that long
					// ahead of its keys. StartTime 10 with duration 2 is dequeued at timer 8, and
					// the offsets were computed before this shift.
					t_section.m_startTime 	-= t_section.m_duration;
										
					m_sectionQueue.Enqueue(t_section);
				}
			}
		}catch(System.Exception e)
		{
		    	Debug.LogError(e.ToString());
				return false;
		}
		return true;
		
	}
	
	public dgSection getSection(float timer)
	{
		
		try 
		{
			// Returns at most one section per call, so several sections that are due at once come
			// out on successive calls.
			if(m_sectionQueue.Count > 0)
			{
				dgSection sec = m_sectionQueue.Peek() as dgSection ;
				if(sec != null && timer >= sec.m_startTime)
				{
					sec = m_sectionQueue.Dequeue() as dgSection;
					return sec;
				}
			}
		}catch(System.Exception e)
		{
			Debug.LogError (e.ToString ());
			return null;
		}
		return null;
		
	}
	private GestureType getGestureType(int m_difficult,int index = -1)
	{
		// A variant that is not listed falls back to a random type in the difficulty's range,
		// which relies on each group's enum values being contiguous. An unknown difficulty gives
		// kNone.
		switch (m_difficult)
		{
			case 1:
				if(index == 1)
				{
				  return GestureType.kTap;
				}else if(index == 2)
				{
				  return GestureType.kDoubleTap;
				}
				else if(index == 3)
				{
				  return GestureType.kTapEnding;
				}
				return (GestureType)Random.Range((int)GestureType.kTap,(int)GestureType.kDoubleTap + 1);
			case 2:
				if(index == 1)
				{
				   return  GestureType.kArrowRight;
				}
				else if (index == 2)
				{
				   return  GestureType.kArrowUp;
				}
				else if (index == 3)
				{
				   return  GestureType.kArrowLeft;
				}
				else if (index == 4)
				{
				   return  GestureType.kArrowDown;
				}
				return (GestureType)Random.Range((int)GestureType.kArrowRight, (int)GestureType.kArrowDown + 1);
			case 3:
				if(index == 1)
				{
				   return GestureType.kArrowUpRight;
				}
				else if(index == 2)
				{
				   return GestureType.kArrowUpLeft;
				}
				else if(index == 3)
				{
				   return GestureType.kArrowDownLeft;
				}
				else if(index == 4)
				{
				   return GestureType.kArrowDownRight;
				}
				
				return (GestureType)Random.Range((int)GestureType.kArrowUpRight, (int)GestureType.kArrowDownRight + 1);
			case 4:
				if(index == 1)
				{
				   return GestureType.kArrowDoubleUp;
				}else if (index == 2)
				{
				   return GestureType.kArrowDoubleDown;
				}else if (index == 3)
				{
				   return GestureType.kArrowDoubleSeparate;
				}else if (index == 4)
				{
				   return GestureType.kArrowDoubleMerge;
				}
				return (GestureType)Random.Range((int)GestureType.kArrowDoubleUp, (int)GestureType.kArrowDoubleMerge + 1);
			default:
				break;
		}
		return GestureType.kNone;
	}
}
