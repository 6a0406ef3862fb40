// Stand-in for the game's servers: one client's connection to the game server, and the handlers, one per opcode.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;

namespace GameServer
{
	public sealed partial class Session
	{
		// What each opcode does; an opcode not listed is dropped.
		static readonly Dictionary<Op, Action<Session, Packet>> Handlers = new Dictionary<Op, Action<Session, Packet>>
		{
			{ Op.MSG_PING, Ping },
			{ Op.CMSG_PREAUTH, PreAuth },
			{ Op.CMSG_PREAUTH_RECONNECT, Reconnect },
			{ Op.CMSG_AUTH, Auth },
			{ Op.CMSG_CHAR_CREATE, CreateChar },
			{ Op.CMSG_ENTER_GAME, EnterGame },
			{ Op.CMSG_REGISTER_ACC, Register },
			{ Op.CMSG_BINDING_ACC, Bind },
			{ Op.CMSG_PLAYER_LOGOUT, Logout },
			{ Op.SMSG_UPDATE_SHOW, UpdateShow },
			{ Op.CMSG_MOVE, Move },
			{ Op.CMSG_BUY_MUSIC, BuyMusic },
			{ Op.CMSG_FETCH_RECOMMEND_SONGS, RecommendSongs },
			{ Op.CMSG_REFRESH_RECOMMEND_SONGS, RefreshRecommendSongs },
			{ Op.CMSG_FINISH_A_DANCE_SINGLE, FinishSoloDance },
			{ Op.CMSG_PUSHMAP_MISSION_SAVE, SaveStage },
			{ Op.CMSG_PUSHMAP_MISSION_FRIEND_RANK, StageRanks },
			{ Op.CMSG_BUY_MALL_ITEM, BuyMallItem },
			{ Op.CMSG_BATCH_BUY_MALL_ITEM, BatchBuyMallItem },
			{ Op.CMSG_FULFIL_HIS_WISH, FulfilWish },
			{ Op.CMSG_WISH_STH, Wish },
			{ Op.CMSG_DEL_WISH, DeleteWish },
			{ Op.CMSG_EQUIP_ITEM, EquipItem },
			{ Op.CMSG_UNEQUIP_ITEM, UnEquipItem },
			{ Op.CMSG_ITEM_DROP, DropItem },
			{ Op.CMSG_PERSONAL_INFO, PersonalInfo },
			{ Op.CMSG_CHAR_RENAME, Rename },
			{ Op.CMSG_CHANGE_SIGNATURE, ChangeSignature },
			{ Op.CMSG_ADD_MOOD_TIPS, AddMood },
			{ Op.CMSG_PRESENT_FLOWER, PresentFlower },
			{ Op.CMSG_IMPRESSION_TIPS, AddImpression },
			{ Op.CMSG_DEL_IMPRESSION_TIPS, DeleteImpression },
			{ Op.CMSG_CHANNEL_CROWD, ChannelCrowd },
			{ Op.CMSG_SWITCH_CHANNEL, SwitchChannel },
			{ Op.CMSG_ROOM_INST_LIST, RoomList },
			{ Op.CMSG_REFASH_ROOM_DATA, RefreshRooms },
			{ Op.CMSG_CREATE_ROOM, CreateRoom },
			{ Op.CMSG_JOIN_ROOM, JoinRoom },
			{ Op.CMSG_ENTER_DANCE_MODE_ROOM, QuickMatch },
			{ Op.CMSG_LEAVE_ROOM, LeaveRoom },
			{ Op.CMSG_ROOM_READY, Ready },
			{ Op.CMSG_ROOM_HOLD, Hold },
			{ Op.CMSG_ROOM_START, Start },
			{ Op.CMSG_SELECT_SONG, SelectSong },
			{ Op.CMSG_ROOM_KICK, Kick },
			{ Op.CMSG_ROOM_INVITE_LIST, InviteList },
			{ Op.CMSG_ROOM_INVITE, Invite },
			{ Op.CMSG_ROOM_QUICK_INVITE, QuickInvite },
			{ Op.CMSG_ROOM_INVITE_ACCEPT, AcceptInvite },
			{ Op.CMSG_ROOM_INVITE_REFUSE, RefuseInvite },
			{ Op.CMSG_SWAP_GROUP, SwapGroup },
			{ Op.CMSG_CHAT, Chat },
			{ Op.CMSG_SEND_MAIL, SendMail },
			{ Op.CMSG_ATTENTION, Follow },
			{ Op.CMSG_CANCEL_ATTENTION, Unfollow },
			{ Op.CMSG_TASK_SAVE, SaveTask },
			{ Op.CMSG_TASK_REWARD, TaskReward },
			{ Op.CMSG_SINGLE_PLAY_REWARD, SinglePlayReward },
			{ Op.CMSG_PHYSICAL_POWER, SavePower },
			{ Op.CMSG_PHYSICAL_POWER_PURCHASE, BuyPower },
			{ Op.CMSG_SYNC_GPS, SyncGps },
			{ Op.CMSG_RHYTHM_HIT, RhythmHit },
			{ Op.CMSG_FINISH_A_DANCE_MULTI, FinishMultiDance },
			{ Op.CMSG_I_CHOOSE_U_DATE_MODE, ChooseDatePartner },
			{ Op.CMSG_SOCIAL_ANIMATION, SocialAnimation },
		};

		// The client's own rules for a registered name and password (aRegController, aBindingController).
		static readonly Regex AccountName = new Regex("^[A-Za-z0-9_]{4,18}$");
		static readonly Regex AccountPassword = new Regex("^[A-Za-z0-9]{6,18}$");
		// A character's name: 4 to 12 UTF-8 bytes (RegisterUI's rule), not starting with a digit.
		const int NameMinBytes = 4, NameMaxBytes = 12;

		readonly Server m_server;
		readonly World m_world;
		readonly NetworkStream m_stream;
		Account m_preAuthed;    // CMSG_PREAUTH accepted this account
		Account m_account;      // logged in (CMSG_AUTH)

		public Session(Server server, TcpClient client)
		{
			m_server = server;
			m_world = server.World;
			m_stream = client.GetStream();
		}

		/// <summary>Reads frames until the client goes; each is handled under the world's lock.</summary>
		public void Run()
		{
			try
			{
				Packet p;
				while ((p = Packet.ReadFrom(m_stream)) != null)
				{
					Action<Session, Packet> handler;
					if (p.Op != Op.MSG_PING)
						m_server.Log("game: " + p.Op + (m_account != null ? " from " + m_account.Name : ""));
					if (!Handlers.TryGetValue(p.Op, out handler))
						continue;
					lock (m_world)
						handler(this, p);
				}
			}
			catch (IOException)
			{
			}
			catch (ObjectDisposedException)
			{
			}
			lock (m_world)
				LeaveRoom();
			lock (m_world)
				SocialLeave();
			m_server.Log("game: connection closed" + (m_account != null ? " (" + m_account.Name + ")" : ""));
		}

		void Send(Packet p)
		{
			byte[] frame = p.ToFrame();
			lock (m_stream)
				m_stream.Write(frame, 0, frame.Length);
		}

		void Error(ushort code)
		{
			m_server.Log("game: refused with error " + code);
			Send(new Packet(Op.SMSG_ERROR_MESSAGE).U16(code).U8(0));
		}

		// ---- the handlers ----

		static void Ping(Session s, Packet p)
		{
			s.Send(new Packet(Op.MSG_PONG).I64(p.ReadI64()));
		}

		// str account, str password, u8 binding (0 = a guest, whose account is made at its first login).
		static void PreAuth(Session s, Packet p)
		{
			s.PreAuth(p.ReadStr(), p.ReadStr(), p.ReadU8());
		}

		void PreAuth(string name, string password, byte binding)
		{
			Account a = m_world.Find(name);
			if (a == null && binding == 0)
				a = m_world.AddAccount(name, password, false);
			if (a == null || a.Password != password)
			{
				m_server.Log("game: wrong account or password for " + name);
				Send(new Packet(Op.SMSG_PREAUTH).U8(0));
				return;
			}
			m_preAuthed = a;
			Send(new Packet(Op.SMSG_PREAUTH).U8(2));
			Send(new Packet(Op.SMSG_PREAUTH_READY));
		}

		// As CMSG_PREAUTH; a character still in the world is resumed, otherwise it is a fresh login.
		static void Reconnect(Session s, Packet p)
		{
			string name = p.ReadStr(), password = p.ReadStr();
			Account a = s.m_world.Find(name);
			if (a != null && a.Password == password && a.Role != null)
			{
				s.m_preAuthed = s.m_account = a;
				s.DropOthers(a);
				s.Send(new Packet(Op.SMSG_PREAUTH_RECONNECT));
				return;
			}
			s.PreAuth(name, password, p.ReadU8());
		}

		static void Auth(Session s, Packet p)
		{
			Account a = s.m_world.Find(p.ReadStr());
			if (a == null || a != s.m_preAuthed || a.Password != p.ReadStr())
			{
				s.Send(new Packet(Op.SMSG_PREAUTH).U8(0));
				return;
			}
			s.m_account = a;
			s.DropOthers(a);
			s.SendSelectChar();
		}

		// Logged in elsewhere: another connection that holds the account gets SMSG_DROP_CLIENT (u8 reason, which the
		// client does not read), leaves the world and is closed.
		void DropOthers(Account a)
		{
			foreach (Session other in m_world.Online.ToArray())
			{
				if (other == this || other.m_account != a)
					continue;
				m_server.Log("game: " + a.Name + " logged in elsewhere, the older connection is dropped");
				other.Send(new Packet(Op.SMSG_DROP_CLIENT).U8(0));
				other.LeaveRoom();
				other.SocialLeave();
				other.m_account = other.m_preAuthed = null;
				other.m_stream.Close();
			}
		}

		// u32 now, u8 n, n x {str account, str name, u8 level}: the account's character, if it has one.
		void SendSelectChar()
		{
			Packet p = new Packet(Op.SMSG_SELECT_CHAR).U32(World.Now());
			Role r = m_account.Role;
			if (r == null)
				p.U8(0);
			else
				p.U8(1).Str(m_account.Name).Str(r.Name).U8(r.Level);
			Send(p);
		}

		// str name, str tips, u8 level, u8 sex, u8 suit, u8 portrait
		static void CreateChar(Session s, Packet p)
		{
			if (s.m_account == null)
				return;
			string name = p.ReadStr(), tips = p.ReadStr();
			byte level = p.ReadU8(), sex = p.ReadU8();
			p.ReadU8();
			byte portrait = p.ReadU8();
			int bytes = Encoding.UTF8.GetByteCount(name);
			if (s.m_account.Role != null)
				s.Error(ErrorCode.ER_CCR_ListFull);
			else if (bytes == 0)
				s.Error(ErrorCode.ER_CCR_NullName);
			else if (bytes > NameMaxBytes)
				s.Error(ErrorCode.ER_CCR_NameTooLong);
			else if (bytes < NameMinBytes)
				s.Error(ErrorCode.ER_CCR_NameTooShort);
			else if (char.IsDigit(name[0]))
				s.Error(ErrorCode.ER_CCR_NameNumberStart);
			else if (s.m_world.RoleNameTaken(name))
				s.Error(ErrorCode.ER_CCR_AlreadyExist);
			else
			{
				s.m_account.Role = s.m_world.NewRole(name, tips, level, sex, portrait);
				s.SendSelectChar();
			}
		}

		// u8 0, u8 level, i64 exp, u8 n, n x u32 part: the level and experience gained offline, then the world.
		static void EnterGame(Session s, Packet p)
		{
			Role r = s.m_account == null ? null : s.m_account.Role;
			if (r == null)
				return;
			p.ReadU8();
			byte level = p.ReadU8();
			long exp = p.ReadI64();
			if (level > r.Level || (level == r.Level && exp > r.Exp))
			{
				r.Level = level;
				r.Exp = exp;
			}
			s.EnterWorld(r);
		}

		// What the client waits for after login, in the order its handlers need.
		void EnterWorld(Role r)
		{
			Settings set = m_world.Settings;
			List<uint[]> mall = set.Rows("mall");
			Packet p = new Packet(Op.SMSG_ITEM_MALL_LIST).U16((ushort)mall.Count);
			for (int i = 0; i < mall.Count; i++)
				p.U16((ushort)i).U32(mall[i][0]).U32(mall[i][1]).U8(mall[i].Length > 2 ? (byte)mall[i][2] : (byte)0).U8(mall[i].Length > 3 ? (byte)mall[i][3] : (byte)0);
			Send(p);

			p = new Packet(Op.SMSG_ITEM_LIST).U8((byte)r.Items.Count);
			foreach (Item it in r.Items)
				p.U16(it.Slot).U32(it.ItemId).U16(it.Count).U8(it.Equipped).U32(it.Expiry);
			Send(p);

			p = new Packet(Op.SMSG_UNIT_CREATE).U8(0).U8(1).I16(r.X).I16(r.Y).I16(r.Z).U8(r.Dir).U32(World.Now())
				.Str(r.Name).Str(r.Tips).U32(r.Guid).U8(r.Level).I64(r.Exp).U8(r.Sex).U32(r.Portrait);
			foreach (uint part in r.Look)
				p.U32(part);
			Send(p);

			p = new Packet(Op.SMSG_SELF_INFO).U8((byte)set.Int("bag_extension")).U8((byte)set.Int("wish_max")).U8(r.Level).I64(r.Exp)
				.U8(r.Sex).U32(r.Portrait).U32(0).U32(0).I64(r.Gold).I64(r.BGold).U16(r.Power).I32(r.PowerSaveTime).I32((int)World.Now())
				.U8(0).U8((byte)r.Wishes.Count);
			foreach (uint w in r.Wishes)
				p.U32(w);
			Send(p);

			p = new Packet(Op.SMSG_WISH_LIST).U8((byte)r.Wishes.Count);
			foreach (uint w in r.Wishes)
				p.U32(w);
			Send(p);

			p = new Packet(Op.SMSG_PURCHASED_MUSICLIST).U32(r.Guid).I32(r.Music.Count);
			foreach (uint m in r.Music)
				p.U32(m);
			Send(p);

			SendTasks(r);

			// i32 channel, u8 ask (1 = the lobby), i32 seconds to start, i32 room, u8 mode, u8 single mode
			Send(new Packet(Op.SMSG_ENTER_LEVEL).I32(set.Int("channel")).U8(1).I32(0).I32(0).U8(0).U8(0));
			SocialEnter(r);
			m_server.Log("game: " + m_account.Name + " entered as " + r.Name + " (guid " + r.Guid + ", level " + r.Level + ")");
		}

		// str name, str password -> u8 1 registered, 0 refused (name taken or against the rules)
		static void Register(Session s, Packet p)
		{
			string name = p.ReadStr(), password = p.ReadStr();
			bool ok = AccountName.IsMatch(name) && password.Length >= 6 && password.Length <= 18 && s.m_world.Find(name) == null;
			if (ok)
				s.m_world.AddAccount(name, password, true);
			s.m_server.Log("game: register " + name + (ok ? " done" : " refused"));
			s.Send(new Packet(Op.SMSG_REGISTER_ACC).U8(ok ? (byte)1 : (byte)0));
		}

		// str new name, str password, str old name -> u8 1 bound; 0 the old name is not the logged-in account,
		// 2 the new name is taken or against the rules, 3 the account is bound already
		static void Bind(Session s, Packet p)
		{
			string name = p.ReadStr(), password = p.ReadStr(), old = p.ReadStr();
			Account a = s.m_account;
			byte result;
			if (a == null || a.Name != old)
				result = 0;
			else if (a.Bound)
				result = 3;
			else if (!AccountName.IsMatch(name) || !AccountPassword.IsMatch(password) || s.m_world.Find(name) != null)
				result = 2;
			else
			{
				s.m_world.Accounts.Remove(a.Name);
				a.Name = name;
				a.Password = password;
				a.Bound = true;
				s.m_world.Accounts[name] = a;
				result = 1;
			}
			s.m_server.Log("game: bind " + old + " to " + name + ": " + result);
			s.Send(new Packet(Op.SMSG_BINDING_ACC).U8(result));
		}

		static void Logout(Session s, Packet p)
		{
			s.LeaveRoom();
			s.SocialLeave();
			s.m_account = s.m_preAuthed = null;
		}

		// 8 x u32: hair, face, cloth, trousers, shoes, left hand, wing, suit (ReqPlayerUpdateAvatar)
		static void UpdateShow(Session s, Packet p)
		{
			Role r = s.m_account == null ? null : s.m_account.Role;
			if (r == null)
				return;
			foreach (int i in new[] { 0, 1, 2, 3, 4, 5, 6, 17 })
				r.Look[i] = p.ReadU32();
		}

		// i16 x, i16 y, i16 z (hundredths of a unit), u8 dir (tens of degrees): where the character stopped in the
		// lobby, sent back in its SMSG_UNIT_CREATE at the next login.
		static void Move(Session s, Packet p)
		{
			Role r = s.Playing;
			if (r == null)
				return;
			r.X = (short)p.ReadU16();
			r.Y = (short)p.ReadU16();
			r.Z = (short)p.ReadU16();
			r.Dir = p.ReadU8();
		}
	}
}
