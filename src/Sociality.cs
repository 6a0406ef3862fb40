///////////////////////////////////////////////////////////////
// Sociality: readers of the friend-list messages into the local Role.
//
// Layouts, as LorbeVioBuffer reads them: u8/u16/u32/i32 and f64 (a double) little-endian, str a
// u16 byte count then that many UTF-8 bytes. Each record holds the fields of its class
// (SocialityInfo.cs) in the order the class declares them:
//
//   SocialityRecord  = i32 iconId, u32 guid, str name, u8 level, i32 relation, str tips, u8 online,
//                      u8 sex, u32 attention, u32 passedTime, i32 dancedTime, i32 lastOfflineTime
//                      (relation: bit flags 1 follow, 2 fan, 4 recent chat, 8 recent dance;
//                       online 1/0; lastOfflineTime a past time in Unix seconds)
//   NearRecord       = i32 iconId, u32 guid, str name, u8 level, f64 distance, u32 attention,
//                      u8 sex, str tips
//   IntroduceRecord  = i32 iconId, u32 guid, str name, u8 level, str tips, u8 sex, u32 attention
//
//   200 SMSG_SOCIALITY_LIST          u16 n, n × SocialityRecord      (replaces Role.SocialityDic)
//   203 SMSG_SOCIALITY_PLAYERLOGIN   SocialityRecord                 (adds or replaces that player)
//   204 SMSG_SOCIALITY_PLAYERLOGOUT  u32 guid, i32 lastOfflineTime   (marks that player offline)
//   206 SMSG_NEARFRIEND_LIST         u16 n, n × NearRecord           (replaces Role.nearFriendList)
//   202 SMSG_UPDATE_ATTENTION        SocialityRecord                 (adds or replaces that player)
//   208 SMSG_DELETE_ATTENTION        str name                        (clears the follow flag)
//   209 SMSG_INTRODUCE_FRIEND_LIST   u16 n, n × IntroduceRecord      (replaces Role.introduceFriendDic)
//   210 SMSG_ADD_INTRODUCE_FRIEND    IntroduceRecord                 (adds or replaces that player)
//   211 SMSG_DEL_INTRODUCE_FRIEND    str name                        (removes that player)
//
// The dictionaries are keyed by player name, as their readers look players up.
///////////////////////////////////////////////////////////////

public class Sociality
{
	public static void Handle_Sociality_List(ref LorbeVioBuffer msg, ref Role role)
	{
		ushort count = 0;
		msg.getUInt16(ref count);
		role.SocialityDic.Clear();
		for (int i = 0; i < count; i++)
		{
			SocialityInfo info = ReadSocialityInfo(msg);
			role.SocialityDic[info.name] = info;
		}
		UpdateSocialityList();
	}

	public static void Handle_Sociality_PlayerLogin(ref LorbeVioBuffer msg, ref Role role)
	{
		SocialityInfo info = ReadSocialityInfo(msg);
		role.SocialityDic[info.name] = info;
		UpdateSocialityList();
	}

	public static void Handle_Sociality_PlayerLogout(ref LorbeVioBuffer msg, ref Role role)
	{
		uint guid = 0;
		int lastOfflineTime = 0;
		msg.getUInt32(ref guid);
		msg.getInt32(ref lastOfflineTime);
		foreach (SocialityInfo info in role.SocialityDic.Values)
		{
			if (info.guid == guid)
			{
				info.online = 0;
				info.lastOfflineTime = lastOfflineTime;
			}
		}
		UpdateSocialityList();
	}

	public static void Handle_Sociality_Near_List(ref LorbeVioBuffer msg, ref Role role)
	{
		ushort count = 0;
		msg.getUInt16(ref count);
		role.nearFriendList.Clear();
		for (int i = 0; i < count; i++)
		{
			NearSocialityInfo info = new NearSocialityInfo();
			msg.getInt32(ref info.iconId);
			msg.getUInt32(ref info.guid);
			msg.getString(ref info.name);
			msg.getInt8(ref info.level);
			msg.getDouble(ref info.distance);
			msg.getUInt32(ref info.attention);
			msg.getInt8(ref info.sex);
			msg.getString(ref info.tips);
			role.nearFriendList.Add(info);
		}
		UpdateSocialityList();
	}

	// The same record as a login's: added or replaced.
	public static void Handle_Sociality_Attention_Update(ref LorbeVioBuffer msg, ref Role role)
	{
		Handle_Sociality_PlayerLogin(ref msg, ref role);
	}

	/// <summary>
	/// Only the follow flag goes; a player with no relation left leaves the list.
	/// </summary>
	public static void Handle_Sociality_Attention_Delete(ref LorbeVioBuffer msg, ref Role role)
	{
		string name = string.Empty;
		msg.getString(ref name);
		if (role.SocialityDic.ContainsKey(name))
		{
			SocialityInfo info = role.SocialityDic[name];
			info.relation &= ~(int)CreateSocialityList.SocialityRelation.SR_Attention;
			if (info.relation == 0)
			{
				role.SocialityDic.Remove(name);
			}
		}
		UpdateSocialityList();
	}

	public static void Handle_Introduce_List(ref LorbeVioBuffer msg, ref Role role)
	{
		ushort count = 0;
		msg.getUInt16(ref count);
		role.introduceFriendDic.Clear();
		for (int i = 0; i < count; i++)
		{
			IntroduceSocialityInfo info = ReadIntroduceInfo(msg);
			role.introduceFriendDic[info.name] = info;
		}
		UpdateSocialityList();
	}

	public static void Handle_Add_Introduce(ref LorbeVioBuffer msg, ref Role role)
	{
		IntroduceSocialityInfo info = ReadIntroduceInfo(msg);
		role.introduceFriendDic[info.name] = info;
		UpdateSocialityList();
	}

	public static void Handle_Del_Introduce(ref LorbeVioBuffer msg, ref Role role)
	{
		string name = string.Empty;
		msg.getString(ref name);
		role.introduceFriendDic.Remove(name);
		UpdateSocialityList();
	}

	static SocialityInfo ReadSocialityInfo(LorbeVioBuffer msg)
	{
		SocialityInfo info = new SocialityInfo();
		msg.getInt32(ref info.iconId);
		msg.getUInt32(ref info.guid);
		msg.getString(ref info.name);
		msg.getInt8(ref info.level);
		msg.getInt32(ref info.relation);
		msg.getString(ref info.tips);
		msg.getInt8(ref info.online);
		msg.getInt8(ref info.sex);
		msg.getUInt32(ref info.attention);
		msg.getUInt32(ref info.passedTime);
		msg.getInt32(ref info.dancedTime);
		msg.getInt32(ref info.lastOfflineTime);
		return info;
	}

	static IntroduceSocialityInfo ReadIntroduceInfo(LorbeVioBuffer msg)
	{
		IntroduceSocialityInfo info = new IntroduceSocialityInfo();
		msg.getInt32(ref info.iconId);
		msg.getUInt32(ref info.guid);
		msg.getString(ref info.name);
		msg.getInt8(ref info.level);
		msg.getString(ref info.tips);
		msg.getInt8(ref info.sex);
		msg.getUInt32(ref info.attention);
		return info;
	}

	/// <summary>
	/// The social list panel, when it is open, shows the new state.
	/// </summary>
	static void UpdateSocialityList()
	{
		if (CreateSocialityList.instance != null)
		{
			CreateSocialityList.instance.UpdateSocialityList();
		}
	}
}
