// Stand-in for the game's servers: the gate's answer to a resumed download (an HTTP Range request for a file it
// serves, "Range: bytes=N-"): 206 Partial Content with the bytes from N on, or 416 when N is past the end.
using System;
using System.Net.Sockets;
using System.Text;

namespace GameServer
{
	public sealed partial class Gate
	{
		// False when the request asks for the whole file (no Range header, or one from byte 0).
		bool ServeRange(NetworkStream stream, string head, string target, byte[] file)
		{
			long from = 0;
			foreach (string line in head.Split("\r\n"))
			{
				int eq = line.IndexOf("bytes=", StringComparison.OrdinalIgnoreCase);
				if (line.StartsWith("Range:", StringComparison.OrdinalIgnoreCase) && eq > 0)
					long.TryParse(line.Substring(eq + 6).Split('-')[0].Trim(), out from);
			}
			if (from <= 0)
				return false;
			m_server.Log("gate: " + target + " from byte " + from);
			string header = from >= file.Length
				? "HTTP/1.1 416 Range Not Satisfiable\r\nContent-Range: bytes */" + file.Length + "\r\nContent-Length: 0"
				: "HTTP/1.1 206 Partial Content\r\nContent-Type: application/octet-stream\r\nContent-Range: bytes " + from + "-"
					+ (file.Length - 1) + "/" + file.Length + "\r\nContent-Length: " + (file.Length - from);
			byte[] bytes = Encoding.ASCII.GetBytes(header + "\r\nConnection: close\r\n\r\n");
			stream.Write(bytes, 0, bytes.Length);
			if (from < file.Length)
				stream.Write(file, (int)from, file.Length - (int)from);
			return true;
		}
	}
}
