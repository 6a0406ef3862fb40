// Stand-in for the game's servers: the settings and the shared state (accounts and their characters, in memory).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace GameServer
{
	/// <summary>key=value lines; '#' starts a comment line. Later entries (or the command line) override earlier ones.</summary>
	public sealed class Settings
	{
		readonly Dictionary<string, string> m_values = new Dictionary<string, string>();

		public static Settings Load(string file)
		{
			Settings s = new Settings();
			foreach (string line in File.ReadAllLines(file))
				s.Set(line);
			return s;
		}

		public void Set(string line)
		{
			line = line.Trim();
			int eq = line.IndexOf('=');
			if (line.Length == 0 || line.StartsWith("#") || eq < 0)
				return;
			m_values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
		}

		public string Get(string key)
		{
			string v;
			return m_values.TryGetValue(key, out v) ? v : "";
		}

		public int Int(string key)
		{
			int v;
			int.TryParse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out v);
			return v;
		}

		/// <summary>A comma-separated list of entries, each split on ':' into numbers.</summary>
		public List<uint[]> Rows(string key)
		{
			List<uint[]> rows = new List<uint[]>();
			foreach (string entry in Get(key).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
				rows.Add(Array.ConvertAll(entry.Trim().Split(':'), p => uint.Parse(p, CultureInfo.InvariantCulture)));
			return rows;
		}
	}

	public sealed class Item
	{
		public ushort Slot;
		public uint ItemId;
		public ushort Count;
		public byte Equipped;
		public uint Expiry;     // Unix seconds; 0 = permanent
	}

	public sealed class Role
	{
		public uint Guid;
		public string Name;
		public string Tips;
		public byte Level;
		public long Exp;
		public byte Sex;
		public uint Portrait;
		public long Gold;
		public long BGold;
		public ushort Power;
		public int PowerSaveTime;
		// The worn parts in the order of SMSG_UNIT_CREATE: hair, face, cloth, trousers, shoes, left hand, wing,
		// badge, mask, body effect, wrist effect, foot effect, stockings, up head, shoulder, hand, right hand, suit.
		// 0 = the sex's default part.
		public uint[] Look = new uint[18];
		public short X, Y, Z;       // where it stopped in the lobby (CMSG_MOVE), in hundredths of a unit
		public byte Dir;
		public List<Item> Items = new List<Item>();
		public List<uint> Wishes = new List<uint>();
		public List<uint> Music = new List<uint>();
		public Dictionary<uint, uint> StageScores = new Dictionary<uint, uint>();   // push-map stage -> best score
		public Profile Profile = new Profile();     // its profile page, head photo and album (Profiles.cs)
		// The friend lists (stubs/GameServer/Social.cs), by the other character's guid -> Unix time: whom this one
		// follows (CMSG_ATTENTION) since when, its last mail with each partner, its last dance with each dancer.
		public Dictionary<uint, uint> Follows = new Dictionary<uint, uint>();
		public Dictionary<uint, uint> MailedAt = new Dictionary<uint, uint>();
		public Dictionary<uint, uint> DancedAt = new Dictionary<uint, uint>();
		public uint LastOffline;    // when its connection last closed
		// Tasks, stamina and GPS (stubs/GameServer/Tasks.cs): the tasks by id; the refills bought on PowerBuyDay
		// and the single-play coins claimed on SinglePlayDay (yyyyMMdd); where the device last was.
		public Dictionary<uint, TaskRecord> Tasks = new Dictionary<uint, TaskRecord>();
		public int PowerBuyDay, PowerBuys;
		public int SinglePlayDay;
		public long SinglePlayClaimed;
		public float Latitude, Longitude;
	}

	public sealed class Account
	{
		public string Name;
		public string Password;
		public bool Bound;      // registered with a name and password (not a guest)
		public Role Role;       // null until the character is created
	}

	/// <summary>What every connection shares. Handlers run under a lock on it.</summary>
	public sealed class World
	{
		public readonly Settings Settings;
		public readonly Dictionary<string, Account> Accounts = new Dictionary<string, Account>();
		public readonly List<Session> Online = new List<Session>();     // the connections whose character is in the world
		public readonly List<Room> Rooms = new List<Room>();           // the dance rooms of every channel (Rooms.cs)
		public int NextRoomId = 1001;
		uint m_nextGuid = 10001;

		public World(Settings settings)
		{
			Settings = settings;
		}

		public static uint Now()
		{
			return (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}

		public Account Find(string name)
		{
			Account a;
			return Accounts.TryGetValue(name, out a) ? a : null;
		}

		public Account AddAccount(string name, string password, bool bound)
		{
			Account a = new Account { Name = name, Password = password, Bound = bound };
			Accounts[name] = a;
			return a;
		}

		public bool RoleNameTaken(string name)
		{
			foreach (Account a in Accounts.Values)
			{
				if (a.Role != null && a.Role.Name == name)
					return true;
			}
			return false;
		}

		/// <summary>A new character: what the client chose, and the start level, money and items of the settings, then the
		/// default pieces of its sex, worn.</summary>
		public Role NewRole(string name, string tips, byte level, byte sex, uint portrait)
		{
			Role r = new Role
			{
				Guid = m_nextGuid++,
				Name = name,
				Tips = tips,
				Level = (byte)Math.Max(level, Settings.Int("start_level")),
				Sex = sex,
				Portrait = portrait,
				Gold = Settings.Int("start_gold"),
				BGold = Settings.Int("start_bgold"),
				Power = (ushort)Settings.Int("start_power"),
				PowerSaveTime = (int)Now(),
			};
			foreach (uint[] row in Settings.Rows("start_items"))
				r.Items.Add(new Item { Slot = (ushort)r.Items.Count, ItemId = row[0], Count = (ushort)(row.Length > 1 ? row[1] : 1) });
			foreach (uint[] row in Settings.Rows("default_items_" + sex))
				r.Items.Add(new Item { Slot = (ushort)r.Items.Count, ItemId = row[0], Count = 1, Equipped = 1 });
			foreach (uint[] row in Settings.Rows("start_music"))
				r.Music.Add(row[0]);
			return r;
		}

		public Role FindRole(uint guid)
		{
			foreach (Account a in Accounts.Values)
			{
				if (a.Role != null && a.Role.Guid == guid)
					return a.Role;
			}
			return null;
		}
	}
}
