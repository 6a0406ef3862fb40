/*
 * Drives the game client through its UI with Host's Click, Type, Text and RunUntil, while Peer
 * objects play the other players on the server that ServerTests.Online starts. Each online test
 * opens an Online and then its Peers in nested using blocks, so the peers are disposed before the
 * server stops. A peer's replies are taken with Next(opcode), in the order the test expects the
 * server to send them. The ListRooms and SwapTeam tests skip the client and call the server's
 * World and Session code directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameServer;
using mobileClientSim;
using UnityEngine;
using Xunit;
using static Host;

/// <summary>Channels, the rooms' list, creating and joining rooms and the waiting room, against the stand-in server.</summary>
public class RoomTests
{
	/// <summary>
	/// The waiting room's UI path prefix, joined with child names such as "Header/Count".
	/// </summary>
	const string Room = "PanelParent/WaitingRoomUI/";

	// SMSG_UNIT_CREATE: u8 ready, u8 own, i16 x, y, z, u8 dir, u32 time, str name, str tips, u32 guid, ...
	static uint UnitGuid(Packet p)
	{
		// The packet is read in sequence, so every field before the guid has to be consumed at its
		// own width; the i16 coordinates are read as U16 because only their two bytes matter here.
		p.ReadU8();
		p.ReadU8();
		p.ReadU16();
		p.ReadU16();
		p.ReadU16();
		p.ReadU8();
		p.ReadU32();
		p.ReadStr();
		p.ReadStr();
		// The guid is the tenth field; the fields after it are left unread.
		return p.ReadU32();
	}

	[Fact]
	public void ThePlayerSeesAnotherPlayersNewRoomJoinsItAndTheMasterStartsIt()
	{
		using (ServerTests.Online online = new ServerTests.Online())
		using (Peer master = new Peer(online.Server, "dancer01", "老舞者"))
		{
			NewGuestOnline("舞王阿杰");
			Click("PanelParent/LobbyPanel/GameLobby");
			// Waiting for the channel label shows the client has reached the room list before the
			// master creates the room, so the room reaches it as SMSG_ROOM_INST_ADD.
			Assert.True(RunUntil(() => Text("PanelParent/RoomListPanel/Channel/Label") == "新手区:新手1"));

			// The trailing u32 is the song: 1 is listed as the first song, 9 is one the device
			// lacks, and the picked song 2 ends up as the room's Music.
			master.Send(new Packet(Op.CMSG_CREATE_ROOM).Str("老舞者的房间").U8(1).U32(1));
			master.Next(Op.SMSG_ROOM_LEFT_TIME);       // the last of the room's entry
			// SMSG_ROOM_INST_ADD, then the list is redrawn on its next refresh (every 100 frames on page 1)
			const string Row = "PanelParent/RoomListPanel/Rooms/UIRoomItem(Clone)/";
			Assert.True(RunUntil(() => Text(Row + "Name") == "老舞者的房间"));
			Assert.Equal("第一首歌", Text(Row + "Song"));
			// The row is clicked to select it before its Join button is clicked.
			Click(Row.TrimEnd('/'));
			Click(Row + "Join");

			// "2/6" counts the master and the joining player out of six places.
			Assert.True(RunUntil(() => Text(Room + "Header/Count") == "2/6"));
			Assert.Equal(master.Guid, GameMain.instance.m_localGameData.roomMaster);
			Assert.Equal("新手区:新手1:老舞者的房间", Text(Room + "RoomTitle"));
			// The master learns of the joiner through SMSG_UNIT_CREATE carrying the local
			// character's guid.
			Assert.Equal(GameMain.instance.m_localCharGUID, UnitGuid(master.Next(Op.SMSG_UNIT_CREATE)));
			Assert.Equal(GameMain.instance.m_localCharGUID, master.Next(Op.SMSG_ROOM_READY).ReadU32());   // ready on entry

			master.Send(new Packet(Op.CMSG_ROOM_START));

			// Once the room is dancing, the client disables the song change button's collider.
			Assert.True(RunUntil(() => !GameObject.Find(Room + "ChangeMusic").GetComponent<BoxCollider>().enabled));
			// The server's threads change World, so it is read under its lock.
			lock (online.Server.World)
				Assert.True(online.Server.World.Rooms[0].Dancing);
		}
	}

	[Fact]
	public void ARoomWhoseSongThisDeviceLacksIsListedAllTheSame()
	{
		using (ServerTests.Online online = new ServerTests.Online())
		using (Peer master = new Peer(online.Server, "dancer01", "老舞者"))
		{
			// The room already exists when the guest first loads the list, so it is in the first
			// listing rather than added later.
			master.Send(new Packet(Op.CMSG_CREATE_ROOM).Str("老舞者的房间").U8(1).U32(9));
			master.Next(Op.SMSG_ROOM_LEFT_TIME);
			NewGuestOnline("舞王阿杰");
			Click("PanelParent/LobbyPanel/GameLobby");

			Assert.True(RunUntil(() => Text("PanelParent/RoomListPanel/Rooms/UIRoomItem(Clone)/Name") == "老舞者的房间"));
		}
	}

	// A role made in this run: a card of the create panel's song pick (song 2, which new characters own here)
	// makes the room with it, and the room counts its master once.
	[Fact]
	public void ACardPickedOnTheCreatePanelMakesTheRoomWithThatSong()
	{
		using (ServerTests.Online online = new ServerTests.Online("start_music=2"))
		using (Peer other = new Peer(online.Server, "dancer02", "新舞者", 0))
		{
			NewGuestOnline("舞王阿杰");
			Click("PanelParent/LobbyPanel/GameLobby");
			Click("PanelParent/RoomListPanel/CreateRoom");
			// RandomMusic is clicked only after the recommended songs have arrived, so the card
			// panel has cards to show.
			Assert.True(RunUntil(() => GameData.instance.sRecommendSongs.Count > 0));
			Click("PanelParent/UICreateRoomPanel/RandomMusic");
			Click("PanelParent/RefashMusicPanel/Card2");
			Assert.Equal("* 第二首歌 *", Text("PanelParent/UICreateRoomPanel/MusicName"));
			Click("PanelParent/UICreateRoomPanel/Create");
			// Only the creator is in the room, hence "1/6".
			Assert.True(RunUntil(() => Text(Room + "Header/Count") == "1/6"));
			lock (online.Server.World)
				Assert.Equal(2u, online.Server.World.Rooms[0].Music);

			// 1001 is the id the server gives this first room, as in the other tests.
			other.Send(new Packet(Op.CMSG_JOIN_ROOM).I32(1001));
			Assert.True(RunUntil(() => Text(Room + "Header/Count") == "2/6"));
			// One member row for each of the two players, so the master is not listed twice.
			Assert.Equal(2, GameObject.Find(Room + "Members/List").transform.childCount);
		}
	}

	[Fact]
	public void TheRefreshReplyUpdatesTheShownRoomsSongAndSeats()
	{
		using (ServerTests.Online online = new ServerTests.Online())
		using (Peer master = new Peer(online.Server, "dancer01", "老舞者"))
		using (Peer other = new Peer(online.Server, "dancer02", "新舞者", 0))
		{
			master.Send(new Packet(Op.CMSG_CREATE_ROOM).Str("老舞者的房间").U8(1).U32(1));
			master.Next(Op.SMSG_ROOM_LEFT_TIME);       // the last of the room's entry
			NewGuestOnline("舞王阿杰");
			Click("PanelParent/LobbyPanel/GameLobby");
			const string Row = "PanelParent/RoomListPanel/Rooms/UIRoomItem(Clone)/";
			Assert.True(RunUntil(() => Text(Row + "Song") == "第一首歌"));

			master.Send(new Packet(Op.CMSG_SELECT_SONG).I32(3));
			other.Send(new Packet(Op.CMSG_JOIN_ROOM).I32(1001));

			// The song change and the join both reach the row on its next refresh.
			Assert.True(RunUntil(() => Text(Row + "Song") == "第三首歌"));
			// Seats 1 and 2 show the sexes of the two players, and seat 3 shows as empty.
			Assert.Equal(new[] { "female", "male", "empty" }, new[] { 1, 2, 3 }.Select(i => GameObject.Find(Row + "Seats/" + i).GetComponent<UISprite>().spriteName));
		}
	}

	[Theory]
	[InlineData(0, 12, 1014)]       // the first page: the 12 newest of the channel, newest first
	[InlineData(1003, 2, 1002)]     // after the last one shown: the rest
	[InlineData(1001, 0, 0)]
	public void TheRoomsListComesInPagesOfTheChannelsRoomsNewestFirst(int start, int count, int first)
	{
		// Ids 1001 to 1015, where 1015 is in channel 101, leave 14 rooms in channel 100.
		World world = new World(new Settings());
		for (int id = 1001; id <= 1015; id++)
			world.Rooms.Add(new GameServer.Room { Id = id, Channel = id == 1015 ? 101 : 100 });

		// start is the id to continue after (0 for the first page), and 12 is the page size; for
		// example, start 0 gives 1014 down to 1003, start 1003 gives 1002 and 1001, and start 1001
		// gives nothing.
		List<GameServer.Room> page = Session.ListRooms(world, 100, start, 12);

		Assert.Equal(count, page.Count);
		if (count > 0)
			Assert.Equal(first, page[0].Id);
		for (int i = 1; i < page.Count; i++)
			Assert.True(page[i - 1].Id > page[i].Id);
	}

	// Two players in a room (the first its master): who may start it and who may kick whom.
	[Theory]
	[InlineData("master starts", (ushort)0)]
	[InlineData("member starts", ErrorCode.ER_NeedRoomMaster)]
	[InlineData("master starts alone", ErrorCode.ER_NoSongExist)]
	[InlineData("master kicks member", (ushort)0)]
	[InlineData("member kicks master", ErrorCode.ER_NeedRoomMaster)]
	[InlineData("master kicks master", ErrorCode.ER_Player_no_Exist)]
	public void OnlyTheMasterStartsARoomOfTwoOrMoreAndOnlyHeKicksAnother(string what, ushort error)
	{
		using (ServerTests.Online online = new ServerTests.Online())
		using (Peer master = new Peer(online.Server, "dancer01", "老舞者"))
		using (Peer member = new Peer(online.Server, "dancer02", "新舞者", 0))
		{
			master.Send(new Packet(Op.CMSG_CREATE_ROOM).Str("房间").U8(1).U32(1));
			master.Next(Op.SMSG_ROOM_LEFT_TIME);       // the last of the room's entry
			// In the "alone" case nobody joins, and starting with one player is refused with
			// ER_NoSongExist.
			if (!what.EndsWith("alone"))
			{
				member.Send(new Packet(Op.CMSG_JOIN_ROOM).I32(1001));
				// The action waits until both sides have seen the join, so it happens with two
				// players in the room.
				member.Next(Op.SMSG_ENTER_LEVEL);
				master.Next(Op.SMSG_UNIT_CREATE);
			}
			Peer who = what.StartsWith("master") ? master : member;
			if (what.Contains("starts"))
				who.Send(new Packet(Op.CMSG_ROOM_START));
			else
				who.Send(new Packet(Op.CMSG_ROOM_KICK).U32(what.EndsWith("member") ? member.Guid : master.Guid));

			if (error != 0)
				Assert.Equal(error, who.Next(Op.SMSG_ERROR_MESSAGE).ReadU16());
			else if (what.Contains("starts"))
				member.Next(Op.SMSG_ROOM_START);
			else
			{
				Assert.Equal(member.Guid, member.Next(Op.SMSG_ROOM_KICK).ReadU32());
				// The kicked member is sent to another level; its leading i32 is skipped.
				Packet lobby = member.Next(Op.SMSG_ENTER_LEVEL);
				lobby.ReadI32();
				Assert.Equal(1, lobby.ReadU8());    // back to the lobby
				// The master sees the kicked member's unit destroyed.
				Assert.Equal(member.Guid, master.Next(Op.SMSG_UNIT_DESTROY).ReadU32());
			}
		}
	}

	[Fact]
	public void AnInvitedPlayerAcceptsInTheLobbysDialogAndEntersTheRoom()
	{
		using (ServerTests.Online online = new ServerTests.Online())
		using (Peer master = new Peer(online.Server, "dancer01", "老舞者"))
		{
			NewGuestOnline("舞王阿杰");
			master.Send(new Packet(Op.CMSG_CREATE_ROOM).Str("老舞者的房间").U8(1).U32(1));
			master.Next(Op.SMSG_ROOM_LEFT_TIME);       // the last of the room's entry
			master.Send(new Packet(Op.CMSG_ROOM_INVITE_LIST));
			Packet list = master.Next(Op.SMSG_ROOM_INVITE_LIST);
			// The first u8 is the number of entries, and only the guest is listed; the second u8
			// is skipped, then come its name and guid.
			Assert.Equal(1, list.ReadU8());
			list.ReadU8();
			Assert.Equal("舞王阿杰", list.ReadStr());
			master.Send(new Packet(Op.CMSG_ROOM_INVITE).U32(list.ReadU32()));

			// The guest's client shows the invitation with the master's name and the song.
			Assert.True(RunUntil(() => Text("PanelParent/MessageBoxPanel/content") == "老舞者邀请你一起跳热舞模式的《第一首歌》，是否接受？"));
			Click("PanelParent/MessageBoxPanel/btn_yes");

			Assert.True(RunUntil(() => Text(Room + "Header/Count") == "2/6"));
			Assert.Equal(GameMain.instance.m_localCharGUID, UnitGuid(master.Next(Op.SMSG_UNIT_CREATE)));
		}
	}

	// The master's invite panel: the online friends' rows, then the title and the lobby's players below them;
	// an offline friend takes no place.
	[Fact]
	public void TheInvitePanelListsTheLobbyRightBelowTheOnlineFriends()
	{
		using (ServerTests.Online online = new ServerTests.Online("start_music=2"))
		using (Peer friend = new Peer(online.Server, "dancer01", "老朋友"))
		using (Peer stranger = new Peer(online.Server, "dancer02", "路人"))
		{
			GameServer.Role me = QuickStartAs(online, "舞王阿杰");
			lock (online.Server.World)
			{
				// A role with an account that never logs in, followed by the player together with
				// the online friend.
				GameServer.Role away = online.Server.World.NewRole("不在线", "", 1, 1, 1);
				online.Server.World.AddAccount("acc-away", "abc123", true).Role = away;
				me.Follows[friend.Guid] = me.Follows[away.Guid] = World.Now();
			}
			// The follows are set after login, so the client logs in again to load them.
			Relogin();
			Click("PanelParent/LobbyPanel/GameLobby");
			Click("PanelParent/RoomListPanel/CreateRoom");
			Assert.True(RunUntil(() => GameData.instance.sRecommendSongs.Count > 0));
			Click("PanelParent/UICreateRoomPanel/RandomMusic");
			Click("PanelParent/RefashMusicPanel/Card2");
			Click("PanelParent/UICreateRoomPanel/Create");
			Assert.True(RunUntil(() => Text(Room + "Header/Count") == "1/6"));
			Click(Room + "Invite");

			Transform rows = GameObject.Find(Room + "Invitation/Friends").transform;
			// The offline follow gets no row, leaving three children: the friend's row, the title
			// and the stranger's row.
			Assert.True(RunUntil(() => rows.childCount == 3));           // 老朋友's row at 0, the title, 路人's row
			// Each entry sits 75 below the previous one, so the title is at -75 and the stranger
			// at -150.
			Assert.Equal(new[] { "大厅 -75", "路人 -150" }, rows.Cast<Transform>().Skip(1).Select(t => t.GetComponentInChildren<UILabel>().text + " " + t.localPosition.y));
		}
	}

	[Fact]
	public void ARomanticTeamSwapMovesThePlayerAndWhoeverHadThePlace()
	{
		GameServer.Room room = new GameServer.Room { Mode = 2 };
		GameServer.Role he = new GameServer.Role { Guid = 1, Sex = 0 }, other = new GameServer.Role { Guid = 2, Sex = 0 };
		// Couples is indexed by team, then by place.
		room.Couples[0, 0] = he.Guid;
		room.Couples[1, 0] = other.Guid;

		// Moving to team 1 returns 0 and swaps the two: he takes [1,0] and the other player moves
		// to [0,0].
		Assert.Equal(0, Session.SwapTeam(room, he, 1));
		Assert.Equal((2u, 1u), (room.Couples[0, 0], room.Couples[1, 0]));
		// Team 3 is refused with -1.
		Assert.Equal(-1, Session.SwapTeam(room, he, 3));
	}
}
