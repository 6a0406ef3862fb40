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
		CMSG_PREAUTH_RECONNECT = 18,
		SMSG_PREAUTH_RECONNECT = 19,
		CMSG_CHAR_CREATE = 20,
		CMSG_ENTER_GAME = 24,
		CMSG_PLAYER_LOGOUT = 40,
		SMSG_ENTER_LEVEL = 50,
		SMSG_UNIT_CREATE = 80,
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
