using System;
using System.Net.Sockets;
using GameServer;
using Xunit;

/// <summary>
/// Another player on another device: a plain client of the game server, logged in with a role of its own.
/// It is in the game once the server has sent <c>entered</c> (SMSG_ENTER_LEVEL, or a later message of the
/// entry such as SMSG_INTRODUCE_FRIEND_LIST); a read waits up to <c>readTimeout</c> milliseconds.
/// </summary>
sealed class Peer : IDisposable
{
	readonly TcpClient m_client;
	readonly NetworkStream m_stream;
	public readonly uint Guid;

	public Peer(Server server, string account, string role, byte sex = 1, int readTimeout = 5000, Op entered = Op.SMSG_ENTER_LEVEL)
	{
		lock (server.World)
		{
			Account a = server.World.AddAccount(account, "abc123", true);
			a.Role = server.World.NewRole(role, "", 1, sex, 1);
			Guid = a.Role.Guid;
		}
		m_client = new TcpClient("127.0.0.1", server.GamePort);
		m_stream = m_client.GetStream();
		m_stream.ReadTimeout = readTimeout;
		Send(new Packet(Op.CMSG_PREAUTH).Str(account).Str("abc123").U8(1));
		Next(Op.SMSG_PREAUTH_READY);
		Send(new Packet(Op.CMSG_AUTH).Str(account).Str("abc123"));
		Next(Op.SMSG_SELECT_CHAR);
		Send(new Packet(Op.CMSG_ENTER_GAME).U8(0).U8(1).I64(0).U8(0));
		Next(entered);
	}

	public void Send(Packet p)
	{
		byte[] frame = p.ToFrame();
		m_stream.Write(frame, 0, frame.Length);
	}

	// The next message of that kind; the ones before it are dropped.
	public Packet Next(Op op)
	{
		Packet p;
		while ((p = Packet.ReadFrom(m_stream)) != null && p.Op != op)
		{
		}
		Assert.NotNull(p);
		return p;
	}

	public void Dispose()
	{
		m_client.Close();
	}
}
