// Stand-in for the game's servers: the tasks' messages (progress saved, rewards claimed, the day's single-play
// money), stamina (kept and bought), the device's place (GPS), and the in-app store's product list at the gate.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace GameServer
{
	/// <summary>One task of a character, as the client last saved it (CMSG_TASK_SAVE).</summary>
	public sealed class TaskRecord
	{
		public byte Type;
		public byte Locked;
		public int Target1, Target2;
		public byte Target1Done, Target2Done;
		public int Stamp;           // the UTC day it was saved, yyyyMMdd
		public uint RewardTime;     // when this server granted its reward (Unix seconds); 0 = not yet
	}

	public sealed partial class Session
	{
		const byte DailyTask = 2;   // the client's tDataLib.TaskType.kDaily

		// Today as yyyyMMdd, in UTC (the client's uUtils.getTodayStamp) or on this machine's clock.
		static int DayStamp(DateTime day)
		{
			return day.Year * 10000 + day.Month * 100 + day.Day;
		}

		// u32 id, u8 type, u8 locked, i32 reward time, i32 target 1, i32 target 2, u8 target 1 done, u8 target 2
		// done, i32 today: kept as the task's record; the reward time is this server's own.
		static void SaveTask(Session s, Packet p)
		{
			Role r = s.Playing;
			uint id = p.ReadU32();
			if (r == null)
				return;
			TaskRecord t;
			if (!r.Tasks.TryGetValue(id, out t))
				r.Tasks[id] = t = new TaskRecord();
			t.Type = p.ReadU8();
			t.Locked = p.ReadU8();
			p.ReadI32();
			t.Target1 = p.ReadI32();
			t.Target2 = p.ReadI32();
			t.Target1Done = p.ReadU8();
			t.Target2Done = p.ReadU8();
			t.Stamp = p.ReadI32();
			s.m_server.Log("game: " + r.Name + " saved task " + id + ": " + t.Target1 + "/" + t.Target2 + (t.Target1Done + t.Target2Done == 2 ? ", done" : ""));
		}

		// After login: u16 n, n x {u32 id, u8 type, u8 locked, i32 reward time, i32 target 1, i32 target 2,
		// u8 done 1, u8 done 2, i32 day} (SMSG_TASK_LIST), the records kept.
		void SendTasks(Role r)
		{
			Packet p = new Packet(Op.SMSG_TASK_LIST).U16((ushort)r.Tasks.Count);
			foreach (KeyValuePair<uint, TaskRecord> e in r.Tasks)
			{
				TaskRecord t = e.Value;
				p.U32(e.Key).U8(t.Type).U8(t.Locked).I32((int)t.RewardTime).I32(t.Target1).I32(t.Target2)
					.U8(t.Target1Done).U8(t.Target2Done).I32(t.Stamp);
			}
			Send(p);
		}

		// u32 id -> u32 id, u8 0 granted (the task's coins and diamonds of the settings' task_rewards, new balances
		// first), 1 claimed already (a daily task: today), 2 not done (a daily task: not today).
		static void TaskReward(Session s, Packet p)
		{
			Role r = s.Playing;
			uint id = p.ReadU32();
			if (r == null)
				return;
			TaskRecord t;
			int today = DayStamp(DateTime.UtcNow);
			byte state;
			if (!r.Tasks.TryGetValue(id, out t) || t.Target1Done + t.Target2Done != 2 || (t.Type == DailyTask && t.Stamp != today))
				state = 2;
			else if (t.RewardTime != 0 && (t.Type != DailyTask || DayStamp(DateTimeOffset.FromUnixTimeSeconds(t.RewardTime).UtcDateTime) == today))
				state = 1;
			else
			{
				state = 0;
				t.RewardTime = World.Now();
				foreach (uint[] row in s.m_world.Settings.Rows("task_rewards"))
				{
					if (row[0] != id)
						continue;
					if (row.Length > 1 && row[1] > 0)
					{
						r.BGold += row[1];
						s.Send(new Packet(Op.SMSG_SELF_CHANGE_FORTUNE).U8(2).I64(r.BGold));
					}
					if (row.Length > 2 && row[2] > 0)
					{
						r.Gold += row[2];
						s.Send(new Packet(Op.SMSG_SELF_CHANGE_FORTUNE).U8(1).I64(r.Gold));
					}
				}
			}
			s.m_server.Log("game: " + r.Name + " claims task " + id + ": " + state);
			s.Send(new Packet(Op.SMSG_TASK_REWARD).U32(id).U8(state));
		}

		// u16 n, n x {u32 song, u8 difficulty, u32 start, u32 coins} -> u32 coins, u8 0: the songs' coins once more;
		// 1 beyond the day's single_play_daily_max; 2 a song not played today (UTC).
		static void SinglePlayReward(Session s, Packet p)
		{
			Role r = s.Playing;
			if (r == null)
				return;
			int today = DayStamp(DateTime.UtcNow);
			if (r.SinglePlayDay != today)
			{
				r.SinglePlayDay = today;
				r.SinglePlayClaimed = 0;
			}
			byte error = 0;
			long coins = 0;
			int n = p.ReadU16();
			for (int i = 0; i < n; i++)
			{
				p.ReadU32();
				p.ReadU8();
				uint start = p.ReadU32();
				coins += p.ReadU32();
				if (start > World.Now() || DayStamp(DateTimeOffset.FromUnixTimeSeconds(start).UtcDateTime) != today)
					error = 2;
			}
			if (error == 0 && r.SinglePlayClaimed + coins > s.m_world.Settings.Int("single_play_daily_max"))
				error = 1;
			if (error == 0)
			{
				r.SinglePlayClaimed += coins;
				r.BGold += coins;
				s.Send(new Packet(Op.SMSG_SELF_CHANGE_FORTUNE).U8(2).I64(r.BGold));
			}
			s.m_server.Log("game: " + r.Name + " claims " + coins + " single-play coins: " + error);
			s.Send(new Packet(Op.SMSG_SINGLE_PLAY_REWARD).U32(error == 0 ? (uint)coins : 0).U8(error));
		}

		// u16 power: the stamina the client has now, counted from now (SMSG_SELF_INFO gives both back).
		static void SavePower(Session s, Packet p)
		{
			Role r = s.Playing;
			ushort power = p.ReadU16();
			if (r == null)
				return;
			r.Power = power;
			r.PowerSaveTime = (int)World.Now();
			s.m_server.Log("game: " + r.Name + " has " + power + " stamina");
		}

		// -> u8 0 bought: the day's n-th refill costs the n-th price of power_supply (n:diamonds, the client's
		// Configs/Physical_PowerSupply), out of the diamonds, and the stamina is full from now (max_power of the
		// role's level); 1 no refill left today; 2 not enough diamonds.
		static void BuyPower(Session s, Packet p)
		{
			Role r = s.Playing;
			if (r == null)
				return;
			int today = DayStamp(DateTime.Today);
			if (r.PowerBuyDay != today)
			{
				r.PowerBuyDay = today;
				r.PowerBuys = 0;
			}
			long cost = -1;
			foreach (uint[] row in s.m_world.Settings.Rows("power_supply"))
			{
				if (row[0] == r.PowerBuys + 1)
					cost = row[1];
			}
			byte result;
			if (cost < 0)
				result = 1;
			else if (r.Gold < cost)
				result = 2;
			else
			{
				result = 0;
				r.PowerBuys++;
				r.Gold -= cost;
				foreach (uint[] row in s.m_world.Settings.Rows("max_power"))
				{
					if (row[0] <= r.Level)
						r.Power = (ushort)row[1];
				}
				r.PowerSaveTime = (int)World.Now();
				s.Send(new Packet(Op.SMSG_SELF_CHANGE_FORTUNE).U8(1).I64(r.Gold));
			}
			s.m_server.Log("game: " + r.Name + " buys stamina (" + r.PowerBuys + " today): " + result);
			s.Send(new Packet(Op.SMSG_PHYSICAL_POWER_PURCHASE).U8(result));
		}

		// f32 longitude, f32 latitude: where the device is.
		static void SyncGps(Session s, Packet p)
		{
			Role r = s.Playing;
			float longitude = BitConverter.Int32BitsToSingle(p.ReadI32());
			float latitude = BitConverter.Int32BitsToSingle(p.ReadI32());
			if (r == null)
				return;
			r.Longitude = longitude;
			r.Latitude = latitude;
			s.m_server.Log("game: " + r.Name + " is at " + latitude + ", " + longitude);
		}
	}

	public sealed partial class Gate
	{
		// GET payment/index.php?c=main&a=getInventory&uid=<guid>&locale=: the settings' store_products
		// (id:price:title, comma-separated) as [{"ProductID","Price","Title"}], or an error for an unknown uid.
		string Inventory(string uid)
		{
			uint guid;
			lock (m_server.World)
			{
				if (!uint.TryParse(uid, out guid) || m_server.World.FindRole(guid) == null)
					return "{\"error\":\"no such user\"}";
			}
			List<Dictionary<string, string>> products = new List<Dictionary<string, string>>();
			foreach (string entry in m_server.World.Settings.Get("store_products").Split(',', StringSplitOptions.RemoveEmptyEntries))
			{
				string[] f = entry.Trim().Split(':');
				if (f.Length == 3)
					products.Add(new Dictionary<string, string> { { "ProductID", f[0] }, { "Price", f[1] }, { "Title", f[2] } });
			}
			return JsonSerializer.Serialize(products, new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
		}
	}
}
