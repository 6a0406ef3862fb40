// Stand-in for the game's servers: friends, chat and mail. Chat and mail go between the connected players; each
// character's follows (and its last mails and dances with others) are kept in World's roles, and the friend lists
// go out in the layouts the client's Sociality reads (src/Sociality.cs).
using System;
using System.Collections.Generic;

namespace GameServer
{
	public sealed partial class Session
	{
		const byte MAIL_FRIEND_REQUEST = 1;     // TQ_mail_type.FRIEND_REQUEST, the one mail type the client takes
		const int MAX_RECOMMENDED = 20;         // players in the recommended list
		const byte CHAT_ROOM = 1, CHAT_SERVER = 4, CHAT_INTERECTIVE = 7;     // csLobbyLib.Type

		// Relation bits of a SocialityRecord, as CreateSocialityList.SocialityRelation has them.
		const int SR_ATTENTION = 1, SR_FANS = 2, SR_RECENTLY_CHAT = 4, SR_RECENTLY_DANCE = 8;

		// u8 type (csLobbyLib.Type), str text -> SMSG_CHAT u8 type, u32 sender guid, str sender name, str text to
		// the players the line is for, the sender too (the game shows his line once it comes back): a room line
		// to the room (Rooms.cs), a server loudspeaker to everyone, an interaction to the sender's room or
		// else his channel's lobby, any other (channel, channel loudspeaker) to his channel.
		static void Chat(Session s, Packet p)
		{
			Role r = s.Playing;
			byte type = p.ReadU8();
			string text = p.ReadStr();
			if (r == null)
				return;
			s.m_server.Log("game: chat " + type + " from " + r.Name + ": " + text);
			Packet line = new Packet(Op.SMSG_CHAT).U8(type).U32(r.Guid).Str(r.Name).Str(text);
			foreach (Session other in s.m_world.Online)
			{
				if (other.Playing != null && (other == s || s.Reaches(other, type)))
					other.Send(line);
			}
		}

		// Whether a chat line of that type from this player reaches the other one.
		bool Reaches(Session other, byte type)
		{
			bool sameRoom = m_room != null && other.m_room == m_room;
			if (type == CHAT_ROOM)
				return sameRoom;
			if (type == CHAT_SERVER)
				return true;
			if (type == CHAT_INTERECTIVE && m_room != null)
				return sameRoom;
			if (type == CHAT_INTERECTIVE)
				return other.m_room == null && other.Channel == Channel;
			return other.Channel == Channel;
		}

		// u32 guid, str text -> SMSG_SYSTEM_MAIL u32 sender guid, u8 friend request, str sender name, str text,
		// u32 time, i32 0 to that player, when connected. Both now count each other as recently chatted.
		static void SendMail(Session s, Packet p)
		{
			Role r = s.Playing;
			uint guid = p.ReadU32();
			string text = p.ReadStr();
			Role to = s.m_world.FindRole(guid);
			if (r == null || to == null || to == r)
				return;
			uint now = World.Now();
			r.MailedAt[to.Guid] = now;
			to.MailedAt[r.Guid] = now;
			Session online = s.OnlineSession(to);
			s.m_server.Log("game: mail from " + r.Name + " to " + to.Name + (online == null ? " (offline, dropped)" : "") + ": " + text);
			if (online != null)
				online.Send(new Packet(Op.SMSG_SYSTEM_MAIL).U32(r.Guid).U8(MAIL_FRIEND_REQUEST).Str(r.Name).Str(text).U32(now).I32(0));
		}

		// str name -> SMSG_UPDATE_ATTENTION with the followed player's record, and SMSG_DEL_INTRODUCE_FRIEND str name
		// (he leaves the recommended players); he, when connected, gets the follower's record (now a fan).
		static void Follow(Session s, Packet p)
		{
			Role r = s.Playing;
			Role to = s.FindRoleByName(p.ReadStr());
			if (r == null || to == null || to == r)
				return;
			if (!r.Follows.ContainsKey(to.Guid))
				r.Follows[to.Guid] = World.Now();
			s.m_server.Log("game: " + r.Name + " follows " + to.Name);
			s.Send(s.Record(new Packet(Op.SMSG_UPDATE_ATTENTION), r, to));
			s.Send(new Packet(Op.SMSG_DEL_INTRODUCE_FRIEND).Str(to.Name));
			Session online = s.OnlineSession(to);
			if (online != null)
				online.Send(s.Record(new Packet(Op.SMSG_UPDATE_ATTENTION), to, r));
		}

		// str name -> SMSG_DELETE_ATTENTION str name, and SMSG_ADD_INTRODUCE_FRIEND with his recommended record (he is
		// recommended again); he, when connected, gets the former follower's record without the fan bit.
		static void Unfollow(Session s, Packet p)
		{
			Role r = s.Playing;
			string name = p.ReadStr();
			Role to = s.FindRoleByName(name);
			if (r == null || to == null)
				return;
			r.Follows.Remove(to.Guid);
			s.m_server.Log("game: " + r.Name + " stops following " + to.Name);
			s.Send(new Packet(Op.SMSG_DELETE_ATTENTION).Str(name));
			s.Send(s.Recommended(new Packet(Op.SMSG_ADD_INTRODUCE_FRIEND), to));
			Session online = s.OnlineSession(to);
			if (online != null)
				online.Send(s.Record(new Packet(Op.SMSG_UPDATE_ATTENTION), to, r));
		}

		// The character is in the world (after SMSG_ENTER_LEVEL): its friend list, the recommended players, and to
		// each connected player who has it in his list, its login.
		void SocialEnter(Role r)
		{
			if (!m_world.Online.Contains(this))
				m_world.Online.Add(this);
			List<Role> related = new List<Role>(), recommended = new List<Role>();
			foreach (Account a in m_world.Accounts.Values)
			{
				if (a.Role == null || a.Role == r)
					continue;
				if (Relation(r, a.Role) != 0)
					related.Add(a.Role);
				if (!r.Follows.ContainsKey(a.Role.Guid) && recommended.Count < MAX_RECOMMENDED)
					recommended.Add(a.Role);
			}
			Packet list = new Packet(Op.SMSG_SOCIALITY_LIST).U16((ushort)related.Count);
			foreach (Role other in related)
				Record(list, r, other);
			Send(list);
			Packet introduce = new Packet(Op.SMSG_INTRODUCE_FRIEND_LIST).U16((ushort)recommended.Count);
			foreach (Role other in recommended)
				Recommended(introduce, other);
			Send(introduce);
			foreach (Session other in m_world.Online.ToArray())
			{
				Role o = other.Playing;
				if (other != this && o != null && Relation(o, r) != 0)
					other.Send(Record(new Packet(Op.SMSG_SOCIALITY_PLAYERLOGIN), o, r));
			}
		}

		// The connection closes or logs out: SMSG_SOCIALITY_PLAYERLOGOUT u32 guid, i32 time to each connected
		// player who has the character in his list.
		void SocialLeave()
		{
			if (!m_world.Online.Remove(this))
				return;
			Role r = Playing;
			if (r == null)
				return;
			r.LastOffline = World.Now();
			foreach (Session other in m_world.Online.ToArray())
			{
				Role o = other.Playing;
				if (o != null && Relation(o, r) != 0)
					other.Send(new Packet(Op.SMSG_SOCIALITY_PLAYERLOGOUT).U32(r.Guid).I32((int)r.LastOffline));
			}
		}

		// A room starts its dance: each dancer's last dance with each other one is now (SR_RECENTLY_DANCE), and
		// each gets the others' records (SMSG_SOCIALITY_PLAYERLOGIN adds or replaces a player of his list).
		static void DancedTogether(List<Session> dancers)
		{
			uint now = World.Now();
			foreach (Session a in dancers)
			{
				foreach (Session b in dancers)
				{
					if (a == b || a.Playing == null || b.Playing == null)
						continue;
					a.Playing.DancedAt[b.Playing.Guid] = now;
					a.Send(a.Record(new Packet(Op.SMSG_SOCIALITY_PLAYERLOGIN), a.Playing, b.Playing));
				}
			}
		}

		// SocialityRecord (src/Sociality.cs) of `other` as `self` sees him: i32 icon, u32 guid, str name, u8 level,
		// i32 relation, str tips, u8 online, u8 sex, u32 followers, u32 time he followed self (0 = not a fan),
		// i32 time of their last dance, i32 time he last went offline.
		Packet Record(Packet p, Role self, Role other)
		{
			uint fanSince, dancedAt;
			other.Follows.TryGetValue(self.Guid, out fanSince);
			self.DancedAt.TryGetValue(other.Guid, out dancedAt);
			return p.I32((int)other.Portrait).U32(other.Guid).Str(other.Name).U8(other.Level).I32(Relation(self, other)).Str(other.Tips)
				.U8(OnlineSession(other) != null ? (byte)1 : (byte)0).U8(other.Sex).U32(Fans(other)).U32(fanSince).I32((int)dancedAt)
				.I32((int)other.LastOffline);
		}

		// IntroduceRecord (src/Sociality.cs): i32 icon, u32 guid, str name, u8 level, str tips, u8 sex, u32 followers.
		Packet Recommended(Packet p, Role other)
		{
			return p.I32((int)other.Portrait).U32(other.Guid).Str(other.Name).U8(other.Level).Str(other.Tips).U8(other.Sex).U32(Fans(other));
		}

		static int Relation(Role self, Role other)
		{
			int relation = 0;
			if (self.Follows.ContainsKey(other.Guid))
				relation |= SR_ATTENTION;
			if (other.Follows.ContainsKey(self.Guid))
				relation |= SR_FANS;
			if (self.MailedAt.ContainsKey(other.Guid))
				relation |= SR_RECENTLY_CHAT;
			if (self.DancedAt.ContainsKey(other.Guid))
				relation |= SR_RECENTLY_DANCE;
			return relation;
		}

		// How many characters follow r (the lists' "popularity").
		uint Fans(Role r)
		{
			uint n = 0;
			foreach (Account a in m_world.Accounts.Values)
			{
				if (a.Role != null && a.Role.Follows.ContainsKey(r.Guid))
					n++;
			}
			return n;
		}

		Session OnlineSession(Role r)
		{
			foreach (Session s in m_world.Online)
			{
				if (s.Playing == r)
					return s;
			}
			return null;
		}

		Role FindRoleByName(string name)
		{
			foreach (Account a in m_world.Accounts.Values)
			{
				if (a.Role != null && a.Role.Name == name)
					return a.Role;
			}
			return null;
		}
	}
}
