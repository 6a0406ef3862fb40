// Stand-in for the game's servers: channels and dance rooms. Every connected player is in a channel (the
// settings' channel after login); in it he sees the rooms' list, creates or joins a room, and in the room
// readies, holds, changes the song, invites, kicks, swaps romantic teams and starts. The answers are computed
// from the requests and the rooms in World.Rooms; what follows the start (the dance) is not here.
using System;
using System.Collections.Generic;
using System.Threading;

namespace GameServer
{
	/// <summary>A waiting room: its members in the order they came, the first the master at the start.</summary>
	public sealed class Room
	{
		public const int MaxMembers = 6;
		public const int Teams = 3;         // romantic mode: three couples

		public int Id;
		public string Name;
		public byte Mode;                   // 1 hot dance, 2 romantic, 3 date
		public uint Music;
		public int Channel;
		public uint CreateTime;
		public Session Master;
		public readonly List<Session> Members = new List<Session>();
		public readonly HashSet<uint> Ready = new HashSet<uint>();
		public readonly uint[,] Couples = new uint[Teams, 2];   // romantic teams: [team, 0] male, [team, 1] female guid
		public bool Dancing;
		public DateTime StartAt;            // when the countdown ends and the room starts by itself
		public Timer Countdown;
	}

	public sealed partial class Session
	{
		int m_channel;          // 0 until the player switches: then the settings' channel
		Room m_room;            // the room the player is in
		Room m_invitedTo;       // the room of the last invitation he got

		int Channel
		{
			get { return m_channel != 0 ? m_channel : m_world.Settings.Int("channel"); }
		}

		// The channel groups the client's ChannelGroup table has, from the settings' channel_groups
		// (group:channels, ...): a channel id is group*100 + index.
		int ChannelsInGroup(int group)
		{
			foreach (uint[] row in m_world.Settings.Rows("channel_groups"))
			{
				if (row[0] == group)
					return row.Length > 1 ? (int)row[1] : 1;
			}
			return 0;
		}

		// The players of the channel who are in the world and not in a room (the lobby).
		List<Session> Lobby(int channel)
		{
			List<Session> list = new List<Session>();
			foreach (Session other in m_world.Online)
			{
				if (other.Playing != null && other.m_room == null && other.Channel == channel)
					list.Add(other);
			}
			return list;
		}

		// ---- channels ----

		// u32 group -> u32 group, u8 n, n x u16 players in each of the group's channels
		static void ChannelCrowd(Session s, Packet p)
		{
			int group = (int)p.ReadU32();
			int n = s.ChannelsInGroup(group);
			if (s.Playing == null || n == 0)
				return;
			Packet reply = new Packet(Op.SMSG_CHANNEL_CROWD).U32((uint)group).U8((byte)n);
			for (int i = 0; i < n; i++)
			{
				int count = 0;
				foreach (Session other in s.m_world.Online)
				{
					if (other.Playing != null && other.Channel == group * 100 + i)
						count++;
				}
				reply.U16((ushort)count);
			}
			s.Send(reply);
		}

		// u32 channel -> SMSG_ENTER_LEVEL into that channel's lobby (one game server serves every channel, so
		// there is no redirect to another)
		static void SwitchChannel(Session s, Packet p)
		{
			int channel = (int)p.ReadU32();
			if (s.Playing == null || s.m_room != null || channel % 100 >= s.ChannelsInGroup(channel / 100))
				return;
			s.m_channel = channel;
			s.m_server.Log("game: " + s.Playing.Name + " is in channel " + channel);
			s.Send(new Packet(Op.SMSG_ENTER_LEVEL).I32(channel).U8(1).I32(0).I32(0).U8(0).U8(0));
		}

		// ---- the rooms' list ----

		// i32 type, i32 room, str name, u32 music, u8 mode, u8 female, u8 male, u8 dancing, i32 created, u32 channel
		static Packet RoomEntry(Packet p, Room room)
		{
			int female, male;
			Count(room, out female, out male);
			return p.I32(0).I32(room.Id).Str(room.Name).U32(room.Music).U8(room.Mode).U8((byte)female).U8((byte)male)
				.U8(room.Dancing ? (byte)1 : (byte)0).I32((int)room.CreateTime).U32((uint)room.Channel);
		}

		static void Count(Room room, out int female, out int male)
		{
			female = male = 0;
			foreach (Session m in room.Members)
			{
				if (m.Playing.Sex == 1)
					female++;
				else
					male++;
			}
		}

		/// <summary>The rooms of a channel newest first, after the room `start` (0 = from the newest), at most `page`.</summary>
		public static List<Room> ListRooms(World world, int channel, int start, int page)
		{
			List<Room> list = new List<Room>();
			foreach (Room room in world.Rooms)
			{
				if (room.Channel == channel && (start == 0 || room.Id < start))
					list.Add(room);
			}
			list.Sort((a, b) => b.Id.CompareTo(a.Id));
			if (list.Count > page)
				list.RemoveRange(page, list.Count - page);
			return list;
		}

		// u32 start room (0 = the first page) -> u16 n, n x room entry: the next page of the channel's rooms
		static void RoomList(Session s, Packet p)
		{
			int start = (int)p.ReadU32();
			if (s.Playing == null)
				return;
			List<Room> rooms = ListRooms(s.m_world, s.Channel, start, Math.Max(1, s.m_world.Settings.Int("room_page")));
			Packet reply = new Packet(Op.SMSG_ROOM_INST_LIST).U16((ushort)rooms.Count);
			foreach (Room room in rooms)
				RoomEntry(reply, room);
			s.Send(reply);
		}

		// u16 n, n x i32 room -> SMSG_REFASH_ROOM_DATA u16 n, n x {i32 type, i32 room, u32 music, u8 mode,
		// u8 female, u8 male, u8 dancing} for those that still exist
		static void RefreshRooms(Session s, Packet p)
		{
			int n = p.ReadU16();
			List<Room> rooms = new List<Room>();
			for (int i = 0; i < n; i++)
			{
				int id = p.ReadI32();
				Room room = s.m_world.Rooms.Find(r => r.Id == id);
				if (room != null)
					rooms.Add(room);
			}
			Packet reply = new Packet(Op.SMSG_REFASH_ROOM_DATA).U16((ushort)rooms.Count);
			foreach (Room room in rooms)
			{
				int female, male;
				Count(room, out female, out male);
				reply.I32(0).I32(room.Id).U32(room.Music).U8(room.Mode).U8((byte)female).U8((byte)male).U8(room.Dancing ? (byte)1 : (byte)0);
			}
			s.Send(reply);
		}

		// ---- into a room ----

		// str name, u8 mode, u32 music -> a new room with the player as its master; the channel's lobby
		// gets SMSG_ROOM_INST_ADD
		static void CreateRoom(Session s, Packet p)
		{
			string name = p.ReadStr();
			byte mode = p.ReadU8();
			uint music = p.ReadU32();
			if (s.Playing == null || s.m_room != null)
				return;
			s.NewRoom(name, mode, music);
		}

		void NewRoom(string name, byte mode, uint music)
		{
			Room room = new Room
			{
				Id = m_world.NextRoomId++,
				Name = name,
				Mode = mode,
				Music = music,
				Channel = Channel,
				CreateTime = World.Now(),
				Master = this,
			};
			m_world.Rooms.Add(room);
			m_server.Log("game: " + Playing.Name + " creates room " + room.Id + " (" + name + ", mode " + mode + ", song " + music + ")");
			Packet add = RoomEntry(new Packet(Op.SMSG_ROOM_INST_ADD), room);
			foreach (Session other in Lobby(room.Channel))
			{
				if (other != this)
					other.Send(add);
			}
			RestartCountdown(room);
			Enter(room);
		}

		// i32 room -> into the room, or an error: it is dancing, full (or full of one sex in romantic mode)
		static void JoinRoom(Session s, Packet p)
		{
			int id = p.ReadI32();
			if (s.Playing == null || s.m_room != null)
				return;
			Room room = s.m_world.Rooms.Find(r => r.Id == id);
			if (room == null)
				s.Error(ErrorCode.ER_Player_no_Exist);
			else
				s.TryEnter(room);
		}

		// u32 music, u8 mode (quick match) -> a room of that mode in the channel that has a place, the one
		// with the song first; else a new room of the player's
		static void QuickMatch(Session s, Packet p)
		{
			uint music = p.ReadU32();
			byte mode = p.ReadU8();
			Role r = s.Playing;
			if (r == null || s.m_room != null)
				return;
			Room found = null;
			foreach (Room room in s.m_world.Rooms)
			{
				if (room.Channel != s.Channel || room.Mode != mode || s.Refusal(room) != 0)
					continue;
				if (found == null || (room.Music == music && found.Music != music))
					found = room;
			}
			if (found != null)
				s.Enter(found);
			else
				s.NewRoom(r.Name, mode, music);
		}

		// Why the player may not come in: 0 he may, else the error the client shows.
		ushort Refusal(Room room)
		{
			if (room.Dancing)
				return ErrorCode.ER_DanceStartedNoAllowJoin;
			if (room.Members.Count >= Room.MaxMembers)
				return ErrorCode.ER_RoomFullOrSexFull;
			if (room.Mode == 2)
			{
				int female, male;
				Count(room, out female, out male);
				if ((Playing.Sex == 1 ? female : male) >= Room.Teams)
					return ErrorCode.ER_RoomFullOrSexFull;
			}
			return 0;
		}

		void TryEnter(Room room)
		{
			ushort refusal = Refusal(room);
			if (refusal != 0)
				Error(refusal);
			else
				Enter(room);
		}

		// What the lobby keeps into the waiting room first: the song (the waiting room starts with it), the
		// master and the other members' units (the scene change drops their models and the waiting room
		// builds them again from these); then SMSG_ENTER_LEVEL into the room, the player's own unit and the
		// countdown. The others get the newcomer's unit; in romantic mode everyone gets the teams.
		void Enter(Room room)
		{
			Role r = Playing;
			room.Members.Add(this);
			m_room = room;
			m_invitedTo = null;
			if (room.Mode == 2)
				PlaceInTeam(room, r);
			m_server.Log("game: " + r.Name + " enters room " + room.Id + " (" + room.Members.Count + " in it)");
			int place = room.Members.Count - 1;
			Send(new Packet(Op.SMSG_SELECT_SONG).I32((int)room.Music));
			Send(new Packet(Op.SMSG_ROOM_MASTER).U32(room.Master.Playing.Guid));
			for (int i = 0; i < place; i++)
			{
				Session m = room.Members[i];
				Send(Unit(m.Playing, room.Ready.Contains(m.Playing.Guid), false, i));
				m.Send(Unit(r, false, false, place));
			}
			Send(new Packet(Op.SMSG_ENTER_LEVEL).I32(room.Channel).U8(0).I32(SecondsLeft(room)).I32(room.Id).U8(room.Mode).U8(0));
			Send(Unit(r, false, true, place));
			Send(new Packet(Op.SMSG_ROOM_LEFT_TIME).I32(SecondsLeft(room)));
			if (room.Mode == 2)
				SendTeams(room, null);
		}

		// SMSG_UNIT_CREATE of a room member: standing in a row, a metre apart
		static Packet Unit(Role r, bool ready, bool own, int place)
		{
			Packet p = new Packet(Op.SMSG_UNIT_CREATE).U8(ready ? (byte)1 : (byte)0).U8(own ? (byte)1 : (byte)0)
				.I16((short)(place * 100 - 250)).I16(0).I16(0).U8(0).U32(World.Now())
				.Str(r.Name).Str(r.Tips).U32(r.Guid).U8(r.Level).I64(r.Exp).U8(r.Sex).U32(r.Portrait);
			foreach (uint part in r.Look)
				p.U32(part);
			return p;
		}

		// ---- in the room ----

		static void ToRoom(Room room, Packet p)
		{
			foreach (Session m in room.Members.ToArray())
				m.Send(p);
		}

		static int SecondsLeft(Room room)
		{
			return Math.Max(0, (int)Math.Ceiling((room.StartAt - DateTime.UtcNow).TotalSeconds));
		}

		// The countdown starts again from room_countdown seconds; when it ends, a room of two or more starts,
		// a room of one counts down again.
		void RestartCountdown(Room room)
		{
			int seconds = Math.Max(1, m_world.Settings.Int("room_countdown"));
			room.StartAt = DateTime.UtcNow.AddSeconds(seconds);
			if (room.Countdown != null)
				room.Countdown.Dispose();
			room.Countdown = new Timer(delegate
			{
				lock (m_world)
				{
					if (room.Dancing || room.Members.Count == 0 || SecondsLeft(room) > 0)
						return;
					if (room.Members.Count > 1)
						room.Master.StartDance(room);
					else
					{
						room.Master.RestartCountdown(room);
						ToRoom(room, new Packet(Op.SMSG_ROOM_LEFT_TIME).I32(SecondsLeft(room)));
					}
				}
			}, null, seconds * 1000 + 100, Timeout.Infinite);
		}

		// -> SMSG_ROOM_READY u32 guid to the room, and the countdown (a hold hides it on the clients)
		static void Ready(Session s, Packet p)
		{
			Room room = s.m_room;
			if (room == null || room.Dancing)
				return;
			room.Ready.Add(s.Playing.Guid);
			ToRoom(room, new Packet(Op.SMSG_ROOM_READY).U32(s.Playing.Guid));
			ToRoom(room, new Packet(Op.SMSG_ROOM_LEFT_TIME).I32(SecondsLeft(room)));
		}

		// -> SMSG_ROOM_HOLD u32 guid to the room
		static void Hold(Session s, Packet p)
		{
			Room room = s.m_room;
			if (room == null || room.Dancing)
				return;
			room.Ready.Remove(s.Playing.Guid);
			ToRoom(room, new Packet(Op.SMSG_ROOM_HOLD).U32(s.Playing.Guid));
		}

		/// <summary>Whether the player may start the room now: 0 yes, else the error refusing it.</summary>
		public static ushort StartRefusal(Room room, Session s)
		{
			if (room.Master != s)
				return ErrorCode.ER_NeedRoomMaster;
			if (room.Members.Count < 2)
				return ErrorCode.ER_NoSongExist;     // 103: the client's "only one player in the room"
			return 0;
		}

		// The master starts (the client has asked him first when someone is not ready) -> SMSG_ROOM_START
		// to the room; the dance that follows is not the stand-in's room part
		static void Start(Session s, Packet p)
		{
			Room room = s.m_room;
			if (room == null || room.Dancing)
				return;
			ushort refusal = StartRefusal(room, s);
			if (refusal != 0)
				s.Error(refusal);
			else
				s.StartDance(room);
		}

		void StartDance(Room room)
		{
			room.Dancing = true;
			DancedTogether(room.Members);       // the friend lists' recent dancers (Social.cs)
			room.Countdown.Dispose();
			m_server.Log("game: room " + room.Id + " starts with " + room.Members.Count + " players, song " + room.Music);
			ToRoom(room, new Packet(Op.SMSG_ROOM_START));
			BeginDance(room);                   // Dance.cs
		}

		// i32 music (the master) -> SMSG_SELECT_SONG i32 music to the room
		static void SelectSong(Session s, Packet p)
		{
			int music = p.ReadI32();
			Room room = s.m_room;
			if (room == null || room.Dancing || music <= 0)
				return;
			if (room.Master != s)
			{
				s.Error(ErrorCode.ER_NeedRoomMaster);
				return;
			}
			room.Music = (uint)music;
			s.m_server.Log("game: room " + room.Id + " changes to song " + music);
			ToRoom(room, new Packet(Op.SMSG_SELECT_SONG).I32(music));
		}

		/// <summary>Whether the player may kick the member with this guid: 0 yes, else the error.</summary>
		public static ushort KickRefusal(Room room, Session s, uint guid)
		{
			if (room.Master != s)
				return ErrorCode.ER_NeedRoomMaster;
			if (guid == s.Playing.Guid || room.Members.Find(m => m.Playing.Guid == guid) == null)
				return ErrorCode.ER_Player_no_Exist;
			return 0;
		}

		// u32 guid (the master) -> SMSG_ROOM_KICK u32 guid to the room, then the member leaves it and is sent
		// to the lobby (SMSG_ENTER_LEVEL)
		static void Kick(Session s, Packet p)
		{
			uint guid = p.ReadU32();
			Room room = s.m_room;
			if (room == null || room.Dancing)
				return;
			ushort refusal = KickRefusal(room, s, guid);
			if (refusal != 0)
			{
				s.Error(refusal);
				return;
			}
			Session kicked = room.Members.Find(m => m.Playing.Guid == guid);
			s.m_server.Log("game: " + s.Playing.Name + " kicks " + kicked.Playing.Name + " out of room " + room.Id);
			ToRoom(room, new Packet(Op.SMSG_ROOM_KICK).U32(guid));
			kicked.LeaveRoom();
			kicked.Send(new Packet(Op.SMSG_ENTER_LEVEL).I32(kicked.Channel).U8(1).I32(0).I32(0).U8(0).U8(0));
		}

		// The player leaves (CMSG_LEAVE_ROOM) -> the lobby scene is the client's own
		static void LeaveRoom(Session s, Packet p)
		{
			s.LeaveRoom();
		}

		/// <summary>Out of the room: the others get SMSG_UNIT_DESTROY (and the new master); the last one out
		/// ends the room (SMSG_ROOM_INST_DEL to the lobby).</summary>
		public void LeaveRoom()
		{
			Room room = m_room;
			if (room == null)
				return;
			Role r = Playing;
			room.Members.Remove(this);
			room.Ready.Remove(r.Guid);
			RemoveFromTeams(room, r.Guid);
			m_room = null;
			m_server.Log("game: " + r.Name + " leaves room " + room.Id);
			if (room.Members.Count == 0)
			{
				room.Countdown.Dispose();
				m_world.Rooms.Remove(room);
				Packet del = new Packet(Op.SMSG_ROOM_INST_DEL).I32(room.Id);
				foreach (Session other in Lobby(room.Channel))
					other.Send(del);
				return;
			}
			ToRoom(room, new Packet(Op.SMSG_UNIT_DESTROY).U32(r.Guid));
			if (room.Master == this)
			{
				room.Master = room.Members[0];
				ToRoom(room, new Packet(Op.SMSG_ROOM_MASTER).U32(room.Master.Playing.Guid));
			}
			if (room.Mode == 2)
				SendTeams(room, null);
			EndDanceIfAllFinished(room);        // the others may all have finished the dance (Dance.cs)
		}

		// ---- invitations ----

		// -> u8 n, n x {u8 sex, str name, u32 guid}: the players in the channel's lobby
		static void InviteList(Session s, Packet p)
		{
			if (s.m_room == null)
				return;
			List<Session> lobby = s.Lobby(s.m_room.Channel);
			Packet reply = new Packet(Op.SMSG_ROOM_INVITE_LIST).U8((byte)lobby.Count);
			foreach (Session other in lobby)
				reply.U8(other.Playing.Sex).Str(other.Playing.Name).U32(other.Playing.Guid);
			s.Send(reply);
		}

		// u32 guid -> that player, when in the lobby, gets SMSG_ROOM_INVITE str inviter, u8 mode, u32 music, u32 inviter guid
		static void Invite(Session s, Packet p)
		{
			uint guid = p.ReadU32();
			if (s.m_room == null)
				return;
			Session to = s.Lobby(s.m_room.Channel).Find(o => o.Playing.Guid == guid);
			if (to != null)
				s.InviteTo(to);
		}

		// -> every player in the channel's lobby is invited
		static void QuickInvite(Session s, Packet p)
		{
			if (s.m_room == null)
				return;
			foreach (Session to in s.Lobby(s.m_room.Channel))
				s.InviteTo(to);
		}

		void InviteTo(Session to)
		{
			Room room = m_room;
			to.m_invitedTo = room;
			m_server.Log("game: " + Playing.Name + " invites " + to.Playing.Name + " to room " + room.Id);
			to.Send(new Packet(Op.SMSG_ROOM_INVITE).Str(Playing.Name).U8(room.Mode).U32(room.Music).U32(Playing.Guid));
		}

		// -> into the room of the last invitation, if it is still there and has a place
		static void AcceptInvite(Session s, Packet p)
		{
			Room room = s.m_invitedTo;
			s.m_invitedTo = null;
			if (s.Playing == null || s.m_room != null || room == null)
				return;
			if (!s.m_world.Rooms.Contains(room))
				s.Error(ErrorCode.ER_Player_no_Exist);
			else
				s.TryEnter(room);
		}

		static void RefuseInvite(Session s, Packet p)
		{
			if (s.m_invitedTo != null)
				s.m_server.Log("game: " + s.Playing.Name + " refuses the invitation to room " + s.m_invitedTo.Id);
			s.m_invitedTo = null;
		}

		// ---- romantic teams ----

		static void PlaceInTeam(Room room, Role r)
		{
			int side = r.Sex == 1 ? 1 : 0;
			for (int t = 0; t < Room.Teams; t++)
			{
				if (room.Couples[t, side] == 0)
				{
					room.Couples[t, side] = r.Guid;
					return;
				}
			}
		}

		static void RemoveFromTeams(Room room, uint guid)
		{
			for (int t = 0; t < Room.Teams; t++)
			{
				for (int side = 0; side < 2; side++)
				{
					if (room.Couples[t, side] == guid)
						room.Couples[t, side] = 0;
				}
			}
		}

		/// <summary>The player moves to team `to` on his sex's side; whoever had that place takes his old one.
		/// Returns the team he left (or `to` when he stays), -1 when he is in no team or `to` is no team.</summary>
		public static int SwapTeam(Room room, Role r, int to)
		{
			int side = r.Sex == 1 ? 1 : 0, from = -1;
			for (int t = 0; t < Room.Teams; t++)
			{
				if (room.Couples[t, side] == r.Guid)
					from = t;
			}
			if (from < 0 || to < 0 || to >= Room.Teams)
				return -1;
			room.Couples[from, side] = room.Couples[to, side];
			room.Couples[to, side] = r.Guid;
			return from;
		}

		// u8 team (romantic mode) -> SMSG_SWAP_GROUP of the two teams the move changed, to the room
		static void SwapGroup(Session s, Packet p)
		{
			int to = p.ReadU8();
			Room room = s.m_room;
			if (room == null || room.Mode != 2 || room.Dancing)
				return;
			int from = SwapTeam(room, s.Playing, to);
			if (from < 0)
				return;
			s.m_server.Log("game: " + s.Playing.Name + " moves to team " + to + " in room " + room.Id);
			ToRoom(room, TeamsPacket(room, from, to));
		}

		// 2 x {u32 team, u32 male guid, u32 female guid}
		static Packet TeamsPacket(Room room, int a, int b)
		{
			return new Packet(Op.SMSG_SWAP_GROUP).U32((uint)a).U32(room.Couples[a, 0]).U32(room.Couples[a, 1])
				.U32((uint)b).U32(room.Couples[b, 0]).U32(room.Couples[b, 1]);
		}

		// All three teams, to one member or (to == null) to the room.
		static void SendTeams(Room room, Session to)
		{
			foreach (Packet p in new[] { TeamsPacket(room, 0, 1), TeamsPacket(room, 2, 2) })
			{
				if (to != null)
					to.Send(p);
				else
					ToRoom(room, p);
			}
		}
	}
}
