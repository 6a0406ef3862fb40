// Stand-in for the game's servers: the songs' messages (buying a song, the recommended songs, the end of a
// solo dance, the push map's records and friend ranks) and the song files the gate serves.
using System;
using System.Collections.Generic;
using System.IO;

namespace GameServer
{
	public sealed partial class Session
	{
		int m_recommendStart;   // where the next recommended list starts in the settings' recommend_songs

		Role Playing
		{
			get { return m_account == null ? null : m_account.Role; }
		}

		// u32 music -> u32 music, u8 1 bought (or already owned), 0 not enough money. The price comes out of
		// the coins (BGold), else out of the diamonds (Gold, gold_per_diamond coins each), as the client
		// checks it (GameData.DiamondReplaceGold); the new balance goes first (SMSG_SELF_CHANGE_FORTUNE).
		static void BuyMusic(Session s, Packet p)
		{
			Role r = s.Playing;
			uint music = p.ReadU32();
			if (r == null)
				return;
			bool ok = r.Music.Contains(music) || s.Pay(r, Price(s.m_world.Settings, music));
			if (ok && !r.Music.Contains(music))
				r.Music.Add(music);
			s.m_server.Log("game: " + r.Name + " buys song " + music + (ok ? "" : ": not enough money"));
			s.Send(new Packet(Op.SMSG_BUY_MUSIC).U32(music).U8(ok ? (byte)1 : (byte)0));
		}

		static int Price(Settings settings, uint music)
		{
			foreach (uint[] row in settings.Rows("music_prices"))
			{
				if (row[0] == music)
					return (int)row[1];
			}
			return 0;
		}

		bool Pay(Role r, int coins)
		{
			if (r.BGold >= coins)
			{
				r.BGold -= coins;
				Send(new Packet(Op.SMSG_SELF_CHANGE_FORTUNE).U8(2).I64(r.BGold));
				return true;
			}
			int perDiamond = Math.Max(1, m_world.Settings.Int("gold_per_diamond"));
			int diamonds = (coins + perDiamond - 1) / perDiamond;
			if (r.Gold < diamonds)
				return false;
			r.Gold -= diamonds;
			Send(new Packet(Op.SMSG_SELF_CHANGE_FORTUNE).U8(1).I64(r.Gold));
			return true;
		}

		// u8 mode -> 4 x u32 music (0 = none): the next four of the settings' recommend_songs, round the list.
		static void RecommendSongs(Session s, Packet p)
		{
			if (s.Playing != null)
				s.Send(s.NextRecommended(Op.SMSG_RECOMMEND_SONGS));
		}

		// u8 mode -> the same, for refresh_cost coins (or diamonds).
		static void RefreshRecommendSongs(Session s, Packet p)
		{
			Role r = s.Playing;
			if (r != null && s.Pay(r, s.m_world.Settings.Int("refresh_cost")))
				s.Send(s.NextRecommended(Op.SMSG_REFRESH_RECOMMEND_SONGS));
		}

		Packet NextRecommended(Op op)
		{
			List<uint[]> songs = m_world.Settings.Rows("recommend_songs");
			Packet p = new Packet(op);
			for (int i = 0; i < 4; i++)
				p.U32(i < songs.Count ? songs[(m_recommendStart + i) % songs.Count][0] : 0);
			if (songs.Count > 0)
				m_recommendStart = (m_recommendStart + 1) % songs.Count;
			return p;
		}

		// u8 level, i64 exp, i64 coins: what the client's account holds after a solo dance.
		static void FinishSoloDance(Session s, Packet p)
		{
			Role r = s.Playing;
			if (r == null)
				return;
			r.Level = p.ReadU8();
			r.Exp = p.ReadI64();
			r.BGold = p.ReadI64();
			s.m_server.Log("game: " + r.Name + " finished a dance: level " + r.Level + ", exp " + r.Exp + ", coins " + r.BGold);
		}

		// u32 stage, u8 locked, u8 passed, u8 star, u8 all combo, u8 all master, u32 best score, u16 best combo,
		// u16 best accuracy: the best score is kept for the stage's friend ranks.
		static void SaveStage(Session s, Packet p)
		{
			Role r = s.Playing;
			if (r == null)
				return;
			uint stage = p.ReadU32();
			p.ReadU8();
			p.ReadU8();
			byte star = p.ReadU8();
			p.ReadU8();
			p.ReadU8();
			uint score = p.ReadU32();
			uint best;
			if (!r.StageScores.TryGetValue(stage, out best) || score > best)
				r.StageScores[stage] = score;
			s.m_server.Log("game: " + r.Name + " saved stage " + stage + ": " + star + " stars, " + score);
		}

		// u32 stage -> u32 stage, u16 n, n x {u32 guid, str name, u8 sex, u32 best score, u32 portrait}: every
		// other character with a score on the stage (the stand-in has no friend lists).
		static void StageRanks(Session s, Packet p)
		{
			Role self = s.Playing;
			uint stage = p.ReadU32();
			if (self == null)
				return;
			List<Role> others = new List<Role>();
			foreach (Account a in s.m_world.Accounts.Values)
			{
				if (a.Role != null && a.Role != self && a.Role.StageScores.ContainsKey(stage))
					others.Add(a.Role);
			}
			Packet reply = new Packet(Op.SMSG_PUSHMAP_MISSION_FRIEND_RANK).U32(stage).U16((ushort)others.Count);
			foreach (Role r in others)
				reply.U32(r.Guid).Str(r.Name).U8(r.Sex).U32(r.StageScores[stage]).U32(r.Portrait);
			s.Send(reply);
		}
	}

	public sealed partial class Gate
	{
		// GET Download/Music/<song>/<file> (the client's AssetBaseUrl + "Download/Music"): a song's files,
		// from the Music folder beside the program; null for another path or a missing file.
		static byte[] MusicFile(string target)
		{
			string path = target.Split('?')[0];
			const string prefix = "/Download/Music/";
			if (!path.StartsWith(prefix))
				return null;
			string[] parts = Uri.UnescapeDataString(path.Substring(prefix.Length)).Split('/');
			if (parts.Length != 2)
				return null;
			string file = Path.Combine(AppContext.BaseDirectory, "Music", parts[0], parts[1]);
			return File.Exists(file) ? File.ReadAllBytes(file) : null;
		}
	}
}
