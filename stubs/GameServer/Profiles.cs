// Stand-in for the game's servers: a player's profile page (the personal-info reply with its visitors and
// impressions, rename, signature, mood, flowers) and, at the gate, the head photos and photo albums
// (app/index.php?c=res&a=getUserIconURL | uploadImage | getUserAlbum | removeOnePhoto, and the album's files).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace GameServer
{
	/// <summary>What a character's profile page shows beyond the role, and its pictures.</summary>
	public sealed class Profile
	{
		public uint Flowers;
		public List<KeyValuePair<string, uint>> Moods = new List<KeyValuePair<string, uint>>();   // text, time; oldest first
		public List<KeyValuePair<uint, uint>> Visitors = new List<KeyValuePair<uint, uint>>();    // guid, time; newest first
		public List<Impression> Impressions = new List<Impression>();
		public byte[] HeadPhoto;
		public SortedDictionary<int, byte[]> Album = new SortedDictionary<int, byte[]>();        // photo id -> picture
		public int NextPhoto = 1;
	}

	public sealed class Impression
	{
		public uint Guid;       // who wrote it
		public string Name;
		public string Text;
	}

	public sealed partial class Session
	{
		const uint ITEM_FLOWER = 30010004;      // pDataLib.ITEM_FLOWER_ID
		const uint ITEM_RENAME_CARD = 30030003; // PersonalInfoContentController's rename card
		const byte RENAME_FAILED = 142;         // the error the client takes as a refused rename
		const int MAX_MOODS = 2, MAX_VISITORS = 10, MAX_IMPRESSIONS = 4;

		// u32 guid -> SMSG_PERSONAL_INFO (the layout pDataLib.receiveData reads): u32 guid, str name, str tips,
		// i32 portrait, u32 followers, u8 sex, u8 level, i64 exp, u32 flowers, str moods ("text,time;text,time"),
		// str worn items (the sex's default suit, then the parts worn over it), str wishes, str dance skill ("''"
		// none), i32 last login (0 = online now), i32 channel, str city, i32 furthest push-map stage,
		// i32 n x {u32 guid, str name, i32 portrait, u8 sex, i32 time} visitors, i32 n x {u32 guid, str name,
		// str text} impressions, i32 channel (read while the panel shows). A look at another's page is a visit.
		static void PersonalInfo(Session s, Packet p)
		{
			Role self = s.Playing;
			Role r = s.m_world.FindRole(p.ReadU32());
			if (self == null || r == null)
				return;
			Settings set = s.m_world.Settings;
			Profile pr = r.Profile;
			StringBuilder moods = new StringBuilder(), items = new StringBuilder((30090000 + r.Sex).ToString(CultureInfo.InvariantCulture));
			foreach (KeyValuePair<string, uint> m in pr.Moods)
				moods.Append(moods.Length > 0 ? ";" : "").Append(m.Key).Append(',').Append(m.Value);
			foreach (uint part in r.Look)
			{
				if (part != 0)
					items.Append(';').Append(part);
			}
			uint stage = 0;
			foreach (uint id in r.StageScores.Keys)
				stage = Math.Max(stage, id);
			bool online = s.OnlineSession(r) != null;
			Packet reply = new Packet(Op.SMSG_PERSONAL_INFO).U32(r.Guid).Str(r.Name).Str(r.Tips).I32((int)r.Portrait).U32(s.Fans(r))
				.U8(r.Sex).U8(r.Level).I64(r.Exp).U32(pr.Flowers).Str(moods.ToString()).Str(items.ToString())
				.Str(string.Join(";", r.Wishes)).Str("''").I32(online ? 0 : (int)Math.Max(r.LastOffline, 1)).I32(set.Int("channel"))
				.Str(set.Get("city")).I32((int)stage).I32(pr.Visitors.Count);
			foreach (KeyValuePair<uint, uint> v in pr.Visitors)
			{
				Role visitor = s.m_world.FindRole(v.Key);
				reply.U32(v.Key).Str(visitor.Name).I32((int)visitor.Portrait).U8(visitor.Sex).I32((int)v.Value);
			}
			reply.I32(pr.Impressions.Count);
			foreach (Impression i in pr.Impressions)
				reply.U32(i.Guid).Str(i.Name).Str(i.Text);
			s.Send(reply.I32(set.Int("channel")));
			if (r != self)
			{
				pr.Visitors.RemoveAll(v => v.Key == self.Guid);
				pr.Visitors.Insert(0, new KeyValuePair<uint, uint>(self.Guid, World.Now()));
				if (pr.Visitors.Count > MAX_VISITORS)
					pr.Visitors.RemoveAt(MAX_VISITORS);
			}
		}

		// str name -> u8 1 renamed, one rename card (item 30030003) used up when the bag holds one (its bag change
		// as for a used consumable); a name against the rules of a new character's (4 to 12 UTF-8 bytes, not
		// starting with a digit) or taken by another is refused with error 142, then u8 0.
		static void Rename(Session s, Packet p)
		{
			Role r = s.Playing;
			string name = p.ReadStr();
			if (r == null)
				return;
			int bytes = Encoding.UTF8.GetByteCount(name);
			Role holder = s.FindRoleByName(name);
			bool ok = bytes >= NameMinBytes && bytes <= NameMaxBytes && !char.IsDigit(name[0]) && (holder == null || holder == r);
			s.m_server.Log("game: " + r.Name + " renames to " + name + (ok ? "" : ": refused"));
			Item card = r.Items.Find(it => it.ItemId == ITEM_RENAME_CARD);
			if (ok && card != null)
				s.TakeOne(r, card);
			if (ok)
				r.Name = name;
			else
				s.Error(RENAME_FAILED);
			s.Send(new Packet(Op.SMSG_CHAR_RENAME).U8(ok ? (byte)1 : (byte)0));
		}

		// str signature -> the same back.
		static void ChangeSignature(Session s, Packet p)
		{
			Role r = s.Playing;
			string tips = p.ReadStr();
			if (r == null)
				return;
			r.Tips = tips;
			s.Send(new Packet(Op.SMSG_CHANGE_SIGNATURE).Str(tips));
		}

		// str mood -> the last two moods with their times, as in the personal info.
		static void AddMood(Session s, Packet p)
		{
			Role r = s.Playing;
			string mood = p.ReadStr();
			if (r == null || mood.Length == 0)
				return;
			List<KeyValuePair<string, uint>> moods = r.Profile.Moods;
			moods.Add(new KeyValuePair<string, uint>(mood, World.Now()));
			if (moods.Count > MAX_MOODS)
				moods.RemoveAt(0);
			StringBuilder text = new StringBuilder();
			foreach (KeyValuePair<string, uint> m in moods)
				text.Append(text.Length > 0 ? ";" : "").Append(m.Key).Append(',').Append(m.Value);
			s.Send(new Packet(Op.SMSG_MOOD_TIPS).Str(text.ToString()));
		}

		// str name -> str name, u32 his flowers: one flower (item 30010004) out of the sender's bag onto the
		// player's page. Without a flower nothing is sent back.
		static void PresentFlower(Session s, Packet p)
		{
			Role r = s.Playing;
			Role to = s.FindRoleByName(p.ReadStr());
			if (r == null || to == null || to == r)
				return;
			Item flower = r.Items.Find(it => it.ItemId == ITEM_FLOWER && it.Count > 0);
			if (flower == null)
				return;
			if (--flower.Count > 0)
				s.Send(new Packet(Op.SMSG_ITEM_UPDATE).U16(flower.Slot).U32(flower.ItemId).U16(flower.Count).U8(flower.Equipped).U32(flower.Expiry));
			else
			{
				r.Items.Remove(flower);
				s.Send(new Packet(Op.SMSG_ITEM_LOSE).U16(flower.Slot));
			}
			to.Profile.Flowers++;
			s.m_server.Log("game: " + r.Name + " gives " + to.Name + " a flower (" + to.Profile.Flowers + ")");
			s.Send(new Packet(Op.SMSG_PRESENT_FLOWER).Str(to.Name).U32(to.Profile.Flowers));
		}

		// str name, str text -> u8 result, str text, str writer's name: 1 written; 2 the page has its four
		// already; 3 the two do not follow each other; 4 the writer has one there already.
		static void AddImpression(Session s, Packet p)
		{
			Role r = s.Playing;
			Role to = s.FindRoleByName(p.ReadStr());
			string text = p.ReadStr();
			if (r == null || to == null || to == r)
				return;
			List<Impression> list = to.Profile.Impressions;
			byte result;
			if (list.Count >= MAX_IMPRESSIONS)
				result = 2;
			else if (!r.Follows.ContainsKey(to.Guid) || !to.Follows.ContainsKey(r.Guid))
				result = 3;
			else if (list.Exists(i => i.Guid == r.Guid))
				result = 4;
			else
			{
				list.Add(new Impression { Guid = r.Guid, Name = r.Name, Text = text });
				result = 1;
			}
			s.m_server.Log("game: " + r.Name + " writes an impression of " + to.Name + ": " + result);
			s.Send(new Packet(Op.SMSG_IMPRESSION_TIPS).U8(result).Str(text).Str(r.Name));
		}

		// u32 writer's guid: that impression off one's own page.
		static void DeleteImpression(Session s, Packet p)
		{
			Role r = s.Playing;
			uint guid = p.ReadU32();
			if (r != null)
				r.Profile.Impressions.RemoveAll(i => i.Guid == guid);
		}
	}

	public sealed partial class Gate
	{
		const string AlbumPath = "/album/";

		// GET album/<uid>_<id>.jpg or <uid>_<id>thum.jpg (the album's urlbase; a thumbnail is the picture
		// itself), and c=res&a=getUserIconURL&uid= (the head photo's bytes, not a URL): null when there is none.
		byte[] PhotoFile(string target)
		{
			string path = target.Split('?')[0];
			Dictionary<string, string> query = Query(target);
			string a, uid;
			query.TryGetValue("a", out a);
			query.TryGetValue("uid", out uid);
			lock (m_server.World)
			{
				if (path.StartsWith(AlbumPath))
				{
					string[] name = path.Substring(AlbumPath.Length).Replace("thum.jpg", "").Replace(".jpg", "").Split('_');
					Role r = name.Length == 2 ? FindRole(name[0]) : null;
					int id;
					byte[] photo;
					return r != null && int.TryParse(name[1], out id) && r.Profile.Album.TryGetValue(id, out photo) ? photo : null;
				}
				Role owner = FindRole(uid);
				return a == "getUserIconURL" && owner != null ? owner.Profile.HeadPhoto : null;
			}
		}

		// c=res: uploadImage (form uid, file; isIcon=true the head photo -> {"error":null}, else an album
		// photo -> {"error":null,"fileId":"<id>"}), getUserAlbum&uid= -> {"error":null,"urlbase":"...",
		// "fileIds":{"<id>":<id>,...}}, removeOnePhoto&uid=&fileId= -> {"error":null}.
		string Photos(string a, Dictionary<string, string> query, string head, byte[] body)
		{
			string uid, fileId, isIcon;
			query.TryGetValue("uid", out uid);
			query.TryGetValue("fileId", out fileId);
			query.TryGetValue("isIcon", out isIcon);
			Dictionary<string, byte[]> form = a == "uploadImage" ? Multipart(head, body) : new Dictionary<string, byte[]>();
			byte[] field;
			if (form.TryGetValue("uid", out field))
				uid = Encoding.UTF8.GetString(field);
			lock (m_server.World)
			{
				Role r = FindRole(uid);
				if (r == null)
					return "{\"error\":\"no such user\"}";
				Profile pr = r.Profile;
				if (a == "uploadImage")
				{
					if (!form.TryGetValue("file", out field) || field.Length == 0)
						return "{\"error\":\"no file\"}";
					if (isIcon == "true")
					{
						pr.HeadPhoto = field;
						return "{\"error\":null}";
					}
					int id = pr.NextPhoto++;
					pr.Album[id] = field;
					return "{\"error\":null,\"fileId\":\"" + id + "\"}";
				}
				if (a == "getUserAlbum")
				{
					StringBuilder ids = new StringBuilder();
					foreach (int id in pr.Album.Keys)
						ids.Append(ids.Length > 0 ? "," : "").Append("\"" + id + "\":" + id);
					return "{\"error\":null,\"urlbase\":\"http://127.0.0.1:" + m_server.GatePort + AlbumPath + "\",\"fileIds\":{" + ids + "}}";
				}
				if (a == "removeOnePhoto")
				{
					int id;
					if (int.TryParse(fileId, out id))
						pr.Album.Remove(id);
					return "{\"error\":null}";
				}
			}
			return null;
		}

		Role FindRole(string uid)
		{
			uint guid;
			return uint.TryParse(uid, out guid) ? m_server.World.FindRole(guid) : null;
		}

		static Dictionary<string, string> Query(string target)
		{
			Dictionary<string, string> query = new Dictionary<string, string>();
			int q = target.IndexOf('?');
			if (q < 0)
				return query;
			foreach (string pair in target.Substring(q + 1).Split('&'))
			{
				int eq = pair.IndexOf('=');
				if (eq > 0)
					query[pair.Substring(0, eq)] = Uri.UnescapeDataString(pair.Substring(eq + 1));
			}
			return query;
		}

		// The fields of a multipart/form-data body by name (a file's bytes as sent).
		static Dictionary<string, byte[]> Multipart(string head, byte[] body)
		{
			Dictionary<string, byte[]> fields = new Dictionary<string, byte[]>();
			string boundary = null;
			foreach (string line in head.Split("\r\n"))
			{
				int b = line.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
				if (line.StartsWith("Content-Type:", StringComparison.OrdinalIgnoreCase) && b > 0)
					boundary = line.Substring(b + 9).Split(';')[0].Trim().Trim('"');
			}
			if (boundary == null || body == null)
				return fields;
			byte[] mark = Encoding.ASCII.GetBytes("--" + boundary);
			int at = IndexOf(body, mark, 0);
			while (at >= 0)
			{
				int start = at + mark.Length + 2;         // past the mark and its line end
				int next = IndexOf(body, mark, start);
				int headEnd = next < 0 ? -1 : IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
				if (next < 0 || headEnd < 0 || headEnd > next)
					break;
				string partHead = Encoding.UTF8.GetString(body, start, headEnd - start);
				int n = partHead.IndexOf("name=", StringComparison.OrdinalIgnoreCase);
				if (n >= 0)
				{
					string name = partHead.Substring(n + 5).Split(';', '\r')[0].Trim().Trim('"');
					int from = headEnd + 4, length = next - 2 - from;     // the part ends with a line end
					fields[name] = body.AsSpan(from, Math.Max(0, length)).ToArray();
				}
				at = next;
			}
			return fields;
		}

		static int IndexOf(byte[] data, byte[] what, int from)
		{
			return from >= data.Length ? -1 : data.AsSpan(from).IndexOf(what) is int i && i >= 0 ? from + i : -1;
		}
	}
}
