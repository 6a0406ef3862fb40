/*
 * Holds chat messages in memory, one list per message type, each capped at RESERVE_MAX_COUNT.
 * receive appends a message to its own list. Server, special-channel and interactive messages are
 * also added to the channel or room list of the current scene. msgList hands out the live lists.
 */
using System;
using System.Collections.Generic;

/** 本地 大厅消息相关 数据 保存逻辑
 *
 *  保存格式:
 *  type,guid,fromName,content
 */
public class csLobbyLib
{
	static csLobbyLib sInstance;
	/// <summary>
	/// initMsg creates a list for every Type. receive indexes the kChannel and kRoom lists
	/// directly, so those lists must exist; clearAll recreates them empty.
	/// </summary>
	public static csLobbyLib getInstance()
	{
		if (sInstance == null)
		{
			sInstance = new csLobbyLib();
			sInstance.initMsg();
		}
		return sInstance;
	}
	Dictionary<Type, List<Message>> m_msgDic = new Dictionary<Type, List<Message>>();
	public static int RESERVE_MAX_COUNT = 300;

	public enum Type
	{
		kNone = 0,
		kRoom,
		kPrivate,
		kChannel,
		kServer,
		kBand,
		kSpecialChannel,	// 特殊频道——喇叭优惠
		kInterective,		// 系统通知——“推荐好友”、“发送邮件”、“发送私信”

		kCount,
	}

	public class Message
	{
		// <type, gid, fromName, content>
		public Type m_type;
		public UInt32 m_guid;
		public string m_fromName;
		public string m_content;
	}

	csLobbyLib()
	{
	}

	void initMsg()
	{
		for (int i = 0; i < (int)Type.kCount;++i )
		{
			m_msgDic[(Type)i] = new List<Message>();
		}
	}

	public void receive(Type type, UInt32 guid, string fromName, string content)
	{
		Message msg = new Message();
		msg.m_type = type;
		msg.m_guid = guid;
		msg.m_fromName = fromName;
		msg.m_content = content;

		if (m_msgDic.ContainsKey(msg.m_type))
		{
			m_msgDic[msg.m_type].Add(msg);
		}
		else
		{
			List<Message> tempMsgList = new List<Message>();
			tempMsgList.Add(msg);
			m_msgDic.Add(msg.m_type, tempMsgList);
		}

		// The copy goes to kChannel in the lobby and to kRoom in the waiting room; in any other
		// scene the message is kept only under its own type.
		if (type == Type.kServer || type == Type.kSpecialChannel || type == Type.kInterective)
		{
			if (SceManager.sInstance.curScene == _enScene.GameLabby)
			{
				m_msgDic[Type.kChannel].Add(msg);
			}
			else if (SceManager.sInstance.curScene == _enScene.WaitingRoom)
			{
				m_msgDic[Type.kRoom].Add(msg);
			}
		}

		// Only the message's own list is trimmed, oldest first, so the 301st message drops index
		// 0. The copied channel or room list is not trimmed here.
		while (m_msgDic[msg.m_type].Count > RESERVE_MAX_COUNT)
		{
			m_msgDic[msg.m_type].RemoveAt(0);
		}
	}

	public void clearAll()
	{
		m_msgDic.Clear();
		initMsg();
	}
	public void clear(Type type)
	{
		m_msgDic[type].Clear();
	}

	public List<Message> msgList(Type type)
	{
		if (m_msgDic.ContainsKey(type))
		{
			return m_msgDic[type];
		}
		// An unknown type gets a fresh list that is not stored, so adding to it changes nothing.
		return new List<Message>();
	}
}
