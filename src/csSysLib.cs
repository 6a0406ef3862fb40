/*
 * Keeps system mail keyed by id and persists it to a comma-separated file in the account's save
 * folder. Times are written as Unix seconds and held as local DateTime values. receive converts on
 * arrival, load and save convert from and to the file, and delete also asks the server to remove
 * the mail.
 */
using System;
using System.IO;
using System.Collections.Generic;

public class csSysLib
{
	static csSysLib sInstance;
	public static csSysLib getInstance()
	{
		if (sInstance == null)
		{
			sInstance = new csSysLib();
			sInstance.load();
		}
		return sInstance;
	}
	public Dictionary<UInt32, Mail> m_mailDic = new Dictionary<UInt32, Mail>();

	public class Mail
	{
		public UInt32 m_id;
		public string m_content;
		public DateTime m_dateTime;
		public UInt32 m_itemId;
		public bool m_isRead;
	}

	csSysLib()
	{
	}

	/// <summary>
	/// Content may contain commas: load takes the id first and the last three fields from the end.
	/// </summary>
	static char ITEM_SPLIT_CHARACTER = ',';
	static string SAVE_FILE_NAME = "/SysMail.db";

	public bool load()
	{
		m_mailDic.Clear();

		string lFile = dLocalAccountList.getInstance().getSaveFolder() + SAVE_FILE_NAME;
		if (!File.Exists(lFile))
		{
			return false;
		}

		StreamReader session = File.OpenText(lFile);

		string aRecord = string.Empty;
		while ((aRecord = session.ReadLine()) != null)
		{
			string[] newAccount = aRecord.Split(ITEM_SPLIT_CHARACTER);
			int last = newAccount.Length - 1;

			Mail mail = new Mail();
			mail.m_id = UInt32.Parse(newAccount[0]);
			// For example, the line "7,a,b,99,3,False" splits into 6 parts and last is 5. Content
			// joins parts 1 and 2 as "a,b", the time is part 3, the item id part 4 and the read
			// flag part 5.
			mail.m_content = string.Join(ITEM_SPLIT_CHARACTER.ToString(), newAccount, 1, last - 3);
			mail.m_dateTime = (new System.DateTime(1970, 1, 1, 0, 0, 0)).AddSeconds(int.Parse(newAccount[last - 2])).ToLocalTime();//C# DateTime 格式化
			mail.m_itemId = UInt32.Parse(newAccount[last - 1]);
			mail.m_isRead = bool.Parse(newAccount[last]);//C# cast String To Bool

			// A repeated id in the file throws from Dictionary.Add, and nothing here catches it.
			m_mailDic.Add(mail.m_id, mail);
		}
		session.Close();

		return true;
	}
	public void save()
	{
		string lFile = dLocalAccountList.getInstance().getSaveFolder() + SAVE_FILE_NAME;

		// CreateText overwrites the whole file, and an empty dictionary still leaves an empty
		// file.
		StreamWriter session = File.CreateText(lFile);

		foreach (Mail mail in m_mailDic.Values)
		{
			session.WriteLine(mail.m_id.ToString() + ITEM_SPLIT_CHARACTER + mail.m_content + ITEM_SPLIT_CHARACTER +
				mail.m_dateTime.ToUniversalTime().Subtract(new DateTime(1970, 1, 1, 0, 0, 0)).TotalSeconds.ToString("0") + ITEM_SPLIT_CHARACTER +
				mail.m_itemId.ToString() + ITEM_SPLIT_CHARACTER + mail.m_isRead.ToString());
		}
		session.Flush();
		session.Close();
	}

	/// 收系统邮件
	public void receive(UInt32 id, string content, UInt32 time, UInt32 itemId, bool isRead = false)
	{
		Mail mail = new Mail();
		mail.m_id = id;
		mail.m_content = content;
		mail.m_dateTime = (new System.DateTime(1970, 1, 1, 0, 0, 0)).AddSeconds(time).ToLocalTime();
		mail.m_itemId = itemId;
		mail.m_isRead = isRead;

		m_mailDic.Add(mail.m_id, mail);
	}

	/// 删系统邮件
	public bool delete(UInt32 id)
	{
		if (m_mailDic.ContainsKey(id))
		{
			m_mailDic.Remove(id);
			ProNetWorkMsg.ReqDeleteMail((int)id);
		}
		return false;
	}
}
