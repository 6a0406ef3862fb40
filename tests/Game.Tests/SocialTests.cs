/*
 * Drives the game client through its social features end to end, either against an in-process game
 * server with a scripted peer (ServerTests.Online plus Peer) or in an offline boot. Each test
 * clicks UI paths under the panel roots held in Chat and Friends, then checks on-screen text,
 * packets the peer receives, or the server's role state, which is read under a lock on the
 * server's World. RunUntil polls the engine until a condition holds, so checks that depend on a
 * server round trip are wrapped in it, while local UI changes are checked straight after a Click.
 * Offline tests start from OfflineLobby, which creates a role so that the account's save folder
 * exists for the mail file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;
using static Host;

/// <summary>Friends, chat and mail: the friends panel and follows, lobby chat, private mail, player actions, sharing.</summary>
public class SocialTests
{
	/// <summary>
	/// Path prefix of the full-screen chat panel, joined with child paths such as Right/List or
	/// Left/Friend.
	/// </summary>
	const string Chat = "PanelParent/ChatSystemPanel/FullScreen/";
	/// <summary>
	/// Path prefix of the friends panel; the space belongs to the scene object's name.
	/// </summary>
	const string Friends = "PanelParent/Friend Panel/";

	// A new run offline, into the lobby with a new role (the account whose folder keeps the mail).
	static void OfflineLobby()
	{
		// BootFresh rather than Boot, so no saved account or mail file from an earlier test
		// carries into this one.
		Host.BootFresh(offline: true);
		QuickStart();
		Type("PanelParent/CreateRolePanel/NameInput", "舞王阿杰");
		Click("PanelParent/CreateRolePanel/Submit");
	}

	/// <summary>
	/// Reads the server-side follow table of a role; the lock on World keeps the read from racing
	/// the server thread that applies follow and unfollow requests.
	/// </summary>
	static bool Follows(ServerTests.Online online, GameServer.Role who, uint guid)
	{
		lock (online.Server.World)
			return who.Follows.ContainsKey(guid);
	}

	[Fact]
	public void TheFriendsPanelRecommendsAnotherPlayerToFollowThenUnfollowsHimFromTheFollowListAfterTheConfirmBox()
	{
		// The peer logs in first and waits for SMSG_INTRODUCE_FRIEND_LIST, so it is already online
		// and can be recommended when this client opens its friends panel.
		using (ServerTests.Online online = new ServerTests.Online())
		using (Peer peer = new Peer(online.Server, "dancer02", "小乙", entered: Op.SMSG_INTRODUCE_FRIEND_LIST))
		{
			GameServer.Role me = QuickStartAs(online, "舞王阿杰");

			Click("PanelParent/LobbyPanel/Friend");
			Assert.Equal(LanguageUtil.getText("online_at_present"), Text(Friends + "biaoti_temp_label"));
			Assert.Equal("小乙", Text(Friends + "Panel_Friend_List/ListItem0/Label Friend Name"));
			Assert.Equal("关注", Text(Friends + "Panel_Friend_List/ListItem0/btn_attention/Label"));

			Click(Friends + "Panel_Friend_List/ListItem0/btn_attention");

			// Following is a server round trip, so this polls until the server's table holds the
			// peer's guid instead of asserting at once.
			Assert.True(RunUntil(() => Follows(online, me, peer.Guid)));
			Packet fan = peer.Next(Op.SMSG_UPDATE_ATTENTION);     // the followed player hears of his new fan
			// The first int is read past unchecked; then come the follower's guid and name, a byte
			// that is skipped, and an int that must be 2.
			fan.ReadI32();
			Assert.Equal(me.Guid, fan.ReadU32());
			Assert.Equal("舞王阿杰", fan.ReadStr());
			fan.ReadU8();
			Assert.Equal(2, fan.ReadI32());
			// Once followed, the peer leaves the recommended list, and as it was the only row,
			// ListItem0 disappears.
			Assert.True(RunUntil(() => GameObject.Find(Friends + "Panel_Friend_List/ListItem0") == null));   // no longer recommended

			// Switches to the follow list, where the same row now offers unfollow and shows a
			// popularity of 1 from the new follow.
			Click(Friends + "LeftPanel/LeftButton/btn_attention");
			Assert.Equal("取消关注", Text(Friends + "Panel_Friend_List/ListItem0/btn_attention/Label"));
			Assert.Equal("人气：1", Text(Friends + "Panel_Friend_List/ListItem0/Label Friend Attention"));
			Click(Friends + "Panel_Friend_List/ListItem0/btn_attention");
			Assert.Equal("确定不再关注小乙吗？", Text("PanelParent/ConfirmPanel/message"));
			// Still followed while the confirm box is open: the unfollow goes out only on
			// btn_confirm.
			Assert.True(Follows(online, me, peer.Guid));
			Click("PanelParent/ConfirmPanel/btn_confirm");

			Assert.True(RunUntil(() => !Follows(online, me, peer.Guid)));
			Assert.True(RunUntil(() => GameObject.Find(Friends + "Panel_Friend_List/ListItem0") == null));
			Assert.Null(GameObject.Find("PanelParent/ConfirmPanel"));
		}
	}

	[Fact]
	public void AnotherPlayersLinesAndMailShowInTheChatAndTheThreadIsSavedOnPause()
	{
		using (ServerTests.Online online = new ServerTests.Online())
		using (Peer peer = new Peer(online.Server, "dancer02", "小乙", entered: Op.SMSG_INTRODUCE_FRIEND_LIST))
		{
			GameServer.Role me = QuickStartAs(online, "舞王阿杰");
			// Twelve messages on the special channel, two more than the chat panel replays, so the
			// replay check can see the oldest two dropped.
			for (int i = 1; i <= 12; i++)
				peer.Send(new Packet(Op.CMSG_CHAT).U8((byte)csLobbyLib.Type.kSpecialChannel).Str("[ff0000]第" + i + "句[-]"));
			// All twelve land in the client's kChannel list even though they were sent with
			// kSpecialChannel.
			Assert.True(RunUntil(() => csLobbyLib.getInstance().msgList(csLobbyLib.Type.kChannel).Count == 12));

			Click("PanelParent/ChatSystemPanel/MiniBar/Open");     // the last 10 lines replay

			string[] shown = GameObject.Find(Chat + "Right/List").GetComponentsInChildren<csLobbyItemController>().Select(l => l.m_contentLabel.text).ToArray();
			// Range(3, 10) yields messages 3 through 12, the last ten of twelve in arrival order,
			// with their colour tags kept verbatim in the label text.
			Assert.Equal(Enumerable.Range(3, 10).Select(i => "[ff0000]第" + i + "句[-]"), shown);
			Assert.Equal("小乙:", Text(Chat + "Right/List/ChatLobbyItem(Clone)/Name"));

			// Clicking the name background opens the per-player action menu; its AddFriend both
			// follows the peer and sends him a system mail.
			Click(Chat + "Right/List/ChatLobbyItem(Clone)/NameBg");   // the player actions: follow, with a mail to him
			Click(Chat + "Right/List/ChatLobbyItem(Clone)/ChatOperation(Clone)/AddFriend");
			Packet mail = peer.Next(Op.SMSG_SYSTEM_MAIL);
			// The mail carries the sender's guid, a type byte of 1, the sender's name and the
			// generated notice text.
			Assert.Equal((me.Guid, (byte)1, "舞王阿杰", "舞王阿杰关注了你"), (mail.ReadU32(), mail.ReadU8(), mail.ReadStr(), mail.ReadStr()));
			Assert.True(RunUntil(() => Follows(online, me, peer.Guid)));

			peer.Send(new Packet(Op.CMSG_SEND_MAIL).U32(me.Guid).Str("谢谢关注"));
			// The peer's reply is stored in the client's mail library under his name and flagged
			// unread.
			Assert.True(RunUntil(() => csFriendLib.getInstance().isUnread("小乙")));
			Click(Chat + "Left/Friend");
			Click(Chat + "Left/List/ChatPlayerItem(Clone)");       // unread: straight to the thread

			Assert.Equal("与小乙的私信", Text(Chat + "Right/Chatter/Label"));
			Assert.Equal("谢谢关注", Text(Chat + "Right/List/ChatFriendItemLeft(Clone)/Message"));
			EngineHost.SendToAll("OnApplicationPause", true);      // a desktop player's first pause is the engine's own
			EngineHost.SendToAll("OnApplicationPause", false);
			EngineHost.SendToAll("OnApplicationPause", true);
			// FriendsMail.db sits in the account's save folder; each record is NUL-separated
			// fields: partner guid, mail type as an int, partner name and content, followed by
			// further fields.
			string saved = File.ReadAllText(dLocalAccountList.getInstance().getSaveFolder() + "/FriendsMail.db");
			Assert.Contains(peer.Guid + "\0" + (int)csFriendLib.Type.kReceive + "\0小乙\0谢谢关注\0", saved);
		}
	}

	/// <summary>
	/// The filter is called directly; each filtered character becomes one star, so a four-letter
	/// English word turns into four stars while the space between words is kept.
	/// </summary>
	[Theory]
	[InlineData("你这个笨蛋", "你这个**")]
	[InlineData("他妈的真好", "***真好")]          // the longest word that fits
	[InlineData("fuck 傻瓜", "**** **")]
	[InlineData("大家好", "大家好")]
	public void TheLoudspeakerStarsFilteredWords(string typed, string sent)
	{
		// An offline boot is enough, as the filter is called without any UI.
		Host.Boot(offline: true);
		Assert.Equal(sent, FilterWordLibrary.getInstance().replaceWith('*', typed));
	}

	[Fact]
	public void TheMailFileKeepsTheLast50OfEachPartnerAndReadsBackAsWritten()
	{
		OfflineLobby();
		csFriendLib lib = csFriendLib.getInstance();
		// Sixty mails from one partner with id 7 and tickers 1001 to 1060, the even-numbered ones
		// marked read; a cap of 50 per partner keeps mails 11 to 60.
		for (uint i = 1; i <= 60; i++)
			lib.receive(7, csFriendLib.Type.kReceive, "小乙", "第" + i + "封", 1000 + i, i % 2 == 0);
		// A second partner with one sent mail shows that the cap applies per partner and other
		// threads survive.
		lib.receive(0, csFriendLib.Type.kSend, "小丙", "你好", 5000, true);
		lib.save();

		// Clears the private static singleton by reflection, so the next getInstance builds a new
		// library from the saved file instead of returning the one in memory.
		typeof(csFriendLib).GetField("sInstance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
		csFriendLib read = csFriendLib.getInstance();

		Assert.NotSame(lib, read);
		List<csFriendLib.Mail> kept = read.m_mailDic["小乙"];
		Assert.Equal(50, kept.Count);
		Assert.Equal("第11封", kept[0].m_content);
		csFriendLib.Mail last = kept[49];
		Assert.Equal((7u, csFriendLib.Type.kReceive, "第60封", 1060u, true), (last.m_id, last.m_type, last.m_content, last.m_ticker, last.m_isRead));
		// Mail 59 is odd-numbered and so was stored unread, while mail 60 reads back as read: the
		// flag round-trips both ways.
		Assert.False(kept[48].m_isRead);
		Assert.Equal("你好", read.m_mailDic["小丙"].Single().m_content);
	}

	[Theory]
	[InlineData(9, CreateSocialityList.SoclialityListType.LT_INTRODUCE)]
	[InlineData(10, CreateSocialityList.SoclialityListType.LT_ATTENTION)]
	public void TheFriendsPanelOpensOnTheRecommendedListBelow10FollowsElseOnTheFollowList(int follows, CreateSocialityList.SoclialityListType opened)
	{
		OfflineLobby();
		Role role = GameMain.instance.GetLocalRoleData();
		// Both dictionaries are emptied, so only the rows set up here decide which list opens.
		role.SocialityDic.Clear();
		role.introduceFriendDic.Clear();
		for (int i = 0; i < 12; i++)
			role.SocialityDic["舞者" + i] = new SocialityInfo { name = "舞者" + i, guid = (uint)(20 + i), relation = i < follows ? 1 : 2 };
		role.introduceFriendDic["新人"] = new IntroduceSocialityInfo { name = "新人", guid = 99 };

		PanelManager.instance.ShowPanel("Friend Panel");     // what the lobby's Friend button opens once logged in
		EngineHost.RunFor(0.2f);

		Assert.Equal(opened, CreateSocialityList.instance.curListType);
		int rows = GameObject.Find(Friends + "Panel_Friend_List").transform.childCount;
		// The recommended list shows its single introduced player; the follow list shows exactly
		// the relation-1 rows, ten in the second case.
		Assert.Equal(opened == CreateSocialityList.SoclialityListType.LT_INTRODUCE ? 1 : follows, rows);
	}

	[Fact]
	public void TheRecentListsPutTheLastDanceOrTheLastMailFirst()
	{
		OfflineLobby();
		Role role = GameMain.instance.GetLocalRoleData();
		role.SocialityDic.Clear();
		foreach (string name in new[] { "甲", "乙", "丙" })
			role.SocialityDic[name] = new SocialityInfo { name = name, relation = 12 };
		role.SocialityDic["甲"].dancedTime = 300;
		role.SocialityDic["乙"].dancedTime = 100;
		role.SocialityDic["丙"].dancedTime = 200;
		role.SocialityDic["甲"].passedTime = 900;     // what the follower list sorts by
		// Mail tickers of 500 and 400 go to two dancers and none to the third, so the talk-time
		// order has the mail-less one last.
		csFriendLib.getInstance().receive(1, csFriendLib.Type.kReceive, "乙", "在吗", 500);
		csFriendLib.getInstance().receive(2, csFriendLib.Type.kReceive, "丙", "你好", 400);

		CreateSocialityList.RecentSortByDanceTime();      // the waiting room's side list of recent dancers
		// Sorting rewrites the key order of SocialityDic itself: dance times 300, 200 and 100 give
		// this newest-first order.
		Assert.Equal(new[] { "甲", "丙", "乙" }, role.SocialityDic.Keys);
		CreateSocialityList.RecentSortByTalkTime();
		// Ordered by mail ticker, 500 then 400, then the one without mail; its passedTime of 900
		// does not move it ahead.
		Assert.Equal(new[] { "乙", "丙", "甲" }, role.SocialityDic.Keys);
	}

	[Theory]
	[InlineData("", "", false)]
	[InlineData("standin-token-42", "1000", false)]            // expired long ago
	[InlineData("standin-token-42", "99999999999999", true)]
	public void ShareToTheFacebookFeedPostsWithTheSignedInTokenOrSignsInFirst(string token, string expiry, bool posted)
	{
		// A fresh boot, so the only saved sign-in state is the token and expiry written just
		// below.
		Host.BootFresh(offline: true);
		PlayerPrefs.SetString("accessToken", token);
		PlayerPrefs.SetString("expirationDate", expiry);
		List<string> log = new List<string>();
		Action<string> sink = EngineHost.LogSink;
		// Wraps the engine's log sink to capture native plugin lines while still forwarding them;
		// the finally puts the original back so later tests log as before.
		EngineHost.LogSink = line => { log.Add(line); sink(line); };
		try
		{
			new GameObject("Share").AddComponent<csShareController>().SendFeed("一起来跳舞");
			EngineHost.RunFor(0.5f);
		}
		finally
		{
			EngineHost.LogSink = sink;
		}
		// Exactly one of the two happens: an unexpired token posts the feed, while an empty or
		// expired one leads to sign-in instead.
		Assert.Equal(posted, log.Contains("[native] facebook feed: 一起来跳舞"));
		Assert.Equal(!posted, log.Exists(l => l.StartsWith("[native] sign-in")));
	}
}
