/*
 * Keeps private messages in memory, grouped by the other player's name, and persists them to a
 * per-account text file with one mail per line. getInstance creates the single instance and loads
 * the file on first use. receive adds mail, save writes it back, and the unreadMail property
 * tracks one unread mail.
 */
using System.IO;
using System.Collections.Generic;
using System;

/** 本地 私信相关 数据 保存逻辑
 *
 *  保存格式:
 *  id,type,senderName,content,timestamp,isRead
 */
public class csFriendLib
{
	/// <summary>
	/// Both load and save use this separator, so a name or content containing it splits into extra
	/// fields when read back.
	/// </summary>
	static char SPLIT_CHARACTER;

	static csFriendLib sInstance;
	public static csFriendLib getInstance()
	{
		if (sInstance == null)
		{
			sInstance = new csFriendLib();
			sInstance.load();
		}
		return sInstance;
	}
	public Dictionary<string, List<Mail>> m_mailDic = new Dictionary<string, List<Mail>>();
	/// <summary>
	/// save writes only the newest 50 mails of each sender; the in-memory lists are not trimmed.
	/// </summary>
	int MAX_SAVE_COUNT_PER_PLAYER = 50;

	public enum Type
	{
		kNone = 0,
		kSend,
		kReceive,

		kCount,
	}

	public class Mail
	{
		public UInt32 m_id;
		public Type m_type;
		public string m_senderName;
		public string m_content;
		public UInt32 m_ticker;
		public bool m_isRead;
	}

	csFriendLib()
	{
	}

	static string SAVE_FILE_NAME = "/FriendsMail.db";

	public bool load()
	{
		m_mailDic.Clear();

		string lFile = dLocalAccountList.getInstance().getSaveFolder() + SAVE_FILE_NAME;
		// Returns false only when no file exists. A parse failure inside the try clears everything
		// and deletes the file, yet the method still returns true.
		if (!File.Exists(lFile))
		{
			return false;
		}

		try {
		StreamReader session = File.OpenText(lFile);

		string aRecord = string.Empty;
		while ((aRecord = session.ReadLine()) != null)
		{
			string[] newAccount = aRecord.Split(SPLIT_CHARACTER);

			Mail mail = new Mail();
			mail.m_id = UInt32.Parse(newAccount[0]);
			mail.m_type = (Type)int.Parse(newAccount[1]);
			mail.m_senderName = newAccount[2];
			mail.m_content = newAccount[3];
			mail.m_ticker = UInt32.Parse(newAccount[4]);
			mail.m_isRead = int.Parse(newAccount[5])==1?true:false;

			if (!mail.m_isRead)
			{
				// Lines are read in file order, so the last unread line read becomes m_unreadMail.
				m_unreadMail = mail;
			}

			if (m_mailDic.ContainsKey(mail.m_senderName))
			{
				m_mailDic[mail.m_senderName].Add(mail);
			}
			else
			{
				List<Mail> tempMailList = new List<Mail>();
				tempMailList.Add(mail);
				m_mailDic.Add(mail.m_senderName, tempMailList);
			}
		}
		session.Close();

		} catch {
			m_mailDic.Clear();
			File.Delete(lFile);
		}
		return true;
	}
	public void save()
	{
		string lFile = dLocalAccountList.getInstance().getSaveFolder() + SAVE_FILE_NAME;

		// The old file is removed first, so an empty dictionary leaves no file on disk.
		if (File.Exists(lFile))
		{
			File.Delete(lFile);
		}
		if (m_mailDic.Count == 0)
		{
			return;
		}
		StreamWriter session = File.CreateText(lFile);

		foreach (List<Mail> mailList in m_mailDic.Values)
		{
			// Skips the oldest entries beyond the cap. With 60 mails, i starts at 10 and indices
			// 10 to 59 are written.
			int i = mailList.Count<=MAX_SAVE_COUNT_PER_PLAYER?0:mailList.Count - MAX_SAVE_COUNT_PER_PLAYER;
			while (i < mailList.Count)
			{
				var mail = mailList[i++];
				session.WriteLine(mail.m_id.ToString() + SPLIT_CHARACTER + ((int)mail.m_type) + SPLIT_CHARACTER + mail.m_senderName + SPLIT_CHARACTER + mail.m_content + SPLIT_CHARACTER + mail.m_ticker + SPLIT_CHARACTER + (mail.m_isRead?1:0));
			}
		}
		session.Flush();
		session.Close();
	}

	/// 收私信
	public Mail receive(UInt32 id, Type type, string sender, string content, UInt32 time, bool isRead = false)
	{
		Mail mail = new Mail();
		mail.m_id = id;
		mail.m_type = type;
		mail.m_senderName = sender;
		mail.m_content = content;
		mail.m_ticker = time;
		mail.m_isRead = isRead;

		if (!mail.m_isRead)
		{
			// A new unread mail always replaces the tracked one, even when older unread mail
			// exists.
			m_unreadMail = mail;
		}

		if (m_mailDic.ContainsKey(mail.m_senderName))
		{
			m_mailDic[mail.m_senderName].Add(mail);
		}
		else
		{
			List<Mail> tempMailList = new List<Mail>();
			tempMailList.Add(mail);
			m_mailDic.Add(mail.m_senderName, tempMailList);
		}
		return mail;
	}

	Mail m_unreadMail;
	public Mail unreadMail
	{
		get
		{
			return m_unreadMail;
		}
		set
		{
			m_unreadMail = value;
			if (m_unreadMail == null)
			{
				foreach (string key in m_mailDic.Keys)
				{
					foreach (Mail mail in m_mailDic[key])
					{
						if (!mail.m_isRead)
						{
							m_unreadMail = mail;
							return;
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// True when any mail in this sender's list is unread, whether it was sent or received.
	/// </summary>
	public bool isUnread(string sender)
	{
		if (m_mailDic.ContainsKey(sender))
		{
			List<Mail> mailList = m_mailDic[sender];
			for (int i = mailList.Count - 1; i >= 0; i--)
			{
				if (!mailList[i].m_isRead)
				{
					return true;
				}
			}
		}
		return false;
	}
}
