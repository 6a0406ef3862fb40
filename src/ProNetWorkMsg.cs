/*
 * Builds client-to-server request messages for a networked dance game and hands each one to
 * GameNetWork.send_message. Every public method creates a new LorbeVioBuffer, sets an opcode,
 * appends fields through typed setters, then sends it. The order of the setter calls is the order
 * of fields in the message, so moving a line changes the layout. Some methods also change shared
 * game state first, such as dgDefine.IdanceModel, GameMain.clearGameData or record dirty flags, or
 * log analytics events through PluginUtil. Many later methods send only while GameMain.sIsLogin is
 * true and otherwise drop the request silently.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using UnityEngine;
using mobileClientSim;
using Zdp.Ssi.Manger;
using Zdp.Ssi;
using uDebugSys;
using musicDataDef;

public static class ProNetWorkMsg
{
    #region ????????????
    /// <summary>
    /// The timestamp comes from the caller and is written as a 64-bit value; the method reads no
    /// clock itself.
    /// </summary>
    public static void ReqPING( long time )
    {
        LorbeVioBuffer msg = new LorbeVioBuffer();
        msg.setMsgType(mobileClientSim.CL_GS_Opcodes.MSG_PING);
        msg.setInt64(time);

        GameNetWork.send_message(msg);
        msg = null;
    }

    /// <summary>
    /// Layout is account string, password string, then one binding flag byte. ReqReconnect writes
    /// the same three fields in the same order under another opcode, so keep the two in step if
    /// this layout changes.
    /// </summary>
    public static void ReqLogin( string strAcconut, string strPassword, byte isBinding )
    {
        LorbeVioBuffer msg = new LorbeVioBuffer();
        msg.setMsgType(mobileClientSim.CL_GS_Opcodes.CMSG_PREAUTH);

        msg.setString(strAcconut);
        msg.setString(strPassword);
        msg.setInt8(isBinding);

        GameNetWork.send_message(msg);
        msg = null;
    }

    /// <summary>
    /// The payload is a constant zero byte, then level, experience, changeNumber, and one uint per
    /// entry of avatarIDs. No separate element count is written, so changeNumber is the only count
    /// the message carries.
    /// </summary>
    public static void ReqLevelUpOffLine( byte ilevel, long iExp, byte changeNumber, ArrayList avatarIDs )
    {
        LorbeVioBuffer msg = new LorbeVioBuffer();
        msg.setMsgType(mobileClientSim.CL_GS_Opcodes.CMSG_ENTER_GAME);

        msg.setInt8(0);
        msg.setInt8(ilevel);
        msg.setInt64(iExp);
        msg.setInt8(changeNumber);
        for( int i = 0; i < avatarIDs.Count; ++i )
        {
            // This is an unboxing cast, so each element must be a boxed uint exactly. A boxed int
            // or long throws InvalidCastException partway through building the message, and
            // nothing is sent.
            uint AskSuitId = (uint)avatarIDs[i];
            msg.setUInt32(AskSuitId);
        }

        GameNetWork.send_message(msg);
        msg = null;
    }

    /// <summary>
    /// Level, gender, suit index and portrait id are narrowed to one byte each. In the default
    /// unchecked context a level of 300 goes out as 44 (300 - 256).
    /// </summary>
    public static void ReqCreateChar( dLocalAccountList.AccountInfo accountInfo )
    {
        LorbeVioBuffer msg = new LorbeVioBuffer();
        msg.setMsgType(CL_GS_Opcodes.CMSG_CHAR_CREATE);
        msg.setString(accountInfo.m_nickName);
        msg.setString(accountInfo.m_tips);
        msg.setInt8((byte)accountInfo.m_level);
        msg.setInt8((byte)accountInfo.m_gender);
        msg.setInt8((byte)accountInfo.m_suitIndex);
        msg.setInt8((byte)accountInfo.m_portraitId);
        GameNetWork.send_message(msg);
        msg = null;
    }

    public static void ReqLogout()
    {
        // Local game data is cleared before the logout message is even built, so the client state
        // is gone whether or not the send succeeds.
        GameMain.clearGameData();
        LorbeVioBuffer msg = new LorbeVioBuffer();
        msg.setMsgType(CL_GS_Opcodes.CMSG_PLAYER_LOGOUT);
        // A quit notice from the language table is shown before the message is sent.
        string quitMsg = LanguageUtil.getText("notice_quit");
        PanelManager.instance.ShowConnectionLog(quitMsg);
        GameNetWork.send_message(msg);
        msg = null;
    }

    #endregion
    #region ??????
    /// <summary>
    /// Username and password are written as two strings, in that order.
    /// </summary>
    public static void ReqRegister( string username, string password )
    {
        LorbeVioBuffer msg = new LorbeVioBuffer();
        msg.setMsgType(CL_GS_Opcodes.CMSG_REGISTER_ACC);
        msg.setString(username);
        msg.setString(password);
        GameNetWork.send_message(msg);
        msg = null;
    }

    public static void ReqInvitationList()
    {
        LorbeVioBuffer msg = new LorbeVioBuffer();
        // The request carries no payload beyond the opcode.
        msg.setMsgType(CL_GS_Opcodes.CMSG_ROOM_INVITE_LIST);
        GameNetWork.send_message(msg);
        msg = null;
    }

    public static void ReqInviteUser( uint guid )
    {
        LorbeVioBuffer msg = new LorbeVioBuffer();
        msg.setMsgType(CL_GS_Opcodes.CMSG_ROOM_INVITE);
        // The invitee is identified only by a 32-bit guid.
        msg.setUInt32(guid);
        GameNetWork.send_message(msg);
        msg = null;
    }

    public static void ReqInviteAccept()
    {
        // The local dance model switches to network dance before the accept goes out, so the mode
        // is already set when the server's reply arrives.
        dgDefine.IdanceModel = IsDanceModel.NetWork_Dance;
        LorbeVioBuffer msg = new LorbeVioBuffer();
        msg.setMsgType(CL_GS_Opcodes.CMSG_ROOM_INVITE_ACCEPT);
        GameNetWork.send_message(msg);
        msg = null;
    }

    public static void ReqInviteRefuse()
    {
        LorbeVioBuffer msg = new LorbeVioBuffer();
        msg.setMsgType(CL_GS_Opcodes.CMSG_ROOM_INVITE_REFUSE);
        GameNetWork.send_message(msg);
        msg = null;
    }

    public static void ReqInviteQuick()
    {
        LorbeVioBuffer msg = new LorbeVioBuffer();
        msg.setMsgType(CL_GS_Opcodes.CMSG_ROOM_QUICK_INVITE);
        GameNetWork.send_message(msg);
        msg = null;
    }

    #endregion
    #region ????
    /// <summary>
    /// Writes a single uint starting id for the room list request.
    /// </summary>
    public static void ReqRoomInstList( uint startID )
    {
        LorbeVioBuffer msg = new LorbeVioBuffer();
        msg.setMsgType(CL_GS_Opcodes.CMSG_ROOM_INST_LIST);
        msg.setUInt32(startID);
        GameNetWork.send_message(msg);
    }

    public static void ReqJoinRoom( int roomID )
    {
        // Like ReqInviteAccept and ReqCreateRoom, this sets the network dance model locally before
        // sending.
        dgDefine.IdanceModel = IsDanceModel.NetWork_Dance;
        // An analytics event is logged before the join request is sent.
        PluginUtil.LogEvent("hall_room_join_in_room");
        LorbeVioBuffer msg = new LorbeVioBuffer();
        msg.setMsgType(CL_GS_Opcodes.CMSG_JOIN_ROOM);
        // The room id is written as a signed 32-bit value, unlike the unsigned ids used elsewhere
        // in this class.
        msg.setInt32(roomID);
        GameNetWork.send_message(msg);
    }

    public static void ReqCreateRoom( string name, byte mode, uint musicID )
    {
        dgDefine.IdanceModel = IsDanceModel.NetWork_Dance;
        LorbeVioBuffer msg = new LorbeVioBuffer();
        msg.setMsgType(CL_GS_Opcodes.CMSG_CREATE_ROOM);
        // Layout is room name string, mode byte, then music id as uint.
        msg.setString(name);
        msg.setInt8(mode);
        msg.setUInt32(musicID);
        GameNetWork.send_message(msg);
    }

    public static void ReqRefashRooMData( ushort cout, ArrayList roomIDs )
    {
        LorbeVioBuffer msg = new LorbeVioBuffer();
        msg.setMsgType(CL_GS_Opcodes.CMSG_REFASH_ROOM_DATA);
        // cout is written as the count and is not derived from roomIDs.Count here. The caller must
        // pass the number of ids in the list. Each element must be a boxed int for the unboxing
        // cast to succeed.
        msg.setUInt16(cout);
        for( int i = 0; i < roomIDs.Count; ++i )
        {
            int roomID = (int)roomIDs[i];
            msg.setInt32(roomID);
        }

        GameNetWork.send_message(msg);
    }
    #endregion

    public static void ReqStartDance( int songID )
    {
    }

    #region??????
    /// <summary>
    /// Layout is hit byte, score, team score, then score channel byte.
    /// </summary>
    public static void ReqRhythmHit(byte hit, int score, int teamScore, byte scoreChannel)
    {
        LorbeVioBuffer msg = new LorbeVioBuffer();
        msg.setMsgType(CL_GS_Opcodes.CMSG_RHYTHM_HIT);
        msg.setInt8(hit);
        msg.setInt32(score);
        msg.setInt32(teamScore);
        msg.setInt8(scoreChannel);
        GameNetWork.send_message(msg);
    }
    public static void ReqFinishMulDance()
    {
        LorbeVioBuffer msg = new LorbeVioBuffer();
        msg.setMsgType(CL_GS_Opcodes.CMSG_FINISH_A_DANCE_MULTI);
        // Experience and gold are read from static ExpConfig fields, so these must be filled in
        // before this is called.
        msg.setInt64(ExpConfig.iExpValue);
        msg.setInt64(ExpConfig.iBGold);
        GameNetWork.send_message(msg);
    }
    public static void ReqFinishSingleDance()
    {
        LorbeVioBuffer msg = new LorbeVioBuffer();
        // The data comes from the default local account. If getDefaultAccount returns null, the
        // field reads below throw NullReferenceException.
        dLocalAccountList.AccountInfo localAccount = dLocalAccountList.getInstance().getDefaultAccount();
        msg.setMsgType(CL_GS_Opcodes.CMSG_FINISH_A_DANCE_SINGLE);
        // Level is narrowed to a byte, while experience and gold go out as 64-bit values.
        msg.setInt8((byte)localAccount.m_level);
        msg.setInt64(localAccount.m_exp);
        msg.setInt64(localAccount.m_BGold);
        GameNetWork.send_message(msg);
    }
    #endregion

    #region Mall

    public static void ReqGetDiamond()
    {
        LorbeVioBuffer msg = new LorbeVioBuffer();
        msg.setMsgType(CL_GS_Opcodes.CMSG_GET_DIAMONDS);
        GameNetWork.send_message(msg);
    }
    #endregion

    /// <summary>
    /// Coordinates are 16-bit, so callers must convert positions into the range -32768..32767
    /// before calling.
    /// </summary>
    public static void ReqPlayerMove( short x, short y, short z, byte dir )
    {
        LorbeVioBuffer msg = new LorbeVioBuffer();
        msg.setMsgType(CL_GS_Opcodes.CMSG_MOVE);
        msg.setInt16(x);
        msg.setInt16(y);
        msg.setInt16(z);
        msg.setInt8(dir);
        GameNetWork.send_message(msg);
    }

    public static void ReqChat( byte type, string content )
    {
        LorbeVioBuffer msg = new LorbeVioBuffer();

        // In C# source "\\" is a single backslash. Text such as \help is sent as the GM command
        // "help", and the chat type is ignored on this path. A null content throws at StartsWith.
        if( content.StartsWith("\\") )
        {
            msg.reset();
            content = content.Substring(1);
            msg.setMsgType(CL_GS_Opcodes.CMSG_GM_CMD);
            msg.setString(content);
            GameNetWork.send_message(msg);
        }
        else
        {
            // The analytics mode depends on the chat type: 0x04 logs in_mode=3, 0x06 logs
            // in_mode=2, and any other value logs in_mode=1.
            if( type == 0x04 )
            {
                PluginUtil.LogEvent("chat_send_broadcast", "in_mode=3");
            }
            else if( type == 0x06 )
            {
                PluginUtil.LogEvent("chat_send_broadcast", "in_mode=2");
            }
            else
            {
                PluginUtil.LogEvent("chat_send_broadcast", "in_mode=1");
            }

            // Normal chat layout is the type byte followed by the content string.
            msg.setMsgType(CL_GS_Opcodes.CMSG_CHAT);
            msg.setInt8(type);
            msg.setString(content);
            GameNetWork.send_message(msg);
        }
        msg = null;
    }

    public static void ReqRoomChat( string content )
    {
        LorbeVioBuffer msg = new LorbeVioBuffer();

        // Room chat always uses type 0x01 and is sent first, whatever the text starts with.
        msg.setMsgType(CL_GS_Opcodes.CMSG_CHAT);
        msg.setInt8(0x01);
        msg.setString(content);
        GameNetWork.send_message(msg);

        // Text starting with a backslash is sent a second time, after the chat message above, as a
        // GM command with the backslash removed. reset() is called on the buffer that already
        // carried the chat message before it is reused.
        if( content.StartsWith("\\") )
        {
            msg.reset();
            content = content.Substring(1);
            msg.setMsgType(CL_GS_Opcodes.CMSG_GM_CMD);
            msg.setString(content);
            GameNetWork.send_message(msg);
        }

        msg = null;
    }

    public static void ReqPrivateChat( uint to_whom_charguid, string content )
    {
        LorbeVioBuffer msg = new LorbeVioBuffer();

        // This overload addresses the recipient by guid and uses its own opcode. The string
        // overload below addresses the recipient by name.
        msg.setMsgType(CL_GS_Opcodes.CMSG_CHAT_PRIVATE_BYGUID);
        msg.setUInt32(to_whom_charguid);
        msg.setString(content);

        GameNetWork.send_message(msg);
    }

    public static void ReqPrivateChat( string to_whom, string content )
    {
        LorbeVioBuffer msg = new LorbeVioBuffer();

        msg.setMsgType(CL_GS_Opcodes.CMSG_CHAT_PRIVATE_BYNAME);
        msg.setString(to_whom);
        msg.setString(content);

        GameNetWork.send_message(msg);
    }

    public static void ReqPlayerUpdateAvatar( uint hair, uint face, uint cloth, uint trouses, uint shoes, uint staff, uint wing, uint suit )
    {
        LorbeVioBuffer msg = new LorbeVioBuffer();
        // Eight uint ids are written in a fixed order: hair, face, cloth, trousers, shoes, staff,
        // wing, suit.
        msg.setMsgType(CL_GS_Opcodes.SMSG_UPDATE_SHOW);

        msg.setUInt32(hair);
        msg.setUInt32(face);
        msg.setUInt32(cloth);
        msg.setUInt32(trouses);
        msg.setUInt32(shoes);
        msg.setUInt32(staff);
        msg.setUInt32(wing);
        msg.setUInt32(suit);

        GameNetWork.send_message(msg);
    }

    public static void ReqPlayerLeaveRoom()
    {
        LorbeVioBuffer msg = new LorbeVioBuffer();

        msg.setMsgType(CL_GS_Opcodes.CMSG_LEAVE_ROOM);

        GameNetWork.send_message(msg);
    }

    public static void ReqEquipItem( ushort slot_id )
    {
        LorbeVioBuffer msg = new LorbeVioBuffer();

        msg.setMsgType(mobileClientSim.CL_GS_Opcodes.CMSG_EQUIP_ITEM);

        // The inventory slot is sent as a 16-bit id. ReqUnEquipItem and ReqDropItem use the same
        // field.
        msg.setUInt16(slot_id);

        GameNetWork.send_message(msg);
    }

    public static void ReqUnEquipItem( ushort slot_id )
    {
        LorbeVioBuffer msg = new LorbeVioBuffer();

        msg.setMsgType(mobileClientSim.CL_GS_Opcodes.CMSG_UNEQUIP_ITEM);

        msg.setUInt16(slot_id);

        GameNetWork.send_message(msg);
    }

    public static void ReqBuyMallItem( ushort mall_item_idx, uint mall_item_num, byte item_time )
    {
        LorbeVioBuffer msg = new LorbeVioBuffer();

        msg.setMsgType(CL_GS_Opcodes.CMSG_BUY_MALL_ITEM);

        // Layout is mall index ushort, item count uint, then item time byte.
        msg.setUInt16(mall_item_idx);
        msg.setUInt32(mall_item_num);
        msg.setInt8(item_time);

        GameNetWork.send_message(msg);
    }

    public static void ReqDropItem( ushort slot_id )
    {
        LorbeVioBuffer msg = new LorbeVioBuffer();
        msg.setMsgType(CL_GS_Opcodes.CMSG_ITEM_DROP);
        msg.setUInt16(slot_id);
        GameNetWork.send_message(msg);
    }

    public static void ReqBatchBuyMallItem( Hashtable table )
    {
        PluginUtil.LogEvent("mall_buy_all");
        // A waiting panel is shown before the purchase is sent, with 30 passed as its second
        // argument and no callback.
        PanelManager.instance.showWaitingPanel(LanguageUtil.getText("loading"), 30, null);
        LorbeVioBuffer msg = new LorbeVioBuffer();
        msg.setMsgType(CL_GS_Opcodes.CMSG_BATCH_BUY_MALL_ITEM);

        // The entry count is narrowed to one byte, so 256 entries would be written as 0.
        msg.setInt8((byte)table.Count);

        // Hashtable enumeration order is not insertion order, so the order of items in the message
        // is not set by how the table was filled.
        foreach( DictionaryEntry item in table )
        {
            // Every value must be a MallBatchBuyInfo. Otherwise the as cast yields null and the
            // next line throws.
            MallBatchBuyInfo itemInfo = item.Value as MallBatchBuyInfo;

            msg.setUInt16(itemInfo.itemMallID);
            msg.setInt8(itemInfo.itemNumber);
            msg.setInt8(itemInfo.itemTime);
            // Each key must be a string holding a uint. uint.Parse throws on non-numeric or
            // out-of-range text. The local pay table is updated per item before the message is
            // sent.
            GameMain.instance.m_localGameData.SetImagePayTable(uint.Parse((string)item.Key), false, null);
        }
        GameNetWork.send_message(msg);
    }

    #region???

    public static void ReqAddWishItem( uint itemID )
    {
        LorbeVioBuffer msg = new LorbeVioBuffer();
        // The wished item is written as a single uint. ReqDeleteWishItem uses the same layout.
        msg.setMsgType(CL_GS_Opcodes.CMSG_WISH_STH);
        msg.setUInt32(itemID);
        GameNetWork.send_message(msg);
    }

    public static void ReqDeleteWishItem( uint itemID )
    {
        LorbeVioBuffer msg = new LorbeVioBuffer();
        msg.setMsgType(CL_GS_Opcodes.CMSG_DEL_WISH);
        msg.setUInt32(itemID);
        GameNetWork.send_message(msg);
    }

    public static void ReqFulfilWish( uint itemID, string name )
    {
        LorbeVioBuffer msg = new LorbeVioBuffer();
        msg.setMsgType(CL_GS_Opcodes.CMSG_FULFIL_HIS_WISH);
        // The name is written before the item id, which is the reverse of the parameter order.
        msg.setString(name);
        msg.setUInt32(itemID);
        GameNetWork.send_message(msg);
    }

    public static void ReqSendPlayerGPS( float latitude, float longitude )
    {
        LorbeVioBuffer msg = new LorbeVioBuffer();
        msg.setMsgType(CL_GS_Opcodes.CMSG_SYNC_GPS);
        // Longitude is written before latitude, which is the reverse of the parameter order.
        msg.setFloat(longitude);
        msg.setFloat(latitude);
        GameNetWork.send_message(msg);
    }
    #endregion
    #region??????

    public static void ReqBindingAcc( string newUseName, string password, string oldUserName )
    {
        LorbeVioBuffer msg = new LorbeVioBuffer();
        // Layout is new user name, password, then old user name, as three strings.
        msg.setMsgType(CL_GS_Opcodes.CMSG_BINDING_ACC);
        msg.setString(newUseName);
        msg.setString(password);
        msg.setString(oldUserName);
        GameNetWork.send_message(msg);
    }
    #endregion

    public static void ReqReconnect( string strAcconut, string strPassword, byte isBinding )
    {
        LorbeVioBuffer msg = new LorbeVioBuffer();
        // This uses the same field layout as ReqLogin under the reconnect opcode.
        msg.setMsgType(mobileClientSim.CL_GS_Opcodes.CMSG_PREAUTH_RECONNECT);

        msg.setString(strAcconut);
        msg.setString(strPassword);
        msg.setInt8(isBinding);

        GameNetWork.send_message(msg);
        msg = null;
    }


    #region??

    public static void ReqAttention(string _playerName )
    {
        // An analytics event is logged before the request is built, so it is recorded even if
        // sending fails.
        PluginUtil.LogEvent("add_friend");
        LorbeVioBuffer msg = new LorbeVioBuffer();
        msg.setMsgType(mobileClientSim.CL_GS_Opcodes.CMSG_ATTENTION);

        msg.setString(_playerName);

        GameNetWork.send_message(msg);
        msg = null;
    }

    public static void ReqCancelAttention( string _playerName )
    {
        // Mirrors ReqAttention with the cancel opcode and its own analytics event.
        PluginUtil.LogEvent("del_friend");
        LorbeVioBuffer msg = new LorbeVioBuffer();
        msg.setMsgType(mobileClientSim.CL_GS_Opcodes.CMSG_CANCEL_ATTENTION);

        msg.setString(_playerName);

        GameNetWork.send_message(msg);
        msg = null;
    }

    #endregion

    public static void ReqStartMulti( uint songId, byte danceMode )
    {
        // The analytics parameter is built by concatenation, so song 42 gives "music_id=42".
        string param = string.Format("music_id=" + songId);
        PluginUtil.LogEvent("hall_room_express_start", param);

        LorbeVioBuffer msg = new LorbeVioBuffer();
        msg.setMsgType(CL_GS_Opcodes.CMSG_ENTER_DANCE_MODE_ROOM);
        // Song id is a uint here, while ReqSelectSong writes its song id as a signed int.
        msg.setUInt32(songId);
        msg.setInt8(danceMode);
        GameNetWork.send_message(msg);
        msg = null;
    }

    public static void ReqSelectSong( int songId )
    {
        LorbeVioBuffer msg = new LorbeVioBuffer();

        msg.setMsgType(CL_GS_Opcodes.CMSG_SELECT_SONG);
        msg.setInt32(songId);

        GameNetWork.send_message(msg);
        msg = null;
    }

    public static void ReqPersonalInfo( uint guid )
    {
        LorbeVioBuffer msg = new LorbeVioBuffer();

        msg.setMsgType(CL_GS_Opcodes.CMSG_PERSONAL_INFO);
        // The player whose info is requested is identified by a 32-bit guid.
        msg.setUInt32(guid);

        GameNetWork.send_message(msg);
        msg = null;
    }

    public static void ReqFlowers( string name )
    {
        PluginUtil.LogEvent("space_send_flower");
        LorbeVioBuffer msg = new LorbeVioBuffer();

        msg.setMsgType(CL_GS_Opcodes.CMSG_PRESENT_FLOWER);
        // The flower recipient is identified by name, not guid.
        msg.setString(name);

        GameNetWork.send_message(msg);
        msg = null;
    }

    public static void ReqChangeTips( string tips )
    {
        LorbeVioBuffer msg = new LorbeVioBuffer();

        msg.setMsgType(CL_GS_Opcodes.CMSG_CHANGE_SIGNATURE);
        // The new signature replaces the old one in a single string field.
        msg.setString(tips);

        GameNetWork.send_message(msg);
        msg = null;
    }

    public static void ReqAddMood( string mood )
    {
        LorbeVioBuffer msg = new LorbeVioBuffer();

        msg.setMsgType(CL_GS_Opcodes.CMSG_ADD_MOOD_TIPS);
        msg.setString(mood);
        GameNetWork.send_message(msg);
        msg = null;
    }

    public static void ReqAddImpress( string name, string impress )
    {
        // The arguments are logged to the Unity console before sending.
        Debug.Log(name);
        Debug.Log(impress);
        LorbeVioBuffer msg = new LorbeVioBuffer();

        msg.setMsgType(CL_GS_Opcodes.CMSG_IMPRESSION_TIPS);
        // Layout is target name, then impression text.
        msg.setString(name);
        msg.setString(impress);
        GameNetWork.send_message(msg);
        msg = null;
    }

    public static void ReqDeleteImpress( uint guid )
    {
        Debug.Log(guid);
        LorbeVioBuffer msg = new LorbeVioBuffer();

        msg.setMsgType(CL_GS_Opcodes.CMSG_DEL_IMPRESSION_TIPS);
        // The impression to delete is identified by a 32-bit value.
        msg.setUInt32(guid);
        GameNetWork.send_message(msg);
        msg = null;
    }

    public static void ReqSendMail( uint guid, string content )
    {
        // The mail is addressed by guid, and an analytics event is logged first.
        PluginUtil.LogEvent("chat_send_message");
        LorbeVioBuffer msg = new LorbeVioBuffer();

        msg.setMsgType(CL_GS_Opcodes.CMSG_SEND_MAIL);
        msg.setUInt32(guid);
        msg.setString(content);
        GameNetWork.send_message(msg);
        msg = null;
    }

    public static void ReqDeleteMail( int mailID )
    {
        LorbeVioBuffer msg = new LorbeVioBuffer();

        msg.setMsgType(CL_GS_Opcodes.CMSG_DEL_MAIL);
        // Mail ids are signed 32-bit values both here and in ReqGetItemFromMail.
        msg.setInt32(mailID);
        GameNetWork.send_message(msg);
        msg = null;
    }

    public static void ReqGetItemFromMail( int mailId )
    {
        LorbeVioBuffer msg = new LorbeVioBuffer();

        msg.setMsgType(CL_GS_Opcodes.CMSG_FETCH_MAIL_ITEM);
        msg.setInt32(mailId);
        GameNetWork.send_message(msg);
        msg = null;
    }

    public static void ReqChoosePartner( uint partnerGuid )
    {
        LorbeVioBuffer msg = new LorbeVioBuffer();

        msg.setMsgType(CL_GS_Opcodes.CMSG_I_CHOOSE_U_DATE_MODE);
        // The chosen partner is identified by guid.
        msg.setUInt32(partnerGuid);
        GameNetWork.send_message(msg);
        msg = null;
    }

    public static void ReqPresentItem( string name, uint item_id, byte item_time )
    {
        Debug.Log(name);
        Debug.Log(item_time);
        LorbeVioBuffer msg = new LorbeVioBuffer();

        // This uses the same opcode as ReqFulfilWish with the same first two fields, plus a
        // trailing item time byte.
        msg.setMsgType(CL_GS_Opcodes.CMSG_FULFIL_HIS_WISH);
        msg.setString(name);
        msg.setUInt32(item_id);
        msg.setInt8(item_time);
        GameNetWork.send_message(msg);
        msg = null;
    }

    public static void ReqSwapGroup( byte toGroup )
    {
        LorbeVioBuffer msg = new LorbeVioBuffer();
        msg.setMsgType(CL_GS_Opcodes.CMSG_SWAP_GROUP);
        // The target group is a single byte.
        msg.setInt8(toGroup);
        GameNetWork.send_message(msg);
        msg = null;
    }

    public static void ReqRecommendSong( byte model )
    {
        LorbeVioBuffer msg = new LorbeVioBuffer();
        msg.setMsgType(CL_GS_Opcodes.CMSG_FETCH_RECOMMEND_SONGS);
        // Fetching and refreshing recommended songs both send one mode byte; only the refresh logs
        // an analytics event.
        msg.setInt8(model);
        GameNetWork.send_message(msg);
        msg = null;
    }


    public static void ReqRefashRecommendSong( byte mode )
    {
        PluginUtil.LogEvent("music_refresh");
        LorbeVioBuffer msg = new LorbeVioBuffer();
        msg.setMsgType(CL_GS_Opcodes.CMSG_REFRESH_RECOMMEND_SONGS);
        msg.setInt8(mode);
        GameNetWork.send_message(msg);
        msg = null;
    }

    public static void ReqRoomKick( uint guid )
    {
        LorbeVioBuffer msg = new LorbeVioBuffer();
        msg.setMsgType(CL_GS_Opcodes.CMSG_ROOM_KICK);
        // The player to remove is identified by guid.
        msg.setUInt32(guid);
        GameNetWork.send_message(msg);
        msg = null;
    }

    public static void ReqRoomReady()
    {
        LorbeVioBuffer msg = new LorbeVioBuffer();
        // Ready, hold and start are bare opcodes with no payload.
        msg.setMsgType(CL_GS_Opcodes.CMSG_ROOM_READY);
        GameNetWork.send_message(msg);
        msg = null;
    }

    public static void ReqRoomHold()
    {
        LorbeVioBuffer msg = new LorbeVioBuffer();
        msg.setMsgType(CL_GS_Opcodes.CMSG_ROOM_HOLD);
        GameNetWork.send_message(msg);
        msg = null;
    }

    public static void ReqRoomStart()
    {
        LorbeVioBuffer msg = new LorbeVioBuffer();
        msg.setMsgType(CL_GS_Opcodes.CMSG_ROOM_START);
        GameNetWork.send_message(msg);
        msg = null;
    }

    public static void ReqReName( string newName )
    {
        LorbeVioBuffer msg = new LorbeVioBuffer();
        msg.setMsgType(CL_GS_Opcodes.CMSG_CHAR_RENAME);
        // The new name is written as a single string.
        msg.setString(newName);
        GameNetWork.send_message(msg);
        msg = null;
    }

    public static void ReqDownLoadMusicProgress( byte progress )
    {
        LorbeVioBuffer msg = new LorbeVioBuffer();
        msg.setMsgType(CL_GS_Opcodes.CMSG_DOWNLOADING_MUSIC);
        // Download progress fits in one byte, so values run from 0 to 255.
        msg.setInt8(progress);
        GameNetWork.send_message(msg);
        msg = null;
    }

    public static void ReqMusicResultList( LocalMusicResult result )
    {
        LorbeVioBuffer msg = new LorbeVioBuffer();
        msg.setMsgType(CL_GS_Opcodes.CMSG_MUSIC_RESULT_DATA);
        // Fields go out in a fixed order: ids and counters as uint32, star count as uint16, then
        // flags and save time.
        msg.setUInt32(result.mMusicID);
        msg.setUInt32(result.mScore);

        msg.setUInt16(result.mStarNum);
        msg.setUInt32(result.mPlayTimes);
        msg.setUInt32(result.mMaxCombo);
        msg.setUInt32(result.mAccuracy);
        msg.setUInt32(result.mCritical);
        msg.setUInt32(result.mPerfect);
        msg.setUInt32(result.mGreate);
        msg.setUInt32(result.mGood);
        msg.setUInt32(result.mMiss);
        // One byte variable is reused for all three flags, each encoded as 1 for true and 0 for
        // false.
        byte data;
        if( result.mAllCombo == true )
            data = 0x01;
        else
            data = 0x00;

        msg.setInt8(data);
        if( result.mAllMaster == true )
            data = 0x01;
        else
            data = 0x00;
        msg.setInt8(data);

        // Save time is written as int32 between the all-master flag and the locked flag.
        msg.setInt32(result.mSaveTime);
        if( result.mIsLocked == true )
            data = 0x01;
        else
            data = 0x00;
        msg.setInt8(data);

        GameNetWork.send_message(msg);
        msg = null;
    }

    public static void ReqPushMapMissionSave( mpDataLib.Record record )
    {
        // The passed record is marked dirty even when offline. The flag then stays set, so the
        // next call made while logged in also sends that record.
        record.m_isUpdate = true;

        if( GameMain.sIsLogin )
        {
            Dictionary<uint, mpDataLib.Record>.ValueCollection tValueCol = mpDataLib.getInstance().m_recordDic.Values;
            // Every dirty record in the shared record dictionary is sent, not just the one passed.
            // For example, if record A was marked while offline and B is passed now, two messages
            // are sent.
            foreach( mpDataLib.Record tmpRecord in tValueCol )
            {
                if( tmpRecord.m_isUpdate )
                {
                    // The dirty flag is cleared before sending, so a record is not resent by later
                    // calls even if this send fails.
                    tmpRecord.m_isUpdate = false;

                    LorbeVioBuffer msg = new LorbeVioBuffer();
                    msg.setMsgType(CL_GS_Opcodes.CMSG_PUSHMAP_MISSION_SAVE);
                    msg.setUInt32(tmpRecord.m_id);
                    // Booleans go out as 1 or 0. Star is narrowed to a byte, and high combo and
                    // accuracy to ushort, so values above 65535 wrap.
                    msg.setInt8((byte)((tmpRecord.m_locked) ? 1 : 0));
                    msg.setInt8((byte)((tmpRecord.m_passed) ? 1 : 0));
                    msg.setInt8((byte)(tmpRecord.m_star));
                    msg.setInt8((byte)((tmpRecord.m_allCombo) ? 1 : 0));
                    msg.setInt8((byte)((tmpRecord.m_allMaster) ? 1 : 0));
                    msg.setUInt32((uint)tmpRecord.m_hiScore);
                    msg.setUInt16((ushort)tmpRecord.m_hiCombo);
                    msg.setUInt16((ushort)tmpRecord.m_hiAccuracy);

                    GameNetWork.send_message(msg);
                    msg = null;
                }
            }
        }
    }

    public static void ReqPushMapMissFriendRank( uint missionId )
    {
        // Like most requests below, this sends nothing when not logged in.
        if( GameMain.sIsLogin )
        {
            LorbeVioBuffer msg = new LorbeVioBuffer();
            msg.setMsgType(CL_GS_Opcodes.CMSG_PUSHMAP_MISSION_FRIEND_RANK);
            msg.setUInt32(missionId);
            GameNetWork.send_message(msg);
            msg = null;
        }
    }

    public static void ReqPhysicalPowerPurchase()
    {
        // The analytics event is logged before the login check, so it is recorded even when
        // offline.
        PluginUtil.LogEvent("buy_energy");
        if( GameMain.sIsLogin )
        {
            LorbeVioBuffer msg = new LorbeVioBuffer();
            msg.setMsgType(CL_GS_Opcodes.CMSG_PHYSICAL_POWER_PURCHASE);
            GameNetWork.send_message(msg);
            msg = null;
        }
        else
        {
            // When offline, a tip is shown instead of sending.
            PanelManager.instance.ShowBottomTips(LanguageUtil.getText("notice_offline3"));
        }
    }

    public static void ReqPhysicalPowerSave( ushort physicalPower )
    {
        if( GameMain.sIsLogin )
        {
            LorbeVioBuffer msg = new LorbeVioBuffer();
            msg.setMsgType(CL_GS_Opcodes.CMSG_PHYSICAL_POWER);
            // The power value is written as a 16-bit unsigned value.
            msg.setUInt16(physicalPower);
            GameNetWork.send_message(msg);
            msg = null;
        }
    }

    public static void ReqSendSocialAnim( uint tarGuid, int socialID, byte type )
    {
        if( GameMain.sIsLogin )
        {
            LorbeVioBuffer msg = new LorbeVioBuffer();
            msg.setMsgType(CL_GS_Opcodes.CMSG_SOCIAL_ANIMATION);
            // Layout is target guid, social animation id as int32, then type byte.
            msg.setUInt32(tarGuid);
            msg.setInt32(socialID);
            msg.setInt8(type);
            GameNetWork.send_message(msg);
            msg = null;
        }
    }

    public static void ReqChannelCrowd( uint channelGroupId )
    {
        if( GameMain.sIsLogin )
        {
            LorbeVioBuffer msg = new LorbeVioBuffer();
            msg.setMsgType(CL_GS_Opcodes.CMSG_CHANNEL_CROWD);
            // Requests crowd information for a channel group identified by a uint.
            msg.setUInt32(channelGroupId);
            GameNetWork.send_message(msg);
            msg = null;
        }
    }

    public static void ReqSwitchChannel( uint channelId )
    {
        if( GameMain.sIsLogin )
        {
            // The analytics event is logged only when logged in, after the check.
            PluginUtil.LogEvent("channel_switch");
            LorbeVioBuffer msg = new LorbeVioBuffer();
            msg.setMsgType(CL_GS_Opcodes.CMSG_SWITCH_CHANNEL);
            msg.setUInt32(channelId);
            GameNetWork.send_message(msg);
            msg = null;
        }
    }

    public static void ReqReconnectChannel()
    {
        // No message is built. The connection is dropped and the network layer is initialized
        // again, in that order.
        GameMain.disconnect();
        GameNetWork.Initialize();
    }

    public static void ReqBuyMusic( uint musicID )
    {
        if( GameMain.sIsLogin )
        {
            LorbeVioBuffer msg = new LorbeVioBuffer();
            msg.setMsgType(CL_GS_Opcodes.CMSG_BUY_MUSIC);
            // The music id is written as a single uint, and only when logged in.
            msg.setUInt32(musicID);
            GameNetWork.send_message(msg);
            msg = null;
        }
    }

    public static void ReqTaskSave( tDataLib.TaskRecord record )
    {
        if( GameMain.sIsLogin )
        {
            LorbeVioBuffer msg = new LorbeVioBuffer();
            msg.setMsgType(CL_GS_Opcodes.CMSG_TASK_SAVE);
            // The id is narrowed to uint and the task type to a byte. Flags are written as 1 or 0.
            msg.setUInt32((uint)record.m_id);
            msg.setInt8((byte)record.m_taskType);
            msg.setInt8((byte)((record.m_isLocked) ? 1 : 0));
            msg.setInt32(record.m_rewardTime);
            msg.setInt32(record.m_target1Value);
            msg.setInt32(record.m_target2Value);
            msg.setInt8((byte)((record.m_target1Done) ? 1 : 0));
            msg.setInt8((byte)((record.m_target2Done) ? 1 : 0));
            // The day stamp is taken at send time from uUtils, not from the record.
            msg.setInt32(uUtils.getTodayStamp());
            GameNetWork.send_message(msg);
            msg = null;
        }
    }

    public static void ReqTaskReward( uint taskId )
    {
        if( GameMain.sIsLogin )
        {
            LorbeVioBuffer msg = new LorbeVioBuffer();
            msg.setMsgType(CL_GS_Opcodes.CMSG_TASK_REWARD);
            // The task to claim is identified by a uint id.
            msg.setUInt32(taskId);
            GameNetWork.send_message(msg);
            msg = null;
        }
    }

    public static void ReqSinglePlayReward( List<tDataLib.SinglePlayRecord.MusicRecord> recordList )
    {
        if( GameMain.sIsLogin )
        {
            LorbeVioBuffer msg = new LorbeVioBuffer();
            msg.setMsgType(CL_GS_Opcodes.CMSG_SINGLE_PLAY_REWARD);
            // The count is narrowed to ushort, so more than 65535 records would wrap. Each record
            // then adds id, difficulty byte, start time and money as uint.
            msg.setUInt16((ushort)recordList.Count);
            foreach( tDataLib.SinglePlayRecord.MusicRecord tMusicRecord in recordList )
            {
                msg.setUInt32(tMusicRecord.m_id);
                msg.setInt8((byte)tMusicRecord.m_difficulty);
                msg.setUInt32(tMusicRecord.m_startTime);
                msg.setUInt32((uint)tMusicRecord.m_money);
            }
            GameNetWork.send_message(msg);
            msg = null;
        }
    }
}
