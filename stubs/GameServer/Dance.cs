// Stand-in for the game's servers: a room's dance (the start, the hits and scores passed between the dancers, the
// finish and its ranking), the dating mode's choices and the social moves between two characters. Everything is
// taken from what the clients send; the room and its members are Rooms.cs's.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace GameServer
{
	public sealed partial class Session
	{
		int m_danceScore;           // the last score and team score the player sent in this dance
		int m_danceTeamScore;
		bool m_danceFinished;       // CMSG_FINISH_A_DANCE_MULTI came

		/// <summary>The room's dance starts: the members' rooms lock (SMSG_ROOM_START, sent before) and the settings'
		/// dance_start_delay seconds later every member gets SMSG_AUTO_START_DANCE i32 music, u8 mode, i32 stage (a
		/// row of the client's Configs/background, the settings' dance_stage).</summary>
		void BeginDance(Room room)
		{
			foreach (Session m in room.Members)
			{
				m.m_danceScore = m.m_danceTeamScore = 0;
				m.m_danceFinished = false;
			}
			Packet start = new Packet(Op.SMSG_AUTO_START_DANCE).I32((int)room.Music).U8(room.Mode).I32(m_world.Settings.Int("dance_stage"));
			room.Countdown = new Timer(delegate
			{
				lock (m_world)
				{
					foreach (Session m in room.Dancing ? room.Members.ToArray() : new Session[0])
					{
						try
						{
							m.Send(start);
						}
						catch (IOException)
						{
							// its connection is closing: its session leaves the room (this is no handler's thread)
						}
						catch (ObjectDisposedException)
						{
						}
					}
				}
			}, null, Math.Max(0, m_world.Settings.Int("dance_start_delay")) * 1000, Timeout.Infinite);
		}

		// u8 hit (a judgement, or a direction 1-4 in romantic mode), i32 score, i32 team score, u8 channel (1 a
		// judged hit and its score, 0 a romantic direction) -> to the others still dancing SMSG_RHYTHM_HIT i32 guid,
		// u8 hit, u8 channel, and for a judged hit SMSG_MY_SCORE i32 guid, i32 score, i32 team score
		static void RhythmHit(Session s, Packet p)
		{
			byte hit = p.ReadU8();
			int score = p.ReadI32(), team = p.ReadI32();
			byte channel = p.ReadU8();
			Room room = s.m_room;
			if (room == null || !room.Dancing)
				return;
			int guid = (int)s.Playing.Guid;
			Packet relay = new Packet(Op.SMSG_RHYTHM_HIT).I32(guid).U8(hit).U8(channel);
			Packet scores = null;
			if (channel == 1)
			{
				s.m_danceScore = score;
				s.m_danceTeamScore = team;
				scores = new Packet(Op.SMSG_MY_SCORE).I32(guid).I32(score).I32(team);
			}
			foreach (Session m in room.Members.ToArray())
			{
				if (m == s || m.m_danceFinished)      // one who finished is back in the waiting room
					continue;
				m.Send(relay);
				if (scores != null)
					m.Send(scores);
			}
		}

		// i64 exp, i64 coins the dance gave -> SMSG_SELF_ABSTRACT_INFO with the new totals, then as on entering the
		// room the player's own unit (back in the waiting room, the client rebuilds its member list on it) and the
		// master (whose title the unit's name label overwrote). When every member has finished, the dance is over:
		// the ranking goes to the log and the room counts down again.
		static void FinishMultiDance(Session s, Packet p)
		{
			long exp = p.ReadI64(), coins = p.ReadI64();
			Role r = s.Playing;
			Room room = s.m_room;
			if (r == null || room == null || !room.Dancing || s.m_danceFinished)
				return;
			s.m_danceFinished = true;
			r.Exp += Math.Max(0, exp);
			r.BGold += Math.Max(0, coins);
			s.m_server.Log("game: " + r.Name + " finished the dance of room " + room.Id + ": score " + s.m_danceScore + ", exp +" + exp + ", coins +" + coins);
			Settings set = s.m_world.Settings;
			s.Send(new Packet(Op.SMSG_SELF_ABSTRACT_INFO).U8((byte)set.Int("bag_extension")).U8((byte)set.Int("wish_max")).U8(r.Level)
				.I64(r.Exp).U8(r.Sex).U32(r.Portrait).U32(0).U32(0).I64(r.Gold).I64(r.BGold));
			s.Send(Unit(r, room.Ready.Contains(r.Guid), true, room.Members.IndexOf(s)));
			s.Send(new Packet(Op.SMSG_ROOM_MASTER).U32(room.Master.Playing.Guid));
			s.EndDanceIfAllFinished(room);
		}

		/// <summary>The dance is over once every member left has finished (Rooms.cs calls it when one leaves).</summary>
		void EndDanceIfAllFinished(Room room)
		{
			if (!room.Dancing || room.Members.Count == 0 || room.Members.Any(m => !m.m_danceFinished))
				return;
			room.Dancing = false;
			int rank = 0;
			m_server.Log("game: room " + room.Id + " ends its dance: " + string.Join(", ", Ranking(room.Members).Select(m => ++rank + ". " + m.Playing.Name + " " + m.m_danceScore)));
			RestartCountdown(room);
			ToRoom(room, new Packet(Op.SMSG_ROOM_LEFT_TIME).I32(SecondsLeft(room)));
		}

		// The dancers by their last score, the highest first (the earlier member first on a tie).
		static List<Session> Ranking(List<Session> dancers)
		{
			return dancers.OrderByDescending(m => m.m_danceScore).ToList();
		}

		// u32 chosen guid (dating mode) -> SMSG_I_CHOOSE_U_DATE_MODE u32 chooser, u32 chosen to the room
		static void ChooseDatePartner(Session s, Packet p)
		{
			uint chosen = p.ReadU32();
			Room room = s.m_room;
			if (room == null || !room.Dancing || room.Mode != 3 || room.Members.Find(m => m.Playing.Guid == chosen) == null)
				return;
			s.m_server.Log("game: " + s.Playing.Name + " chooses " + chosen + " in room " + room.Id);
			ToRoom(room, new Packet(Op.SMSG_I_CHOOSE_U_DATE_MODE).U32(s.Playing.Guid).U32(chosen));
		}

		// u32 target guid, i32 move, u8 type (1 alone, 2 together) -> SMSG_SOCIAL_ANIMATION u32 from, u32 to,
		// i32 move, u8 type to everyone who sees both: the room, or the channel's lobby
		static void SocialAnimation(Session s, Packet p)
		{
			uint to = p.ReadU32();
			int move = p.ReadI32();
			byte type = p.ReadU8();
			Role r = s.Playing;
			if (r == null)
				return;
			List<Session> seeing = s.m_room != null ? s.m_room.Members : s.Lobby(s.Channel);
			if (seeing.Find(m => m.Playing.Guid == to) == null || (s.m_room != null && s.m_room.Dancing))
				return;
			s.m_server.Log("game: " + r.Name + " plays social move " + move + " with " + to);
			Packet played = new Packet(Op.SMSG_SOCIAL_ANIMATION).U32(r.Guid).U32(to).I32(move).U8(type);
			foreach (Session m in seeing.ToArray())
				m.Send(played);
		}
	}
}
