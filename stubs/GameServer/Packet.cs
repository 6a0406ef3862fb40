// Stand-in for the game's servers: one message of the game's TCP protocol, written or read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace GameServer
{
	// The opcodes the stand-in reads or writes; the numbers are the client's CL_GS_Opcodes.
	public enum Op : ushort
	{
		MSG_PING = 0,
		MSG_PONG = 1,
		SMSG_ERROR_MESSAGE = 2,
		CDMSG_NEED_SERVER = 3,
		DCMSG_NEED_SERVER = 4,
		CMSG_PREAUTH = 5,
		SMSG_PREAUTH = 6,
		SMSG_PREAUTH_READY = 7,
		CMSG_AUTH = 10,
		SMSG_SELECT_CHAR = 11,
		CMSG_REGISTER_ACC = 13,
		SMSG_REGISTER_ACC = 14,
		CMSG_BINDING_ACC = 15,
		SMSG_BINDING_ACC = 16,
		SMSG_DROP_CLIENT = 17,
		CMSG_PREAUTH_RECONNECT = 18,
		SMSG_PREAUTH_RECONNECT = 19,
		CMSG_CHAR_CREATE = 20,
		CMSG_ENTER_GAME = 24,
		CMSG_PLAYER_LOGOUT = 40,
		SMSG_ENTER_LEVEL = 50,
		SMSG_UNIT_CREATE = 80,
		CMSG_MOVE = 91,
		SMSG_SELF_INFO = 83,
		SMSG_ITEM_LIST = 110,
		SMSG_ITEM_MALL_LIST = 114,
		SMSG_UPDATE_SHOW = 121,     // sent by the client (ReqPlayerUpdateAvatar) in spite of its name
		SMSG_WISH_LIST = 130,
		SMSG_PURCHASED_MUSICLIST = 382,
		// songs and the solo dance
		CMSG_FINISH_A_DANCE_SINGLE = 77,
		SMSG_SELF_CHANGE_FORTUNE = 87,
		CMSG_FETCH_RECOMMEND_SONGS = 270,
		SMSG_RECOMMEND_SONGS = 271,
		CMSG_REFRESH_RECOMMEND_SONGS = 272,
		SMSG_REFRESH_RECOMMEND_SONGS = 273,
		CMSG_PUSHMAP_MISSION_SAVE = 350,
		CMSG_PUSHMAP_MISSION_FRIEND_RANK = 352,
		SMSG_PUSHMAP_MISSION_FRIEND_RANK = 353,
		CMSG_BUY_MUSIC = 380,
		SMSG_BUY_MUSIC = 381,
		// the mall and the bag (Mall.cs)
		CMSG_EQUIP_ITEM = 111,
		CMSG_UNEQUIP_ITEM = 112,
		CMSG_BUY_MALL_ITEM = 115,
		SMSG_ITEM_GAIN = 117,
		CMSG_ITEM_DROP = 119,
		CMSG_BATCH_BUY_MALL_ITEM = 120,
		CMSG_WISH_STH = 131,
		CMSG_FULFIL_HIS_WISH = 132,
		CMSG_DEL_WISH = 133,
		// profiles (Profiles.cs)
		CMSG_CHAR_RENAME = 26,
		SMSG_CHAR_RENAME = 27,
		SMSG_ITEM_UPDATE = 113,
		SMSG_ITEM_LOSE = 118,
		CMSG_PERSONAL_INFO = 212,
		SMSG_PERSONAL_INFO = 213,
		CMSG_PRESENT_FLOWER = 214,
		SMSG_PRESENT_FLOWER = 215,
		CMSG_CHANGE_SIGNATURE = 216,
		SMSG_CHANGE_SIGNATURE = 217,
		CMSG_ADD_MOOD_TIPS = 218,
		SMSG_MOOD_TIPS = 219,
		CMSG_IMPRESSION_TIPS = 220,
		SMSG_IMPRESSION_TIPS = 221,
		CMSG_DEL_IMPRESSION_TIPS = 222,
		// channels and rooms (Rooms.cs)
		SMSG_ROOM_LEFT_TIME = 52,
		CMSG_ROOM_INST_LIST = 61,
		SMSG_ROOM_INST_LIST = 62,
		SMSG_ROOM_INST_ADD = 63,
		SMSG_ROOM_INST_DEL = 64,
		CMSG_CREATE_ROOM = 65,
		CMSG_JOIN_ROOM = 66,
		CMSG_LEAVE_ROOM = 67,
		SMSG_ROOM_MASTER = 68,
		CMSG_SELECT_SONG = 70,
		SMSG_SELECT_SONG = 71,
		SMSG_UNIT_DESTROY = 81,
		CMSG_ENTER_DANCE_MODE_ROOM = 140,
		CMSG_SWITCH_CHANNEL = 141,
		CMSG_CHANNEL_CROWD = 143,
		SMSG_CHANNEL_CROWD = 144,
		CMSG_ROOM_INVITE_LIST = 150,
		SMSG_ROOM_INVITE_LIST = 151,
		CMSG_ROOM_INVITE = 152,
		SMSG_ROOM_INVITE = 153,
		CMSG_ROOM_INVITE_ACCEPT = 154,
		CMSG_ROOM_INVITE_REFUSE = 155,
		CMSG_ROOM_QUICK_INVITE = 156,
		CMSG_SWAP_GROUP = 260,
		SMSG_SWAP_GROUP = 261,
		CMSG_ROOM_KICK = 280,
		SMSG_ROOM_KICK = 281,
		CMSG_ROOM_READY = 282,
		SMSG_ROOM_READY = 283,
		CMSG_ROOM_HOLD = 284,
		SMSG_ROOM_HOLD = 285,
		CMSG_ROOM_START = 286,
		SMSG_ROOM_START = 287,
		CMSG_REFASH_ROOM_DATA = 300,
		SMSG_REFASH_ROOM_DATA = 301,
		// friends, chat and mail (Social.cs)
		CMSG_CHAT = 100,
		SMSG_CHAT = 101,
		CMSG_SEND_MAIL = 160,
		SMSG_SYSTEM_MAIL = 161,
		SMSG_SOCIALITY_LIST = 200,
		CMSG_ATTENTION = 201,
		SMSG_UPDATE_ATTENTION = 202,
		SMSG_SOCIALITY_PLAYERLOGIN = 203,
		SMSG_SOCIALITY_PLAYERLOGOUT = 204,
		CMSG_CANCEL_ATTENTION = 207,
		SMSG_DELETE_ATTENTION = 208,
		SMSG_INTRODUCE_FRIEND_LIST = 209,
		SMSG_ADD_INTRODUCE_FRIEND = 210,
		SMSG_DEL_INTRODUCE_FRIEND = 211,
		// tasks, stamina and GPS (Tasks.cs)
		CMSG_PHYSICAL_POWER = 93,
		CMSG_SYNC_GPS = 205,
		CMSG_TASK_SAVE = 354,
		SMSG_TASK_LIST = 355,
		CMSG_TASK_REWARD = 356,
		SMSG_TASK_REWARD = 357,
		CMSG_SINGLE_PLAY_REWARD = 358,
		SMSG_SINGLE_PLAY_REWARD = 359,
		CMSG_PHYSICAL_POWER_PURCHASE = 360,
		SMSG_PHYSICAL_POWER_PURCHASE = 361,
		// the multiplayer dance and the social moves (Dance.cs)
		CMSG_RHYTHM_HIT = 74,
		SMSG_RHYTHM_HIT = 75,
		SMSG_MY_SCORE = 76,
		CMSG_FINISH_A_DANCE_MULTI = 78,
		SMSG_AUTO_START_DANCE = 79,
		SMSG_SELF_ABSTRACT_INFO = 86,
		CMSG_I_CHOOSE_U_DATE_MODE = 240,
		SMSG_I_CHOOSE_U_DATE_MODE = 241,
		CMSG_SOCIAL_ANIMATION = 370,
		SMSG_SOCIAL_ANIMATION = 371,
	}

	// The server's error numbers (the client's CL_SV_ErrorCodes) that the stand-in sends.
	public static class ErrorCode
	{
		public const ushort ER_CCR_NullName = 93;
		public const ushort ER_CCR_NameTooLong = 95;
		public const ushort ER_CCR_NameTooShort = 96;
		public const ushort ER_CCR_NameNumberStart = 97;
		public const ushort ER_CCR_AlreadyExist = 101;
		public const ushort ER_CCR_ListFull = 102;
		public const ushort ER_NoSongExist = 103;               // the client shows it as "one player can't start"
		public const ushort ER_NeedRoomMaster = 104;
		public const ushort ER_Player_no_Exist = 114;
		public const ushort CR_NoExistMallItem = 110;
		public const ushort CR_NoEnoughGold = 111;
		public const ushort ER_Wishes_Duplicate = 115;
		public const ushort ER_Wishes_no_Exist = 116;
		public const ushort ER_Wishes_LIST_IS_FULL = 119;
		public const ushort ER_Wishes_YouHavePermanent = 131;
		public const ushort ER_DanceStartedNoAllowJoin = 133;
		public const ushort ER_RoomFullOrSexFull = 134;
	}

	/// <summary>
	/// A frame is a u16 body length, then the body: a u16 opcode and the fields. Numbers are little-endian,
	/// a string is a u16 UTF-8 byte count and the bytes. Reading past the end of a body gives 0 or "",
	/// as the client's own reader does.
	/// </summary>
	public sealed class Packet
	{
		readonly List<byte> m_out;
		readonly byte[] m_in;
		int m_pos;

		public readonly Op Op;

		public Packet(Op op)
		{
			m_out = new List<byte>();
			Op = op;
			U16((ushort)op);
		}

		public Packet(byte[] body)
		{
			m_in = body;
			Op = (Op)ReadU16();
		}

		public Packet U8(byte v) { m_out.Add(v); return this; }
		public Packet U16(ushort v) { m_out.AddRange(BitConverter.GetBytes(v)); return this; }
		public Packet I16(short v) { m_out.AddRange(BitConverter.GetBytes(v)); return this; }
		public Packet I32(int v) { m_out.AddRange(BitConverter.GetBytes(v)); return this; }
		public Packet U32(uint v) { m_out.AddRange(BitConverter.GetBytes(v)); return this; }
		public Packet I64(long v) { m_out.AddRange(BitConverter.GetBytes(v)); return this; }

		public Packet Str(string s)
		{
			byte[] b = Encoding.UTF8.GetBytes(s ?? "");
			U16((ushort)b.Length);
			m_out.AddRange(b);
			return this;
		}

		public byte[] ToFrame()
		{
			byte[] frame = new byte[2 + m_out.Count];
			BitConverter.GetBytes((ushort)m_out.Count).CopyTo(frame, 0);
			m_out.CopyTo(frame, 2);
			return frame;
		}

		byte[] Take(int n)
		{
			byte[] b = new byte[n];
			if (m_pos + n <= m_in.Length)
				Array.Copy(m_in, m_pos, b, 0, n);
			m_pos += n;
			return b;
		}

		public byte ReadU8() { return Take(1)[0]; }
		public ushort ReadU16() { return BitConverter.ToUInt16(Take(2), 0); }
		public int ReadI32() { return BitConverter.ToInt32(Take(4), 0); }
		public uint ReadU32() { return BitConverter.ToUInt32(Take(4), 0); }
		public long ReadI64() { return BitConverter.ToInt64(Take(8), 0); }

		public string ReadStr()
		{
			int n = ReadU16();
			if (m_pos + n > m_in.Length)
				n = Math.Max(0, m_in.Length - m_pos);
			string s = Encoding.UTF8.GetString(m_in, m_pos, n);
			m_pos += n;
			return s;
		}

		/// <summary>The next whole frame from the stream; null when the stream ends.</summary>
		public static Packet ReadFrom(Stream stream)
		{
			byte[] head = ReadExactly(stream, 2);
			if (head == null)
				return null;
			byte[] body = ReadExactly(stream, BitConverter.ToUInt16(head, 0));
			return body == null ? null : new Packet(body);
		}

		static byte[] ReadExactly(Stream stream, int n)
		{
			byte[] b = new byte[n];
			int got = 0;
			while (got < n)
			{
				int r = stream.Read(b, got, n - got);
				if (r <= 0)
					return null;
				got += r;
			}
			return b;
		}
	}
}
