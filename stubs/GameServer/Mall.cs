// Stand-in for the game's servers: the mall and the bag: buying (one item, a count of it or a rental; the tried-on
// outfit at once), wishes and fulfilling another player's wish, wearing, using and dropping items. Each character's
// diamonds, bag and wishes are kept in World's roles.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public sealed partial class Session
	{
		// The client keeps the default clothes of the character's sex in the slots just after the bag's own
		// (dLocalAccountList.UpdateBag), so an item the server gives takes a slot from here on.
		const ushort FIRST_GIVEN_SLOT = 100;
		const uint DAY = 86400;

		// u16 mall index, u32 count, u8 time (0 for good, 1 seven days, 2 thirty days) -> the new diamonds
		// (SMSG_SELF_CHANGE_FORTUNE), then the item (SMSG_ITEM_GAIN); CR_NoEnoughGold when they don't cover it.
		static void BuyMallItem(Session s, Packet p)
		{
			Role r = s.Playing;
			ushort index = p.ReadU16();
			uint count = p.ReadU32();
			byte time = p.ReadU8();
			if (r == null)
				return;
			uint[] row = s.MallRow(index);
			if (row == null)
			{
				s.Error(ErrorCode.CR_NoExistMallItem);
				return;
			}
			if (!s.PayDiamonds(r, s.MallPrice(row, count, time)))
				return;
			s.Give(r, row[0], count, time);
		}

		// u8 n, n x {u16 mall index, u8 count, u8 time}: all of them for their sum, or none.
		static void BatchBuyMallItem(Session s, Packet p)
		{
			Role r = s.Playing;
			int n = p.ReadU8();
			List<uint[]> rows = new List<uint[]>();
			List<uint> counts = new List<uint>();
			List<byte> times = new List<byte>();
			long sum = 0;
			for (int i = 0; i < n; i++)
			{
				uint[] row = s.MallRow(p.ReadU16());
				uint count = p.ReadU8();
				byte time = p.ReadU8();
				if (row == null)
				{
					s.Error(ErrorCode.CR_NoExistMallItem);
					return;
				}
				rows.Add(row);
				counts.Add(count);
				times.Add(time);
				sum += s.MallPrice(row, count, time);
			}
			if (r == null || !s.PayDiamonds(r, sum))
				return;
			for (int i = 0; i < rows.Count; i++)
				s.Give(r, rows[i][0], counts[i], times[i]);
		}

		// str name, u32 item, u8 time: the buyer pays one of the item (or its rental), the named player gets it and
		// it leaves his wishes (SMSG_ITEM_GAIN and SMSG_WISH_LIST to him, when connected). Refused with
		// ER_Wishes_no_Exist when the item is not on his wishes (any more), ER_Wishes_YouHavePermanent when he owns
		// it for good.
		static void FulfilWish(Session s, Packet p)
		{
			Role r = s.Playing;
			string name = p.ReadStr();
			uint item = p.ReadU32();
			byte time = p.ReadU8();
			if (r == null)
				return;
			Role to = s.FindRoleByName(name);
			uint[] row = s.m_world.Settings.Rows("mall").Find(x => x[0] == item);
			if (to == null)
				s.Error(ErrorCode.ER_Player_no_Exist);
			else if (row == null)
				s.Error(ErrorCode.CR_NoExistMallItem);
			else if (!to.Wishes.Contains(item))
				s.Error(ErrorCode.ER_Wishes_no_Exist);
			else if (!s.Consumable(item) && to.Items.Exists(x => x.ItemId == item && x.Expiry == 0))
				s.Error(ErrorCode.ER_Wishes_YouHavePermanent);
			else if (s.PayDiamonds(r, s.MallPrice(row, 1, time)))
			{
				s.m_server.Log("game: " + r.Name + " fulfils " + to.Name + "'s wish " + item);
				s.Give(to, item, 1, time);
				to.Wishes.Remove(item);
				Session online = s.OnlineSession(to);
				if (online != null)
					online.SendWishes(to);
			}
		}

		// u32 item -> SMSG_WISH_LIST; ER_Wishes_Duplicate or ER_Wishes_LIST_IS_FULL (the settings' wish_max).
		static void Wish(Session s, Packet p)
		{
			Role r = s.Playing;
			uint item = p.ReadU32();
			if (r == null)
				return;
			if (r.Wishes.Contains(item))
				s.Error(ErrorCode.ER_Wishes_Duplicate);
			else if (r.Wishes.Count >= s.m_world.Settings.Int("wish_max"))
				s.Error(ErrorCode.ER_Wishes_LIST_IS_FULL);
			else
			{
				r.Wishes.Add(item);
				s.SendWishes(r);
			}
		}

		// u32 item -> SMSG_WISH_LIST
		static void DeleteWish(Session s, Packet p)
		{
			Role r = s.Playing;
			uint item = p.ReadU32();
			if (r == null)
				return;
			r.Wishes.Remove(item);
			s.SendWishes(r);
		}

		// u16 slot: clothes are worn (SMSG_ITEM_UPDATE, equipped); a consumable is used, one of it goes. The client
		// itself takes off what they replace (CMSG_UNEQUIP_ITEM).
		static void EquipItem(Session s, Packet p)
		{
			Role r = s.Playing;
			ushort slot = p.ReadU16();
			Item it = r == null ? null : r.Items.Find(x => x.Slot == slot);
			if (it == null)
				return;
			if (s.Consumable(it.ItemId))
				s.TakeOne(r, it);
			else
			{
				it.Equipped = 1;
				s.SendItem(Op.SMSG_ITEM_UPDATE, it);
			}
		}

		// u16 slot -> SMSG_ITEM_UPDATE, not equipped
		static void UnEquipItem(Session s, Packet p)
		{
			Role r = s.Playing;
			ushort slot = p.ReadU16();
			Item it = r == null ? null : r.Items.Find(x => x.Slot == slot);
			if (it == null)
				return;
			it.Equipped = 0;
			s.SendItem(Op.SMSG_ITEM_UPDATE, it);
		}

		// u16 slot: one of the item goes (SMSG_ITEM_UPDATE with the rest, SMSG_ITEM_LOSE with the last).
		static void DropItem(Session s, Packet p)
		{
			Role r = s.Playing;
			ushort slot = p.ReadU16();
			Item it = r == null ? null : r.Items.Find(x => x.Slot == slot);
			if (it != null)
				s.TakeOne(r, it);
		}

		uint[] MallRow(ushort index)
		{
			List<uint[]> mall = m_world.Settings.Rows("mall");
			return index < mall.Count ? mall[index] : null;
		}

		bool Consumable(uint item)
		{
			return m_world.Settings.Rows("consumables").Exists(x => x[0] == item);
		}

		/// <summary>What the client asks (BuyItemPopList): a consumable its price a piece; clothes their price for 7 days,
		/// twice it for 30 days, six times it for good.</summary>
		long MallPrice(uint[] row, uint count, byte time)
		{
			long price = row[1];
			if (Consumable(row[0]))
				return price * count;
			return price * count * (time == 1 ? 1 : time == 2 ? 2 : 6);
		}

		// The mall's money is the diamonds (Gold), as BuyItemPay checks it.
		bool PayDiamonds(Role r, long diamonds)
		{
			if (r.Gold < diamonds)
			{
				m_server.Log("game: " + r.Name + " has " + r.Gold + " diamonds for a price of " + diamonds);
				Error(ErrorCode.CR_NoEnoughGold);
				return false;
			}
			r.Gold -= diamonds;
			Send(new Packet(Op.SMSG_SELF_CHANGE_FORTUNE).U8(1).I64(r.Gold));
			return true;
		}

		// A consumable joins the ones of the same kind; clothes are a new item, rented till now plus the days.
		void Give(Role r, uint item, uint count, byte time)
		{
			Item it = Consumable(item) ? r.Items.Find(x => x.ItemId == item) : null;
			if (it != null)
				it.Count = (ushort)Math.Min(ushort.MaxValue, it.Count + count);
			else
			{
				ushort slot = FIRST_GIVEN_SLOT;
				foreach (Item x in r.Items)
					slot = (ushort)Math.Max(slot, x.Slot + 1);
				it = new Item { Slot = slot, ItemId = item, Count = (ushort)Math.Max(1u, count) };
				if (!Consumable(item) && time != 0)
					it.Expiry = World.Now() + (time == 1 ? 7u : 30u) * DAY;
				r.Items.Add(it);
			}
			m_server.Log("game: " + r.Name + " gets " + count + " x " + item + (it.Expiry != 0 ? " till " + it.Expiry : ""));
			Session online = r == Playing ? this : OnlineSession(r);
			if (online != null)
				online.SendItem(Op.SMSG_ITEM_GAIN, it);
		}

		void TakeOne(Role r, Item it)
		{
			if (it.Count > 1)
			{
				it.Count--;
				SendItem(Op.SMSG_ITEM_UPDATE, it);
			}
			else
			{
				r.Items.Remove(it);
				Send(new Packet(Op.SMSG_ITEM_LOSE).U16(it.Slot));
			}
		}

		// u16 slot, u32 item, u16 count, u8 equipped, u32 expiry
		void SendItem(Op op, Item it)
		{
			Send(new Packet(op).U16(it.Slot).U32(it.ItemId).U16(it.Count).U8(it.Equipped).U32(it.Expiry));
		}

		void SendWishes(Role r)
		{
			Packet p = new Packet(Op.SMSG_WISH_LIST).U8((byte)r.Wishes.Count);
			foreach (uint w in r.Wishes)
				p.U32(w);
			Send(p);
		}
	}
}
