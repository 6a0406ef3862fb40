// Stand-in for the game's servers: the HTTP gate (app/index.php?c=..&a=..), one request per connection.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Security;
using System.Text;

namespace GameServer
{
	public sealed partial class Gate
	{
		readonly Server m_server;
		readonly MemoryStream m_body = new MemoryStream();     // the body of a POST (Profiles.cs reads an upload)

		public Gate(Server server)
		{
			m_server = server;
		}

		public void Serve(TcpClient client)
		{
			try
			{
				NetworkStream stream = client.GetStream();
				string head = ReadHead(stream);
				if (head == null)
					return;
				string target = head.Split(' ')[1];
				byte[] song = MusicFile(target) ?? PhotoFile(target);
				if (song != null)
				{
					if (ServeRange(stream, head, target, song))
						return;
					m_server.Log("gate: " + target);
					byte[] songHeader = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: application/octet-stream\r\nContent-Length: "
						+ song.Length + "\r\nConnection: close\r\n\r\n");
					stream.Write(songHeader, 0, songHeader.Length);
					stream.Write(song, 0, song.Length);
					return;
				}
				int q = target.IndexOf('?');
				Dictionary<string, string> query = new Dictionary<string, string>();
				if (q >= 0)
				{
					foreach (string pair in target.Substring(q + 1).Split('&'))
					{
						int eq = pair.IndexOf('=');
						if (eq > 0)
							query[pair.Substring(0, eq)] = Uri.UnescapeDataString(pair.Substring(eq + 1));
					}
				}
				string c, a, body = null, type = "application/json";
				query.TryGetValue("c", out c);
				query.TryGetValue("a", out a);
				m_server.Log("gate: " + target);
				if (c == "gameinfo" && a == "getGate")
				{
					body = GateConfig();
					type = "text/xml";
				}
				else if (c == "main" && a == "getInventory")
				{
					string uid;
					query.TryGetValue("uid", out uid);
					body = Inventory(uid);
				}
				else if (c == "userinfo")
				{
					string uid;
					query.TryGetValue("uid", out uid);
					uint guid;
					Role r;
					lock (m_server.World)
						r = uint.TryParse(uid, out guid) ? m_server.World.FindRole(guid) : null;
					if (r == null)
						body = "{\"error\":\"no such user\"}";
					else if (a == "getUserInfo")
						body = "{\"error\":null,\"city\":\"" + m_server.World.Settings.Get("city") + "\"}";
					else if (a == "updateUserInfo")
						body = "{\"error\":null}";
				}
				else if (c == "res")
					body = Photos(a, query, head, m_body.ToArray());
				byte[] data = Encoding.UTF8.GetBytes(body ?? "not found");
				string status = body == null ? "404 Not Found" : "200 OK";
				byte[] header = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: " + type + "; charset=utf-8\r\nContent-Length: "
					+ data.Length + "\r\nConnection: close\r\n\r\n");
				stream.Write(header, 0, header.Length);
				stream.Write(data, 0, data.Length);
			}
			catch (IOException)
			{
			}
		}

		// The request line and headers; a body (the form of a POST) is read into m_body.
		string ReadHead(NetworkStream stream)
		{
			List<byte> bytes = new List<byte>();
			while (bytes.Count < 4 || bytes[bytes.Count - 4] != '\r' || bytes[bytes.Count - 3] != '\n' || bytes[bytes.Count - 2] != '\r' || bytes[bytes.Count - 1] != '\n')
			{
				int b = stream.ReadByte();
				if (b < 0)
					return null;
				bytes.Add((byte)b);
			}
			string head = Encoding.ASCII.GetString(bytes.ToArray());
			foreach (string line in head.Split("\r\n"))
			{
				if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
				{
					int left = int.Parse(line.Substring(15).Trim());
					byte[] buf = new byte[4096];
					while (left > 0)
					{
						int r = stream.Read(buf, 0, Math.Min(left, buf.Length));
						if (r <= 0)
							break;
						left -= r;
						m_body.Write(buf, 0, r);
					}
				}
			}
			return head;
		}

		// The server config the client reads at start-up (ServerInfoLoader): where the dispatch server is, the
		// latest app version, the loading tips.
		string GateConfig()
		{
			Settings s = m_server.World.Settings;
			string web = "http://127.0.0.1:" + m_server.GatePort + "/";
			StringBuilder tips = new StringBuilder();
			foreach (string tip in s.Get("loading_tips").Split('|', StringSplitOptions.RemoveEmptyEntries))
				tips.Append("<t>" + SecurityElement.Escape(tip) + "</t>");
			return "<root>"
				+ "<DefaultServer ID=\"1\" Name=\"" + SecurityElement.Escape(s.Get("server_name")) + "\" IPAddress=\"127.0.0.1\" Port=\"" + m_server.DispatchPort + "\"/>"
				+ "<ExtAppServer>" + web + "</ExtAppServer>"
				+ "<AssetBaseUrl>" + web + "</AssetBaseUrl>"
				+ "<AppLatestVersion><Version>" + SecurityElement.Escape(s.Get("latest_version")) + "</Version>"
				+ "<VersionIntro>" + SecurityElement.Escape(s.Get("version_intro")) + "</VersionIntro><IsForce>false</IsForce>"
				+ "<AndroidUrl>" + web + "download/app.apk</AndroidUrl><AndroidFullUrl>" + web + "download/app_full.apk</AndroidFullUrl>"
				+ "<IOSUrl>" + web + "download/ios</IOSUrl><IOSFullUrl>" + web + "download/ios_full</IOSFullUrl></AppLatestVersion>"
				+ "<ResLatestVersion><Version>1.0.0</Version><VersionIntro></VersionIntro><IsForce>false</IsForce></ResLatestVersion>"
				+ "<Notice><LoadingTip>" + tips + "</LoadingTip></Notice>"
				+ "<UpdatePakages></UpdatePakages>"
				+ "<MusicLibLatestVersion><Version>1</Version></MusicLibLatestVersion>"
				+ "</root>";
		}
	}
}
