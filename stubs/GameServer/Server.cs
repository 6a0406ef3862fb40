// Stand-in for the game's servers: the three listeners on 127.0.0.1 (the HTTP gate, the dispatch server, the game server).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GameServer
{
	public sealed class Server
	{
		public readonly World World;
		public Action<string> Log = Console.WriteLine;

		TcpListener m_gate, m_dispatch, m_game;
		readonly List<TcpClient> m_clients = new List<TcpClient>();

		public Server(Settings settings)
		{
			World = new World(settings);
		}

		public int GatePort { get { return Port(m_gate); } }
		public int DispatchPort { get { return Port(m_dispatch); } }
		public int GamePort { get { return Port(m_game); } }

		static int Port(TcpListener l)
		{
			return ((IPEndPoint)l.LocalEndpoint).Port;
		}

		/// <summary>Listens on the settings' ports (0 = any free port).</summary>
		public void Start()
		{
			Settings s = World.Settings;
			m_gate = Listen(s.Int("gate_port"), c => new Gate(this).Serve(c));
			m_dispatch = Listen(s.Int("dispatch_port"), Dispatch);
			m_game = Listen(s.Int("game_port"), c => new Session(this, c).Run());
			Log("gate http://127.0.0.1:" + GatePort + ", dispatch 127.0.0.1:" + DispatchPort + ", game 127.0.0.1:" + GamePort);
		}

		/// <summary>Stops listening and drops every connection.</summary>
		public void Stop()
		{
			m_gate.Stop();
			m_dispatch.Stop();
			m_game.Stop();
			lock (m_clients)
			{
				foreach (TcpClient c in m_clients)
					c.Close();
				m_clients.Clear();
			}
		}

		TcpListener Listen(int port, Action<TcpClient> serve)
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			Thread accept = new Thread(() =>
			{
				try
				{
					while (true)
					{
						TcpClient client = listener.AcceptTcpClient();
						lock (m_clients)
							m_clients.Add(client);
						Thread t = new Thread(() =>
						{
							try
							{
								using (client)
									serve(client);
							}
							catch (Exception e)
							{
								Log("error: " + e);
							}
							lock (m_clients)
								m_clients.Remove(client);
						});
						t.IsBackground = true;
						t.Start();
					}
				}
				catch (SocketException)
				{
				}
				catch (ObjectDisposedException)
				{
				}
				catch (InvalidOperationException)
				{
					// stopped before this thread got to listen
				}
			});
			accept.IsBackground = true;
			accept.Start();
			return listener;
		}

		// One request (CDMSG_NEED_SERVER, i32 channel), one answer (DCMSG_NEED_SERVER, str ip, u16 port), then close.
		void Dispatch(TcpClient client)
		{
			try
			{
				NetworkStream stream = client.GetStream();
				Packet p = Packet.ReadFrom(stream);
				if (p == null || p.Op != Op.CDMSG_NEED_SERVER)
					return;
				Log("dispatch: channel " + p.ReadI32() + " -> 127.0.0.1:" + GamePort);
				byte[] frame = new Packet(Op.DCMSG_NEED_SERVER).Str("127.0.0.1").U16((ushort)GamePort).ToFrame();
				stream.Write(frame, 0, frame.Length);
			}
			catch (System.IO.IOException)
			{
			}
		}
	}
}
