/*
 * Decodes each message the game server sends and applies it to the client's global state and
 * screens. The single handler reads the opcode from the buffer. Each switch case then pulls its
 * fields from the same buffer in a fixed order and hands the values to singletons such as
 * GameMain, GameData, PanelManager, the data libraries and the scene controllers, which hold all
 * shared state; the handler class keeps none. Login passes through several cases: the
 * preauthentication result, the ready message that sends the stored account and password back,
 * character selection, self info and unit creation for the local role. The return value is false
 * only after a failed preauthentication during a login check, or after any account registration
 * reply.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace mobileClientSim
{
    /// <summary>
    /// Holds no fields, so one instance can serve every message; whatever a message changes lives
    /// only in the singletons that the cases call.
    /// </summary>
    public class ServerMsgHandlers
    {
        public ServerMsgHandlers()
        {
        }
        //return false if failed or disconnected
        public bool handle_message(LorbeVioBuffer msg)
        {
            // OPCODE_MAX has no case in the switch, so if getMsgType leaves this value untouched
            // nothing is handled and the method still returns true.
            CL_GS_Opcodes opcode = CL_GS_Opcodes.OPCODE_MAX;
            msg.getMsgType(ref opcode);

            //you can delete log print here
            if (opcode != CL_GS_Opcodes.MSG_PONG)
                UnityEngine.Debug.Log("server>>>>client msg recv..." + opcode);

            // Braces give each case its own scope, which lets several cases reuse local names such
            // as playerId, time and localRole.
            switch (opcode)
            {
                case CL_GS_Opcodes.SMSG_ERROR_MESSAGE:
                    {
                        // The error payload is a UInt16 code, a byte parameter count, then that
                        // many tagged parameters; each tag decides which read follows it.
                        ushort error_code = 0;
                        byte pa_num = 0;

                        msg.getUInt16(ref error_code);
                        msg.getInt8(ref pa_num);

                        List<ErrorStruct> list = new List<ErrorStruct>();
                        // Worked trace: pa_num 2 with tags 0 then 1 reads an Int64 into int_, then
                        // a string into str_. Tags 1 and 2 both fill str_, so only type_ tells
                        // them apart later, and a tag above 2 adds an entry that carries no value.
                        for (int ii = 0; ii < pa_num; ++ii)
                        {
                            ErrorStruct es = new ErrorStruct();
                            msg.getInt8(ref es.type_);
                            if (es.type_ == 0)       //int
                                msg.getInt64(ref es.int_);
                            else if (es.type_ == 1)    //string
                                msg.getString(ref es.str_);
                            else if (es.type_ == 2)     //String key;            
                                msg.getString(ref es.str_);
                            list.Add(es);
                        }
                        // Code 101 shows no error panel. sIsChangedNickname is set, the default
                        // account gets a nickname from getRandomName (given the current nickname)
                        // passed through uUtils.toSBC, and a character creation request is sent at
                        // once with that account.
                        if (error_code == 101)    //没有默认角色
                        {
                            GameMain.sIsChangedNickname = true;
                            dLocalAccountList.AccountInfo accInfo = dLocalAccountList.getInstance().getDefaultAccount();
                            accInfo.m_nickName = uUtils.toSBC(regRandomLibrary.getInstance().getRandomName(accInfo.m_nickName));
                            ProNetWorkMsg.ReqCreateChar(accInfo);
                        }
                        else
                        {
                            // Every other code shows the server error panel with the decoded
                            // parameter list before the extra handling below.
                            PanelManager.instance.ShowServerErrorPanel(error_code, list);
                            // For these five codes the WaitingPanel is hidden as well, so it does
                            // not stay on screen once the server has refused the request.
                            if (error_code == 103 || error_code == 127 ||
                                error_code == 128 || error_code == 125||
                                error_code == 142)//103 房间中的人数等于1，房主不能开始游戏
                            {
                                PanelManager.instance.HidePanel("WaitingPanel");
                            }
                            // Code 142 also hides the waiting panel above and reports a failed
                            // rename through HandleRename(false), the same call SMSG_CHAR_RENAME
                            // makes with its own result.
                            if (error_code == 142)
                            {
                                pDataLib.HandleRename(false);
                            }     
                        }
                    }
                    break;
                // The payload is not read. sIsServerActiveLogout stays set until SMSG_SELF_INFO
                // clears it on the next login. The notice text comes from the language table, and
                // glLogin then runs the same logout path that SMSG_PLAYER_LOGOUT uses.
                case CL_GS_Opcodes.SMSG_DROP_CLIENT:
                    {
                        //服务器主动下线
                        GameMain.sIsServerActiveLogout = true;
                        string content = LanguageUtil.getText(new string[]
                        {
                            "notice_log_in_fail2"
                        });
                        PanelManager.instance.ShowConnectionLog(content);
                        glLogin.sInstance.OnLogoutOrDrop();
                    }
                    break;
                // A reconnect accepted by the server marks the client as logged in again and lets
                // glLogin restore its session; this message carries nothing that is read.
                case CL_GS_Opcodes.SMSG_PREAUTH_RECONNECT:
                    {
                        //重连
                        GameMain.sIsLogin = true;
                        glLogin.sInstance.OnReconnected();
                        Debug.Log("---------SMSG_PREAUTH_RECONNECT-------------");
                    }
                    break;
                case CL_GS_Opcodes.SMSG_ITEM_LOSE:
                    {
                        AssetData assetInfo = new AssetData();
                        // Only the slot id comes from the message; this temporary AssetData exists
                        // just to receive it.
                        msg.getUInt16(ref assetInfo.slot_id);

                        // The stored record for the slot replaces the temporary one. It must be
                        // fetched before DeleteItemInformation, because both the image update and
                        // the deletion work from this record.
                        assetInfo = GameMain.instance.GetItemManage().GetItemInfo(assetInfo.slot_id);
                        //判断是否正在试戴或试装，如果是则要先还原；
                        if (BagManage.sInstance != null)
                        {
                            BagManage.sInstance.UpdatePlayerImage(assetInfo);
                        }
                        //删除内存信息；
                        GameMain.instance.GetItemManage().DeleteItemInformation(assetInfo.slot_id);

                        // The account's bag copy is refreshed after the in-memory item list has
                        // changed.
                        dLocalAccountList.getInstance().UpdateBag();
                    }
                    break;
                case CL_GS_Opcodes.SMSG_PREAUTH:
                    {
                        byte res = 0;
                        msg.getInt8(ref res);
                        Debug.Log("server msg here. preauth res = " + res);
                        // Result 2 is a successful preauthentication: the reconnect counter is
                        // reset and the method returns at once, skipping all failure handling
                        // below.
                        if (res == 2)
                        {
                            GameMain.sReconnectedCount = 0;
                            return true;
                        }
                        Debug.Log("server msg here. preauth failed." + res);
                        // connectfailed turns true only when a login check was running and the
                        // login controller exists. In that case the connection is closed, the
                        // result-specific panels below still run, and the method returns false at
                        // the end.
                        bool connectfailed = false;
                        if (GameMain.sIsLoginChecking)
                        {
                            GameMain.sIsLoginChecking = false;
                            if (null != aLoginController.sInstance)
                            {
                                // The second argument is true for every failed result except 3,
                                // the result that is retried below.
                                aLoginController.sInstance.LoginFailed(false, (res != 3));
                                GameMain.disconnect();
                                connectfailed = true;
                            }
                        }
                        if (null != gLoginToServer.sInstance)
                        {
                            // Multiplayer is switched off for every failed result, whether or not
                            // a login check was running.
                            gLoginToServer.sInstance.enableMultiPlay(false);
                        }
                        // Result 3 retries by calling OnConnected again. With sReconnectedCount at
                        // 0 through 4 the count rises and the retry runs, so the sixth result 3 in
                        // a row shows the timeout error and ends the attempt. Only a result of 2
                        // resets the counter.
                        if (res == 3)
                        {
                            if (GameMain.sReconnectedCount < 5)
                            {
                                ++GameMain.sReconnectedCount;
                                glLogin.sInstance.OnConnected();
                            }
                            else
                            {
                                PanelManager.instance.ShowErrorPanel(LanguageUtil.getText(new string[] { "notice_login_fail_out_time" }));
                                glLogin.sInstance.m_isLogining = false;
                            }
                        }
                        // Results 0 and 1 show the account error and end the login attempt without
                        // a retry. Results other than 0 to 3 get no panel from this case.
                        if (res == 1 || res == 0)    //0新请求，没有之前的memcached状态；1情况，更换账号登录；
                        {
                            PanelManager.instance.ShowErrorPanel(LanguageUtil.getText(new string[] { "notice_account_number_error" }));
                            glLogin.sInstance.m_isLogining = false;
                        }
                        if (connectfailed)
                        {
                            return false;
                        }
                    }
                    break;
                case CL_GS_Opcodes.SMSG_PREAUTH_READY:
                    {
                        // The login controller hears of success only while a login check is
                        // running; the auth request below is sent in every case.
                        if (GameMain.sIsLoginChecking)
                        {
                            if (null != aLoginController.sInstance)
                            {
                                aLoginController.sInstance.LoginSuccess();
                            }
                        }
                        // CMSG_AUTH carries the default account's name and then its password, in
                        // that order. Both are also copied into the local game data before
                        // sending.
                        LorbeVioBuffer msgBuffer = new LorbeVioBuffer();
                        msgBuffer.setMsgType(CL_GS_Opcodes.CMSG_AUTH);
                        dLocalAccountList.AccountInfo accInfo = dLocalAccountList.getInstance().getDefaultAccount();
                        string account = accInfo.m_account;
                        string password = accInfo.m_password;
                        GameMain.instance.m_localGameData.playerPassWord = password;
                        GameMain.instance.m_localGameData.playerAccount = account;
                        msgBuffer.setString(account);
                        msgBuffer.setString(password);
                        GameNetWork.send_message(msgBuffer);

                        msgBuffer = null;
                    }
                    break;
                case CL_GS_Opcodes.SMSG_SELECT_CHAR:
                    {
                        byte char_count = 0;
                        uint server_tick_time = 0;
                        // The server tick comes before the character count on the wire, so it is
                        // read first. It is applied last, after glLogin has been told to show the
                        // selection.
                        msg.getUInt32(ref server_tick_time);
                        msg.getInt8(ref char_count);

                        // The list is cleared before refilling, so it reflects only the latest
                        // message, and a count of 0 leaves it empty. Each Player.msg_get consumes
                        // one character's fields from msg.
                        GameMain.instance.player_list.Clear();
                        for (int ii = 0; ii < char_count; ++ii)
                        {
                            Player player = new Player();
                            player.msg_get(ref msg);
                            player.output_info();
                            GameMain.instance.player_list.Add(player);
                        }
                        if (null != glLogin.sInstance)
                        {
                            glLogin.sInstance.selectChar();
                        }

                        GameMain.instance.NotifyUpdateSvrTime(server_tick_time);
                    }
                    break;
                case CL_GS_Opcodes.SMSG_PLAYER_LOGOUT:
                    {
                        //reciev logout msg from server.
                        float time = 0.0f;
                        // The float is read only for the log line. Logout takes effect at once:
                        // the login flag is cleared, game data is wiped and glLogin runs its
                        // logout path.
                        msg.getFloat(ref time);
                        Debug.Log("Left time to logout:" + time);
                        GameMain.sIsLogin = false;
                        GameMain.clearGameData();
                        glLogin.sInstance.OnLogoutOrDrop();

                        // Players synced from the server are cleared here only in the network
                        // dance model, whereas SMSG_PLAYER_LOGOUT_OK clears them unconditionally.
                        if (dgDefine.IdanceModel == IsDanceModel.NetWork_Dance)
                        {
                            //清除gStaticVarNew与服务器同步的数据
                            gStaticFun.clearPlayer();
                        }
                    }
                    break;
                // Only the login flag and the synced players are reset here; no UI is touched.
                case CL_GS_Opcodes.SMSG_PLAYER_LOGOUT_OK:
                    {
                        //real logout success.
                        GameMain.sIsLogin = false;
                        //清除gStaticVarNew与服务器同步的数据
                        gStaticFun.clearPlayer();
                    }
                    break;
                case CL_GS_Opcodes.SMSG_REGISTER_ACC:
                    {
                        byte result = 0;
                        msg.getInt8(ref result);
                        // Only result 1 counts as a successful registration; any other byte
                        // reports failure.
                        if (1 == result)
                        {
                            aRegController.sInstance.regSuccess();
                        }
                        else
                        {
                            aRegController.sInstance.regFailed(false);
                        }

                        //断开连接
                        GameMain.disconnect();
                        // The connection is closed after either outcome, and false tells the
                        // caller that it is gone.
                        return false;
                    }
                case CL_GS_Opcodes.SMSG_ENTER_GAME_QUEUE:
                    {
                        int position = 0;
                        msg.getInt32(ref position);
                    }
                    break;
                case CL_GS_Opcodes.SMSG_ENTER_LEVEL:
                    {
                        int channel_id = 0;
                        byte ask = 0;
                        int time = 0;
                        int roomId = 0;
                        byte gameMode = 0;
                        byte single_mode = 0;

                        // The six reads follow the wire order: channel id, ask flag, time left
                        // before start, room id, game mode and single mode.
                        msg.getInt32(ref channel_id);
                        msg.getInt8(ref ask);
                        msg.getInt32(ref time);
                        msg.getInt32(ref roomId);
                        msg.getInt8(ref gameMode);
                        msg.getInt8(ref single_mode);
                        DateTime start_time = msg._recv_msg_time;

                        Debug.Log("************ SMSG_ENTER_LEVEL channel_id=" + channel_id);

                        // The channel id is kept both in chnChannel and in GameMain.ChannelId, so
                        // both are updated together.
                        chnChannel.instance.currentChannelId = channel_id;
                        GameMain.ChannelId = channel_id;

                        // The countdown is stored as the remaining time plus two capture stamps,
                        // Unity's realtime clock and the wall clock, from which elapsed time can
                        // be measured. SMSG_ROOM_LEFT_TIME refreshes the same three fields.
                        GameData.instance.sRecordTime = Time.realtimeSinceStartup;
                        GameData.instance.sRecordTime_New = DateTime.Now;
                        GameData.instance.sLeftTimeForStartGame = time;
                        GameData.instance.sRoomId = roomId;
                        GameData.instance.sGameMode = (GameData.DanceMode)gameMode;

                        // Ask 1 moves the player to the lobby unless the scene is already the
                        // lobby or stand-alone, in which case the scene stays. Any other value
                        // goes to the waiting room. Either way the channel controller, if present,
                        // hears of the switch afterwards.
                        if (ask == 1)
                        {
                            if (SceManager.sInstance.curScene != _enScene.GameLabby && SceManager.sInstance.curScene != _enScene.Stand_alone)
                            {
                                GameMain.instance.ChangeScene(_enScene.GameLabby);
                            }
                        }
                        else
                        {
                            GameMain.instance.ChangeScene(_enScene.WaitingRoom);
                        }

                        if (null != chnMainController.sInstance)
                        {
                            chnMainController.sInstance.switchChannelSuccess();
                        }
                    }
                    break;
                case CL_GS_Opcodes.SMSG_ROOM_LEFT_TIME:
                    {
                        // Resets the countdown to the server's remaining time and clears
                        // sIsHindLeftTime, the flag that SMSG_ROOM_HOLD sets.
                        int time = 0;
                        msg.getInt32(ref time);
                        GameData.instance.sLeftTimeForStartGame = time;
                        GameData.instance.sRecordTime = Time.realtimeSinceStartup;
                        GameData.instance.sRecordTime_New = DateTime.Now;

                        GameMain.sIsHindLeftTime = false;
                    }
                    break;
                case CL_GS_Opcodes.SMSG_ROOM_INST_LIST:
                    {
                        ushort roomCount = 0;
                        msg.getUInt16(ref roomCount);

                        // The room count is a UInt16, and each CreateInstDataList call consumes
                        // one room from the shared buffer. The room list UI is rebuilt once after
                        // the loop, even for a count of 0.
                        for (int ii = 0; ii < roomCount; ++ii)
                        {
                            //new data just write here.
                            GameMain.instance.CreateInstDataList(ref msg);                         
                        }

                        //发送消息更新玩法节点列表
                        UIRoomListManager.sInstance.CreateRoomList();
                    }
                    break;
                case CL_GS_Opcodes.SMSG_ROOM_INST_ADD:
                    {
                        // Add and delete hand the buffer to GameMain, which decodes the room entry
                        // itself.
                        GameMain.instance.AddInstData(ref msg);
                    }
                    break;
                case CL_GS_Opcodes.SMSG_ROOM_INST_DEL:
                    {
                        GameMain.instance.DeleteInstData(ref msg);                      
                    }
                    break;
                case CL_GS_Opcodes.SMSG_ROOM_MASTER:
                    {
                        //有新指定的房间主人，更新房间主人；
                        UInt32 newMaster = 0;
                        // The change-of-master prompt needs an already known master that differs
                        // from the new one. For example, roomMaster 0 on a first assignment, or
                        // the same id sent again, shows no prompt.
                        msg.getUInt32(ref newMaster);

                        //如果不是第一次申请房主，则弹提示面板
                        if (GameMain.instance.m_localGameData.roomMaster != 0 && newMaster != GameMain.instance.m_localGameData.roomMaster
                            && NewWaitroom.sInstance != null)
                        {
                            NewWaitroom.sInstance.ShowChangeRoomMaster(newMaster);
                        }
                        // The new master is stored before the local flag update below, so the
                        // checks that follow see it.
                        GameMain.instance.m_localGameData.roomMaster = newMaster;

                        //更新房间主人标记；
                        CharacterData localCharData = GameMain.instance.m_localCharGameObject.GetComponent<CharacterData>();
                        // The local character is marked as master only when its guid equals the
                        // new master. This requires m_localCharGameObject to be set and to carry
                        // CharacterData.
                        if (localCharData.RoleData.char_guid == newMaster)
                        {
                            localCharData.isRoomMaster = true;
                        }
                        else
                        {
                            localCharData.isRoomMaster = false;
                        }

                        // The extra room master check in gStaticFun runs only in kRewu mode.
                        if (GameData.instance.sGameMode == GameData.DanceMode.kRewu)
                        {
                            gStaticFun.CheckRoomMaster();
                        }
                        //设置房主权限
                        if (NewWaitroom.sInstance != null)
                        {
                            NewWaitroom.sInstance.SetMasterPower();
                        }
                        //如果服务器没有推荐歌曲,就主动请求一次
                        if (GameData.instance.sRecommendSongs.Count == 0)
                        {
                            // The reply to this request arrives as SMSG_RECOMMEND_SONGS, which
                            // fills the list checked here.
                            ProNetWorkMsg.ReqRecommendSong((byte)GameData.instance.sGameMode);
                        }
                        SceManager.sInstance.SetRoomMasterTitle();
                    }
                    break;
                case CL_GS_Opcodes.SMSG_AUTO_START_DANCE:
                    {
                        //此消息和服务器同步启动倒计时以及进入舞台的逻辑,预加载数据和场景
                        gStaticVarNew.instance.sDanceStartTimer = msg._recv_msg_time;
                        // The buffer's _recv_msg_time, rather than the clock at handling time,
                        // becomes the dance start timer. The rest of the payload is left for
                        // preloadDataBeforeDanceGame to read.
                        gStaticFun.preloadDataBeforeDanceGame(msg);
                    }
                    break;
                case CL_GS_Opcodes.SMSG_RHYTHM_HIT:
                    {
                        int playerId = 0;
                        byte playerState = 0;
                        int order = 0;
                        int combo= 0;
                        byte state = 0;

                        // Three fields are read: the player id, that player's hit state and a
                        // routing state.
                        msg.getInt32(ref playerId);
                        msg.getInt8(ref playerState);
                        msg.getInt8(ref state);

                        //保存最高的combo数；
                        gStaticFun.UpdateMaxCombo(playerId, playerState);
                        gStaticFun.UpdatePlayerResult((uint)playerId, playerState);
                        // Max combo and result are updated for every hit. The state then picks at
                        // most one extra route: 0 updates the romantic partner, 1 plays the dancer
                        // action, and any other value does neither.
                        if (state == 0)
                        {
                            RomanticNetData.sInstance.UpdatePartnerState(playerId, playerState);
                        }
                        if (state == 1)
                        {
                            dgDancerController.sInstance.actionPlayerWith(playerId, playerState);
                        }
                    }
                    break;
                case CL_GS_Opcodes.SMSG_MY_SCORE:
                    {
                        int playerId = 0;
                        int playerScore = 0;
                        int combo = 0;

                        // Score and combo arrive per player. In romantic mode the scoreboard is
                        // refreshed after every update.
                        msg.getInt32(ref playerId);
                        msg.getInt32(ref playerScore);
                        msg.getInt32(ref combo);
                        //更新玩家的积分
                        gStaticFun.receiveScore(playerId, playerScore, combo);

                        //浪漫模式下的积分板积分更新
                        if (gStaticVarNew.instance.sDanceMode == DanceMode.kRomantic)
                        {
                            RomanticScroeManager.sInstance.UpdateRomanticItem();
                        }
                    }
                    break;
                case CL_GS_Opcodes.MSG_PONG:
                    {
                        //set time : calculate server residence time.
                        Int64 tick_time = 0;
                        msg.getInt64(ref tick_time);
                        // The tick is the PING's milliseconds since 1970 (ConvertDateTimeInt): as a
                        // DateTime for the pong round trip, and raw for the round trip in ms.
                        DateTime dt = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1, 0, 0, 0, 0)).AddMilliseconds(tick_time);
                        long nowTimeStamp = GameMain.instance.ConvertDateTimeInt(System.DateTime.Now);
                        // Example: a tick of 1,000,000 read when the current timestamp is
                        // 1,000,150 stores 150 in sDiffServerTime.
                        gStaticVarNew.instance.sDiffServerTime = nowTimeStamp - tick_time;
                        GameNetWork.ProcessReceivePong(ref dt);
                    }
                    break;
                case CL_GS_Opcodes.SMSG_PUSHMAP_MISSION_LIST:
                    {
                        ushort taskCount = 0;
                        msg.getUInt16(ref taskCount);
                        for(int i=0; i<taskCount; ++i)
                        {
                            uint mapId = 0;
                            byte isLocked = 0;
                            byte isPassed = 0;
                            byte star = 0;
                            byte isAllCombo = 0;
                            byte isAllMaster = 0;
                            uint hiScore = 0;
                            ushort hiCombo = 0;
                            ushort hiAccuracy = 0;
                            msg.getUInt32(ref mapId);
                            msg.getInt8(ref isLocked);
                            msg.getInt8(ref isPassed);
                            msg.getInt8(ref star);
                            msg.getInt8(ref isAllCombo);
                            msg.getInt8(ref isAllMaster);
                            msg.getUInt32(ref hiScore);
                            msg.getUInt16(ref hiCombo);
                            msg.getUInt16(ref hiAccuracy);
                            // The whole entry has already been read before this check, so skipping
                            // an unknown map keeps the buffer aligned for the next entry.
                            if (!mpDataLib.getInstance().m_recordDic.ContainsKey(mapId))
                                continue;
                            // A fresh Record is built from the server fields; each flag byte is
                            // true only when it equals 1.
                            mpDataLib.Record newRecord = new mpDataLib.Record(mapId);
                            newRecord.m_locked = isLocked == 1 ? true: false;
                            newRecord.m_passed = isPassed == 1 ? true : false;
                            newRecord.m_star = star;
                            newRecord.m_allCombo = isAllCombo == 1 ? true : false;
                            newRecord.m_allMaster = isAllMaster == 1 ? true : false;
                            newRecord.m_hiScore = (int)hiScore;
                            newRecord.m_hiCombo = hiCombo;
                            newRecord.m_hiAccuracy = hiAccuracy;
                            //use new Record if
                            //if local is locked & server is locked false
                            //or local is not Pased & server is Passed;
                            mpDataLib.Record _tempDataRecord = mpDataLib.getInstance().m_recordDic[mapId];
                            // The server record replaces the local one only when it unlocks a
                            // locally locked stage or passes a locally unpassed one. Once the local
                            // record is unlocked and passed, later server data for that stage is
                            // ignored, so the server can never lower local progress.
                            if ((_tempDataRecord.m_locked && !newRecord.m_locked) || (!_tempDataRecord.m_passed && newRecord.m_passed))
                            {
                                mpDataLib.getInstance().m_recordDic[mapId] = newRecord;
                                //最新进度解锁所有可解锁关卡
                                mpDataLib.Stage curStage = mpDataLib.getInstance().m_stageDic[newRecord.m_id];
                                foreach (uint stageId in curStage.m_unlockStage)
                                {
                                    if (mpDataLib.getInstance().m_stageDic.ContainsKey(stageId))
                                        mpDataLib.getInstance().m_recordDic[stageId].m_locked = false;
                                }
                            }
                        }
                        // Records are saved once after the loop, even when no entry changed.
                        mpDataLib.getInstance().saveRecord();
                    }
                    break;
                case CL_GS_Opcodes.SMSG_PUSHMAP_MISSION_FRIEND_RANK:
                    {
                        uint mapId = 0;
                        ushort rankCount = 0;
                        msg.getUInt32(ref mapId);
                        msg.getUInt16(ref rankCount);
                        List<mpDataLib.FriendRank> _rankList = new List<mpDataLib.FriendRank>();
                        for (int i = 0; i < rankCount; ++i)
                        {
                            // Per friend the reads are guid, nickname, gender, high score and
                            // portrait id, in this order.
                            mpDataLib.FriendRank _friendRank = new mpDataLib.FriendRank();
                            msg.getUInt32(ref _friendRank.m_charguid);
                            msg.getString(ref _friendRank.m_nickname);
                            msg.getInt8(ref _friendRank.m_gender);
                            msg.getUInt32(ref _friendRank.m_hiScore);
                            msg.getUInt32(ref _friendRank.m_portraitId);

                            _rankList.Add(_friendRank);
                        }
                        // A map's rank list is replaced as a whole, never merged, so a count of 0
                        // leaves that map with an empty list.
                        if (mpDataLib.getInstance().m_friendRankDic.ContainsKey(mapId))
                        {
                            mpDataLib.getInstance().m_friendRankDic[mapId] = _rankList;
                        }
                        else
                        {
                            mpDataLib.getInstance().m_friendRankDic.Add(mapId, _rankList);
                        }
                        mpDataLib.getInstance().saveFriendRank();
                    }
                    break;
                case CL_GS_Opcodes.SMSG_TASK_LIST:
                    {
                        // needUpdate turns true once any known task record is touched, and the
                        // task file is saved only then.
                        bool needUpdate = false;
                        ushort count = 0;
                        msg.getUInt16(ref count);
                        for (int i = 0; i < count; ++i)
                        {
                            uint taskId = 0;
                            byte taskType = 0;
                            byte isLocked = 0;
                            int rewardDate = 0;
                            int target1Value = 0;
                            int target2Value = 0;
                            byte target1Done = 0;
                            byte target2Done = 0;
                            int stamp = 0;
                            msg.getUInt32(ref taskId);
                            msg.getInt8(ref taskType);
                            msg.getInt8(ref isLocked);
                            msg.getInt32(ref rewardDate);
                            msg.getInt32(ref target1Value);
                            msg.getInt32(ref target2Value);
                            msg.getInt8(ref target1Done);
                            msg.getInt8(ref target2Done);
                            msg.getInt32(ref stamp);
                            //it's a old task
                            if (taskType == (int)tDataLib.TaskType.kDaily 
                                    && stamp != uUtils.getTodayStamp())
                                    continue;
                                
                            // Daily tasks whose stamp is not today's were skipped just above. Of
                            // the rest, task ids missing from the local record table are ignored.
                            if (tDataLib.getInstance().m_taskRecordDic.ContainsKey((int)taskId))
                            {
                                needUpdate = true;
                                tDataLib.TaskRecord record = tDataLib.getInstance().m_taskRecordDic[(int)taskId];
                                record.m_taskType = (tDataLib.TaskType)taskType;
                                record.m_isLocked = isLocked == 1 ? true : false;
                                //更改Task的isRewar的逻辑，之前是如果领取过这个任务的奖励则**所有**日常任务都是已经领取；
                                //现在看了下日常任务和成长任务的逻辑不同，所以在一个地方处理；
                                if (record.m_taskType == tDataLib.TaskType.kDaily)
                                {
                                    // For daily tasks a claim counts only if it was made today:
                                    // rewardDate is converted and its date compared with today's
                                    // UTC date. A claim from the day before, or a rewardDate of 0
                                    // or less, leaves m_isReward false.
                                    if (rewardDate > 0)
                                    {
                                        DateTime dt = uUtils.TickerToDate((uint)rewardDate);
                                        //判断当前是否是今天领取(value从1970-01-01 00:00:00开始的秒数)
                                        if (DateTime.UtcNow.Date.CompareTo(dt.Date) == 0)
                                        {
                                            record.m_isReward = true;
                                        }
                                        else
                                        {
                                            record.m_isReward = false;
                                        }
                                    }
                                    else
                                    {
                                        record.m_isReward = false;
                                    }
                                }
                                else
                                {
                                    // Non-daily tasks count as rewarded for any positive
                                    // rewardDate, whatever day it falls on.
                                    record.m_isReward = rewardDate > 0 ? true : false;
                                }
                                // Target values are copied as sent; each done flag is true only
                                // for a byte of 1.
                                record.m_target1Value = target1Value;
                                record.m_target2Value = target2Value;
                                record.m_target1Done = target1Done == 1 ? true : false;  
                                record.m_target2Done = target2Done == 1 ? true : false;
                            }
                        }
                        if(needUpdate)
                        {
                            tDataLib.getInstance().saveRecord();
                        }
                    }
                    break;
                case CL_GS_Opcodes.SMSG_TASK_REWARD:
                    {
                        uint taskId = 0;
                        byte state = 0;
                        msg.getUInt32(ref taskId);
                        msg.getInt8(ref state);
                        // State 0 grants the reward locally and shows the result if the task
                        // screen exists. States 1 and 2 show different failure tips, and any other
                        // state is ignored.
                        if (state == 0)
                        {
                            tDataLib.getInstance().getReward((int)taskId);
                            if (null != tMainController.sInstance)
                            {
                                tMainController.sInstance.showRewardResult();
                            }
                        }
                        else if (state == 1)
                        {
                            PanelManager.instance.ShowBottomTips(
                                LanguageUtil.getText(new string[] { "task_notice_repeat" }));
                        }
                        else if (state == 2)
                        {
                            PanelManager.instance.ShowBottomTips(
                                LanguageUtil.getText(new string[] { "task_reward_fail" }));
                        }
                    }
                    break;
                case CL_GS_Opcodes.SMSG_SINGLE_PLAY_REWARD:
                    {
                        uint allPoint = 0;
                        byte errorCode = 0;
                        msg.getUInt32(ref allPoint);
                        msg.getInt8(ref errorCode);
                        Debug.Log("Money:" + allPoint + ", Error:" + errorCode);
                        // Error 0 credits allPoint through getSinglePlayReward. Errors 1, 2 and 3
                        // each clear the single-play music record and show their own tip. Other
                        // values do nothing beyond the log.
                        if (errorCode == 0)
                        {
                            tDataLib.getInstance().getSinglePlayReward((int)allPoint);
                            if (null != tMainController.sInstance)
                            {
                                tMainController.sInstance.showRewardResult();
                            }
                        }
                        else if (errorCode == 1)
                        {
                            tDataLib.getInstance().m_singlePlayRecord.clearMusicRecord();
                            PanelManager.instance.ShowBottomTips(
                                LanguageUtil.getText(new string[] { "notice_receive_outnumber" }));
                        }
                        else if (errorCode == 2)
                        {
                            tDataLib.getInstance().m_singlePlayRecord.clearMusicRecord();
                            PanelManager.instance.ShowBottomTips(
                                LanguageUtil.getText(new string[] { "notice_information_error" }));
                        }
                        else if (errorCode == 3)
                        {
                            tDataLib.getInstance().m_singlePlayRecord.clearMusicRecord();
                            PanelManager.instance.ShowBottomTips(
                                LanguageUtil.getText(new string[] { "notice_information_error_data" }));
                        }
                    }
                    break;
                case CL_GS_Opcodes.SMSG_PHYSICAL_POWER_PURCHASE:
                    {
                        // The initial 100 matches no case, so it would reach the silent default
                        // branch. Result 0 refills power through BuyFull, and 1 to 3 each show a
                        // different failure tip.
                        byte result = 100;
                        msg.getInt8(ref result);
                        switch (result)
                        {
                            case 0:
                                //购买 能量值 成功；刷新UI；
                                PhysicalPowerController.BuyFull();
                                PanelManager.instance.ShowBottomTips(
                                    LanguageUtil.getText(new string[] { "notice_power_full" }));
                                break;
                            case 1:
                                PanelManager.instance.ShowBottomTips(
                                    LanguageUtil.getText(new string[] { "notice_power_out_number" }));
                                break;
                            case 2:
                                PanelManager.instance.ShowBottomTips(
                                    LanguageUtil.getText(new string[] { "notice_power_buy_fail1" }));
                                break;
                            case 3:
                                PanelManager.instance.ShowBottomTips(
                                    LanguageUtil.getText(new string[] { "notice_power_buy_fail2" }));
                                break;
                            default:
                                break;
                        }
                    }
                    break;
                case CL_GS_Opcodes.SMSG_UNIT_CREATE:
                    {
                        // Builds a Role for any unit, the local player included, whose is_owner is
                        // then 1. The read order is fixed by the wire format: badge_id sits
                        // between the wing and mask ids, and suit_item_id comes last.
                        Role otherRole = new Role();
                        msg.getInt8(ref otherRole.is_ready);
                        msg.getInt8(ref otherRole.is_owner);
                        msg.getInt16(ref otherRole.pos_x);
                        msg.getInt16(ref otherRole.pos_y);
                        msg.getInt16(ref otherRole.pos_z);
                        msg.getInt8(ref otherRole.dir);
                        msg.getUInt32(ref otherRole.last_offline_time);
                        msg.getString(ref otherRole.char_name);
                        msg.getString(ref otherRole.tips);
                        msg.getUInt32(ref otherRole.char_guid);
                        msg.getInt8(ref otherRole.level);
                        msg.getInt64(ref otherRole.exp);
                        msg.getInt8(ref otherRole.sex);
                        msg.getUInt32(ref otherRole.portrait);
                        uint itemId = 0;
                        msg.getUInt32(ref itemId);
                        // An item id of 0 is replaced by SuitConfig's default part for the role's
                        // sex. For example, hair 0 on a sex 1 role becomes the default hair for
                        // sex 1. The single itemId variable is reused for every slot.
                        otherRole.hair_item_id = itemId == 0 ? 
                            SuitConfig.GetDefaultSuitPartID(InventoryClothesType.Hair, otherRole.sex) : itemId;
                        msg.getUInt32(ref itemId);
                        otherRole.face_item_id = itemId == 0 ?
                            SuitConfig.GetDefaultSuitPartID(InventoryClothesType.Face, otherRole.sex) : itemId;
                        msg.getUInt32(ref itemId);
                        otherRole.cloth_item_id = itemId == 0 ?
                            SuitConfig.GetDefaultSuitPartID(InventoryClothesType.Clothes, otherRole.sex) : itemId;
                        msg.getUInt32(ref itemId);
                        otherRole.trouses_item_id = itemId == 0 ?
                            SuitConfig.GetDefaultSuitPartID(InventoryClothesType.Trousers, otherRole.sex) : itemId;
                        msg.getUInt32(ref itemId);
                        otherRole.shoes_item_id = itemId == 0 ?
                            SuitConfig.GetDefaultSuitPartID(InventoryClothesType.Shose, otherRole.sex) : itemId;
                        msg.getUInt32(ref itemId);
                        otherRole.leftstaff_item_id = itemId == 0 ?
                            SuitConfig.GetDefaultSuitPartID(InventoryClothesType.LeftInHand, otherRole.sex) : itemId;
                        msg.getUInt32(ref itemId);
                        otherRole.wing_item_id = itemId == 0 ?
                            SuitConfig.GetDefaultSuitPartID(InventoryClothesType.Wing, otherRole.sex) : itemId;
                        msg.getUInt32(ref otherRole.badge_id);
                        msg.getUInt32(ref itemId);
                        otherRole.mask_item_id = itemId == 0 ?
                            SuitConfig.GetDefaultSuitPartID(InventoryClothesType.Mask, otherRole.sex) : itemId;
                        msg.getUInt32(ref itemId);
                        otherRole.bodyEffect_item_id = itemId == 0 ?
                            SuitConfig.GetDefaultSuitPartID(InventoryClothesType.BodyEffect, otherRole.sex) : itemId;
                        msg.getUInt32(ref itemId);
                        otherRole.wristEffect_item_id = itemId == 0 ?
                            SuitConfig.GetDefaultSuitPartID(InventoryClothesType.WristEffect, otherRole.sex) : itemId;
                        msg.getUInt32(ref itemId);
                        otherRole.footEffect_item_id = itemId == 0 ?
                            SuitConfig.GetDefaultSuitPartID(InventoryClothesType.FootEffect, otherRole.sex) : itemId;
                        msg.getUInt32(ref itemId);
                        otherRole.stockings_item_id = itemId == 0 ?
                            SuitConfig.GetDefaultSuitPartID(InventoryClothesType.Stockings, otherRole.sex) : itemId;
                        // Stockings are forced to 0 for sex 0 after the default substitution, so
                        // such a role keeps no stockings id, whether sent or defaulted.
                        if (otherRole.sex == 0)
                        {
                            otherRole.stockings_item_id = 0;
                        }
                        msg.getUInt32(ref itemId);
                        otherRole.uphead_item_id = itemId == 0 ?
                            SuitConfig.GetDefaultSuitPartID(InventoryClothesType.UpHead, otherRole.sex) : itemId;
                        msg.getUInt32(ref itemId);
                        otherRole.shoulder_item_id = itemId == 0 ?
                            SuitConfig.GetDefaultSuitPartID(InventoryClothesType.Shoulder, otherRole.sex) : itemId;
                        msg.getUInt32(ref itemId);
                        otherRole.hand_item_id = itemId == 0 ?
                            SuitConfig.GetDefaultSuitPartID(InventoryClothesType.Hand, otherRole.sex) : itemId;
                        msg.getUInt32(ref itemId);
                        otherRole.rightstaff_item_id = itemId == 0 ?
                            SuitConfig.GetDefaultSuitPartID(InventoryClothesType.RightInHand, otherRole.sex) : itemId;

                        // suit_item_id and badge_id are kept exactly as sent, with no default
                        // substitution.
                        msg.getUInt32(ref otherRole.suit_item_id);

                        // SuitConfig.UpdateRole sees the role only after every default has been
                        // applied.
                        SuitConfig.UpdateRole(otherRole);

                        List<uint> _oldSuitList = new List<uint>();
						// isSexUpdate stays true for other players, which sends them to
						// AddNewCharacter below. For the owner it turns false when the saved
						// gender already matches.
						bool isSexUpdate = true;

                        //首次收到自己的创建角色信息的时候
                        if (otherRole.is_owner == 1)
                        {
                            // In the owner branch the saved default account is brought in line
                            // with the server's role and saved before any UI work.
                            dLocalAccountList.AccountInfo _tempAccInfo = dLocalAccountList.getInstance().getDefaultAccount();
                            //重新进行设置更新本地角色登陆信息
                            _tempAccInfo.m_guid = otherRole.char_guid;
                            _tempAccInfo.m_nickName = otherRole.char_name;
                            _tempAccInfo.m_level = otherRole.level;
							//是否有性别更新
							if (_tempAccInfo.m_gender == otherRole.sex)
							{
								isSexUpdate = false;
							}
                            _tempAccInfo.m_gender = otherRole.sex;
                            // _oldSuitList collects the incoming item ids of slots whose id
                            // differs from the saved account. These comparisons must run before
                            // the assignments below overwrite the saved ids. The suit id is
                            // assigned but not compared.
                            if (_tempAccInfo.m_hairID != otherRole.hair_item_id)
                            {
                                _oldSuitList.Add(otherRole.hair_item_id);
                            }
                            if (_tempAccInfo.m_faceID != otherRole.face_item_id)
                            {
                                _oldSuitList.Add(otherRole.face_item_id);
                            }
                            if (_tempAccInfo.m_clothID != otherRole.cloth_item_id)
                            {
                                _oldSuitList.Add(otherRole.cloth_item_id);
                            }
                            if (_tempAccInfo.m_trousesID != otherRole.trouses_item_id)
                            {
                                _oldSuitList.Add(otherRole.trouses_item_id);
                            }
                            if (_tempAccInfo.m_shoesID != otherRole.shoes_item_id)
                            {
                                _oldSuitList.Add(otherRole.shoes_item_id);
                            }
                            if (_tempAccInfo.m_leftstaffID != otherRole.leftstaff_item_id)
                            {
                                _oldSuitList.Add(otherRole.leftstaff_item_id);
                            }
                            if (_tempAccInfo.m_wingID != otherRole.wing_item_id)
                            {
                                _oldSuitList.Add(otherRole.wing_item_id);
                            }
                            if (_tempAccInfo.m_maskID != otherRole.mask_item_id)
                            {
                                _oldSuitList.Add(otherRole.mask_item_id);
                            }
                            if (_tempAccInfo.m_stockingsID != otherRole.stockings_item_id)
                            {
                                _oldSuitList.Add(otherRole.stockings_item_id);
                            }
                            if (_tempAccInfo.m_bodyEffectID != otherRole.bodyEffect_item_id)
                            {
                                _oldSuitList.Add(otherRole.bodyEffect_item_id);
                            }
                            if (_tempAccInfo.m_footEffectID != otherRole.footEffect_item_id)
                            {
                                _oldSuitList.Add(otherRole.footEffect_item_id);
                            }
                            if (_tempAccInfo.m_wristEffectID != otherRole.wristEffect_item_id)
                            {
                                _oldSuitList.Add(otherRole.wristEffect_item_id);
                            }
                            if (_tempAccInfo.m_rightstaffID != otherRole.rightstaff_item_id)
                            {
                                _oldSuitList.Add(otherRole.rightstaff_item_id);
                            }
                            if (_tempAccInfo.m_upheadID != otherRole.uphead_item_id)
                            {
                                _oldSuitList.Add(otherRole.uphead_item_id);
                            }
                            if (_tempAccInfo.m_shoulderID != otherRole.shoulder_item_id)
                            {
                                _oldSuitList.Add(otherRole.shoulder_item_id);
                            }
                            if (_tempAccInfo.m_handID != otherRole.hand_item_id)
                            {
                                _oldSuitList.Add(otherRole.hand_item_id);
                            }
                            _tempAccInfo.m_hairID = otherRole.hair_item_id;
                            _tempAccInfo.m_faceID = otherRole.face_item_id;
                            _tempAccInfo.m_clothID = otherRole.cloth_item_id;
                            _tempAccInfo.m_trousesID = otherRole.trouses_item_id;
                            _tempAccInfo.m_shoesID = otherRole.shoes_item_id;
                            _tempAccInfo.m_leftstaffID = otherRole.leftstaff_item_id;
                            _tempAccInfo.m_wingID = otherRole.wing_item_id;
                            _tempAccInfo.m_suitID = otherRole.suit_item_id;
                            _tempAccInfo.m_maskID = otherRole.mask_item_id;
                            _tempAccInfo.m_stockingsID = otherRole.stockings_item_id;
                            _tempAccInfo.m_bodyEffectID = otherRole.bodyEffect_item_id;
                            _tempAccInfo.m_footEffectID = otherRole.footEffect_item_id;
                            _tempAccInfo.m_wristEffectID = otherRole.wristEffect_item_id;
                            _tempAccInfo.m_rightstaffID = otherRole.rightstaff_item_id;
                            _tempAccInfo.m_upheadID = otherRole.uphead_item_id;
                            _tempAccInfo.m_shoulderID = otherRole.shoulder_item_id;
                            _tempAccInfo.m_handID = otherRole.hand_item_id;

                            // One save covers the identity, level, gender and every slot updated
                            // above.
                            dLocalAccountList.getInstance().save();

                            // Clearing sIsLoginChecking here means a later failed SMSG_PREAUTH no
                            // longer takes its login-check branch. The role is handed to goToLobby
                            // when the login controller exists.
                            if (GameMain.sIsLoginChecking)
                            {
                                GameMain.sIsLoginChecking = false;
                                if (null != aLoginController.sInstance)
                                {
                                    aLoginController.sInstance.goToLobby(otherRole);
                                }
                            }

                            // This guid is what SMSG_ROOM_KICK and SMSG_PURCHASED_MUSICLIST
                            // compare against to recognise the local player.
                            GameMain.instance.m_localCharGUID = otherRole.char_guid;
                            if (GameMain.instance.m_localCharGameObject != null)
                            {
                                GameMain.instance.m_localCharGameObject.GetComponent<CharacterData>().RoleData.char_guid = otherRole.char_guid;
                            }

                            // The label shows name and level; for example, level 12 gives the name
                            // followed by " - lv12". Without a local object there is no label to
                            // update.
                            UILabel _localRoleNameLabel = GameMain.instance.m_localCharGameObject != null ? GameMain.instance.m_localCharGameObject.GetComponentInChildren<UILabel>() : null;
                            if (null != _localRoleNameLabel)
                            {
                                _localRoleNameLabel.text = otherRole.char_name + " - lv" + otherRole.level;
                            }
                        }
						//创建自己 && 没换性别->换装备
                        if (otherRole.is_owner == 1 && GameMain.instance.m_localCharGameObject != null && !isSexUpdate)
                        {
                            GameMain.instance.UpdateLocalCharacter(otherRole, _oldSuitList); 
                            GameMain.instance.m_localGameData.FillMallInfo();
                        }
                        else //创建自己 && 换性别->创建角色 ；创建他人
                        {
                            // This branch also takes the owner when m_localCharGameObject is null,
                            // creating the character with the owner flag set.
                            GameMain.instance.AddNewCharacter(otherRole, otherRole.is_owner == 1);
                        }
                        //更新玩家头像信息以及用于麦序查询的玩家装扮更新
                        gStaticFun.addNewPlayer(otherRole.char_guid, otherRole.char_name, 0, (int)otherRole.level, (int)otherRole.portrait, (int)otherRole.sex);
                        // Every created unit is also registered with gStaticFun and marked online.
                        // The waiting room member list is refreshed only when that scene is
                        // active.
                        gStaticFun.SetPlayerOnlineState(true, otherRole.char_guid);
                        if (SceManager.sInstance.curScene == _enScene.WaitingRoom)
                        {
                            NewWaitroom.sInstance.UpdateMemberList();
                        }
                    }
                    break;
                case CL_GS_Opcodes.SMSG_UNIT_DESTROY:
                    {
                        uint playerId = 0;
                        msg.getUInt32(ref playerId);
                        //如果是在房间里，那就删除相应的人物，并且更新房间的人数
                        if (SceManager.sInstance.curScene == _enScene.WaitingRoom)
                        {
                            // In the waiting room the character, its player entry and the member
                            // list are all updated. In the dance game the player is only marked
                            // offline and its data cleared. Any other scene ignores the message.
                            GameMain.instance.DeleteInterCharacter(playerId);
                            gStaticFun.deletePlayer(playerId);
                            NewWaitroom.sInstance.UpdateMemberList();
                        }
                        else if (SceManager.sInstance.curScene == _enScene.DanceGame)
                        {
                            /*不能执行上面删除其它角色的方法，否则下次重连的时候找不到对应的中间角色,如果要处理，那么将
                             每个场景的中间角色作为参数传参数*/
                            gStaticFun.SetPlayerOnlineState(false, playerId);
                            gStaticFun.ClearOutlinePlayerData(playerId);
                            GameMain.instance.SetInterCharacterOnlineState(playerId, false);
                        }
                    }
                    break;
                case CL_GS_Opcodes.SMSG_MOVE:
                    {
                        uint playerId = 0;
                        short loc_x = 0;
                        short loc_y = 0;
                        short loc_z = 0;
                        byte dir = 0;

                        msg.getUInt32(ref playerId);
                        // Positions travel as 16-bit integers and are passed on as read, together
                        // with the player id.
                        msg.getInt16(ref loc_x);
                        msg.getInt16(ref loc_y);
                        msg.getInt16(ref loc_z);
                        msg.getInt8(ref dir);
                        GameMain.instance.UpdateInterCharTransform(loc_x, loc_y, loc_z, playerId);
                    }
                    break;
                case CL_GS_Opcodes.SMSG_SYNC_POS_MYSELF:
                    {
                        short loc_x = 0;
                        short loc_y = 0;
                        short loc_z = 0;
                        byte dir = 0;

                        // The own position carries no player id, and unlike SMSG_MOVE its
                        // direction byte is passed on as well.
                        msg.getInt16(ref loc_x);
                        msg.getInt16(ref loc_y);
                        msg.getInt16(ref loc_z);
                        msg.getInt8(ref dir);
                        //更新自己的位置信息
                        GameMain.instance.UpdatePlayerPos(loc_x, loc_y, loc_z, dir);
                    }
                    break;
                case CL_GS_Opcodes.SMSG_CHAT:
                    {
                        byte type = 0;
                        uint senderID = 0;
                        string senderName = string.Empty;
                        string content = string.Empty;
                        msg.getInt8(ref type);
                        msg.getUInt32(ref senderID);
                        msg.getString(ref senderName);
                        msg.getString(ref content);

                        // The type byte is cast straight to csLobbyLib.Type. The whole message is
                        // read even when no chat controller exists to receive it.
                        if (null != csMainController.sInstance)
                        {
                            csMainController.sInstance.receiveChatMessage((csLobbyLib.Type)type, senderID, senderName, content);
                        }
                    }
                    break;
                case CL_GS_Opcodes.SMSG_SELECT_SONG:
                    {
                        int musicId = 0;
                        msg.getInt32(ref musicId);
                        // The music id always reaches gStaticFun. In the waiting room it is also
                        // stored and shown, and a song not yet purchased opens the buy panel at
                        // once.
                        gStaticFun.receiveMusicId(musicId);

                        if (SceManager.sInstance.curScene == _enScene.WaitingRoom)
                        {
                            gStaticVarNew.instance.sMusicId = musicId;
                            NewWaitroom.sInstance.ProChangeSongMsg(musicId);
                            //假如房主的歌曲没有购买，那么点击歌曲后就立即弹出购买界面
                            if (!PurchaseMusicLib.getInstance.IsPurchasedMuisc((uint)musicId))
                                GameMain.instance.ShowBuyMusicPanel((uint)gStaticVarNew.instance.sMusicId, BuyMusicCallBack.WaittingroomPanel);

                        }
                    }
                    break;
                case CL_GS_Opcodes.SMSG_ITEM_LIST:
                    {
                        //背包的情况下：
                        //增加increased item、increased remodeling、increased beads
                        GameMain.instance.GetItemManage().ClearData();
                        // The bag is rebuilt from scratch: the item manager was just cleared, and
                        // the count is a single byte, so one message carries at most 255 items.
                        byte itemCount = 0;
                        msg.getInt8(ref itemCount);
                        for (int ii = 0; ii < itemCount; ++ii)
                        {
                            AssetData assetInfo = new AssetData();
                            uint itemTime = 0;
                            msg.getUInt16(ref assetInfo.slot_id);
                            msg.getUInt32(ref assetInfo.item_id);
                            msg.getUInt16(ref assetInfo.number);
                            //这样做是为了解决 当获取默认形象 isEquip 依然还等于0的问题；
                            if (GameMain.instance.GetItemManage().IsDefaultAvatar(assetInfo.item_id))
                            {
                                // The equipped byte is still read for default avatar items to keep
                                // the buffer aligned, then overridden with 1, so default parts
                                // count as equipped whatever the server sent.
                                msg.getInt8(ref assetInfo.isEquipped);
                                assetInfo.isEquipped = 1;
                            }
                            else
                            {
                                msg.getInt8(ref assetInfo.isEquipped);
                            }
                            // The remaining time goes through UpdateTime by reference, and the
                            // possibly adjusted value is what item_leave_time keeps.
                            msg.getUInt32(ref itemTime);
                            assetInfo.UpdateTime(ref itemTime);
                            assetInfo.item_leave_time = itemTime;
                            GameMain.instance.GetItemManage().AddItemInformation(assetInfo.slot_id, assetInfo);
                        }
                        dLocalAccountList.getInstance().UpdateBag();
                    }
                    break;
                case CL_GS_Opcodes.SMSG_SELF_INFO:
                    {
                        // Fills the local Role in place. The physical power value and its two tick
                        // times follow directly after the two currencies on the wire.
                        Role localRole = GameMain.instance.GetLocalRoleData();
                        msg.getInt8(ref localRole.pack_ext_num);
                        msg.getInt8(ref localRole.wish_list_max_size);
                        msg.getInt8(ref localRole.level);
                        msg.getInt64(ref localRole.exp);
                        msg.getInt8(ref localRole.sex);
                        msg.getUInt32(ref localRole.portrait);
                        msg.getUInt32(ref localRole.glamour);
                        msg.getUInt32(ref localRole.liveness);
                        msg.getInt64(ref localRole.Gold);
                        msg.getInt64(ref localRole.BGold);
                        msg.getUInt16(ref localRole.m_physicalPower);
                        msg.getInt32(ref localRole.m_physicalPowerSaveTickTime);
                        msg.getInt32(ref localRole.m_physicalPowerNowTickTime);

                        // The current tick from this message sets TimeUtil's server timestamp.
                        TimeUtil.SetServerTimeStamp((uint)localRole.m_physicalPowerNowTickTime);
                        //获取勋章ID个数ID
                        msg.getInt8(ref localRole.badge_num);
                        // One UInt32 per badge follows the badge count; the wish section below
                        // uses the same count-then-ids layout through AddPlayerWish.
                        for (int i = 0; i < localRole.badge_num; ++i)
                        {
                            uint _value = 0;
                            msg.getUInt32(ref _value);
                            localRole.badgeIDList.Add(_value);
                        }
                        //获取祝福语ID个数以及祝福语ID
                        msg.getInt8(ref localRole.wish_num);
                        for (int i = 0; i < localRole.wish_num; ++i)
                        {
                            uint _value = 0;
                            msg.getUInt32(ref _value);
                            localRole.AddPlayerWish(_value);
                        }
                        //保存GameMain用到的账号数据；
                        dLocalAccountList.AccountInfo _tempAccInfo = dLocalAccountList.getInstance().getDefaultAccount();
                        _tempAccInfo.m_level = localRole.level;
                        _tempAccInfo.m_exp = localRole.exp;
                        _tempAccInfo.m_portraitId = (int)localRole.portrait;
                        _tempAccInfo.m_Gold = localRole.Gold;
                        _tempAccInfo.m_BGold = localRole.BGold;
                        // m_isBelieveServer lets the server's power value and save time overwrite
                        // the local ones once; the flag is cleared straight away, so later
                        // SELF_INFO messages leave locally tracked power alone. The save tick is
                        // read as seconds after the 1970 UTC epoch, converted to local time and
                        // stored as a string.
                        if (_tempAccInfo.m_isBelieveServer)
                        {
                            _tempAccInfo.m_isBelieveServer = false;
                            _tempAccInfo.m_physicalPower = localRole.m_physicalPower;
                            //将文件保存本地的时间设置到参数中去,UTC标准时间
                            _tempAccInfo.m_sinceDateTime = new System.DateTime(1970, 1, 1, 0, 0, 0).AddSeconds(
                                localRole.m_physicalPowerSaveTickTime).ToLocalTime().ToString();
                            //立马更新游戏中体力值和时间信息
                            PhysicalPowerController.updateDateTime();
                        }
                        dLocalAccountList.getInstance().save();
                        //在这里初始化EXP表
                        ExpConfig.UpdatePlayerInfo();
                        //更新GD,BGD
                        ExpConfig.UpdateAllMoney();

                        // The role is written back and the user info refreshed before the login
                        // flags below are set.
                        GameMain.instance.SetLocalRoleData(localRole);
                        //and update u ui
                        GameMain.instance.UpdateUserInfo();
                        // Login is complete here: sIsLogin is set and the drop flag from
                        // SMSG_DROP_CLIENT is cleared. iDiamondTime rises, so a later
                        // SMSG_GET_DIAMONDS_PLS records the real level.
                        GameMain.sIsLogin = true;
                        GameMain.sIsServerActiveLogout = false;
                        //记录该账号登陆时，钻石界面的状态
                        LevelUpManage.iDiamondTime++;
                    }
                    break;
                case CL_GS_Opcodes.SMSG_UPDATE_ONE_SHOW:
                    {
                        uint _char_guid = 0;
                        byte _show_type = 0;
                        uint _item_id = 0;
                        msg.getUInt32(ref _char_guid);
                        msg.getInt8(ref _show_type);
                        msg.getUInt32(ref _item_id);
                        //还未开始实施
                    }
                    break;
                case CL_GS_Opcodes.SMSG_ITEM_UPDATE:
                    {
                        // The same five fields as a bag list entry, but the equipped byte is taken
                        // as sent, with no default avatar override.
                        AssetData itemNew = new AssetData();
                        uint itemTime = 0;
                        msg.getUInt16(ref itemNew.slot_id);
                        msg.getUInt32(ref itemNew.item_id);
                        msg.getUInt16(ref itemNew.number);
                        msg.getInt8(ref itemNew.isEquipped);
                        msg.getUInt32(ref itemTime);
                        itemNew.UpdateTime(ref itemTime);
                        itemNew.item_leave_time = itemTime;
                        //用于更新背包界面，提示用户使用道具
                        GameMain.instance.GetItemManage().UpdateItemInformation(itemNew.slot_id, itemNew);
                        //保存背包信息；
                        GameMain.instance.m_localGameData.UpdatePlayerBag(itemNew);
                    }
                    break;
                case CL_GS_Opcodes.SMSG_ITEM_MALL_LIST:
                    {
                        ushort itemAccount = 0;
                        msg.getUInt16(ref itemAccount);
                        // Both shop collections are cleared first. Each entry then gets its icon
                        // and name from ItemDataConfig and is stored in allShopItemList under its
                        // item id.
                        GameMain.instance.m_localGameData.shopItemTable.Clear();
                        GameMain.instance.m_localGameData.allShopItemList.Clear();
                        for (int ii = 0; ii < itemAccount; ++ii)
                        {
                            AssetData assetInfo = new AssetData();
                            uint itemTime = 0;
                            msg.getUInt16(ref assetInfo.mall_item_idx);
                            msg.getUInt32(ref assetInfo.item_id);
                            msg.getUInt32(ref assetInfo.itemPrice);
                            msg.getInt8(ref assetInfo.iNewGoods);
                            msg.getInt8(ref assetInfo.iSellWell);
                            assetInfo.assetIcon = ItemDataConfig.GetItemIconName(assetInfo.item_id);
                            assetInfo.assetName = ItemDataConfig.GetItemName(assetInfo.item_id);
                            GameMain.instance.m_localGameData.allShopItemList.Add(assetInfo.item_id, assetInfo);
                        }
                    }
                    break;
                case CL_GS_Opcodes.SMSG_BUY_MALL_ITEM:
                    {
                    }
                    break;
                case CL_GS_Opcodes.SMSG_ITEM_GAIN:
                    {
                        // A gained item goes into its slot, with item_leave_time adjusted in place
                        // by UpdateTime, and is then recorded through UpdateItemPay.
                        AssetData assetNewItem = new AssetData();
                        msg.getUInt16(ref assetNewItem.slot_id);
                        msg.getUInt32(ref assetNewItem.item_id);
                        msg.getUInt16(ref assetNewItem.number);
                        msg.getInt8(ref assetNewItem.isEquipped);
                        msg.getUInt32(ref assetNewItem.item_leave_time);
                        assetNewItem.UpdateTime(ref assetNewItem.item_leave_time);
                        GameMain.instance.GetItemManage().AddItemInformation(assetNewItem.slot_id, assetNewItem);
                        
                        //保存背包信息；
                        GameMain.instance.m_localGameData.UpdateItemPay(assetNewItem);
                    }
                    break;
                case CL_GS_Opcodes.SMSG_WISH_LIST:
                    {
                        //获取所有祝福信息；
                        byte _wish_num = 0;
                        // The wish list is cleared and refilled from the message. The mall panel,
                        // found by a name from the language table, refreshes its wish nodes only
                        // if it is currently in the scene.
                        msg.getInt8(ref _wish_num);
                        GameMain.instance.GetLocalRoleData().GetAllWishInfo().Clear();
                        for (int ii = 0; ii < _wish_num; ++ii)
                        {
                            uint _wish_id = 0;
                            msg.getUInt32(ref _wish_id);
                            GameMain.instance.GetLocalRoleData().AddPlayerWish(_wish_id);
                        }
                        //刷新祝福语节点信息；
                        GameObject _mallPanel = GameObject.Find(LanguageUtil.getText(new string[] { "mall_NewPanel" }));
                        if (_mallPanel)
                        {
                            MallManage _mallManage = _mallPanel.GetComponent<MallManage>();
                            _mallManage.UpdateWish();
                        }
                    }
                    break;
                case CL_GS_Opcodes.SMSG_CHANNEL_LIST:
                    {
                        ushort channelCount = 0;
                        msg.getUInt16(ref channelCount);
                        for (int i = 0; i < channelCount; ++i)
                        {
                            uint channelID = 0;
                            ushort playercount = 0;
                            ushort playerMax = 0;
                            msg.getUInt32(ref channelID);
                            msg.getUInt16(ref playercount);
                            msg.getUInt16(ref playerMax);
                            // All three fields are read before the lookup, so an unknown channel
                            // id is only logged and the entries after it still line up.
                            chnChannel.Channel channel = chnChannel.instance.channelById((int)channelID);
                            if (channel != null)
                            {
                                channel.m_playerCount = playercount;
                                channel.m_playerMax = playerMax;
                            }
							else
							{
								Debug.LogError("Can't find the channel witch id = " + channelID);
							}
                        }
                    }
                    break;
                case CL_GS_Opcodes.SMSG_CHANNEL_CROWD:
                    {
                        uint groupId = 0;
                        byte length = 0;
						msg.getUInt32(ref groupId);
                        msg.getInt8(ref length);
						chnChannel.ChannelGroup group = chnChannel.instance.groupById((int)groupId);
						int i = 0;
						// Counts are applied to the group's channels in the dictionary's
						// enumeration order, and the loop stops once length values have been
						// assigned. The group lookup must succeed, since group is used without a
						// check.
						foreach (chnChannel.Channel channel in group.m_channelDic.Values)
						{
							ushort crowded = 0;
							msg.getUInt16(ref crowded);
							channel.m_playerCount = crowded;
							++i;
							if (i >= length) break;
						}
                        // The group's channel list is reloaded afterwards whenever the channel
                        // screen exists.
                        if (null != chnMainController.sInstance)
                        {
                            chnMainController.sInstance.loadChannelList((int)groupId, false);
                        }
                    }
                    break;
                case CL_GS_Opcodes.SMSG_REDIRECT_SERVER:
                    {
                        int channelId = 0;
                        msg.getInt32(ref channelId);

                        // GameMain.ChannelId is updated in every case. The switch and the
                        // reconnect request for the new channel happen only while the channel
                        // controller exists.
                        GameMain.ChannelId = channelId;

                        if (null != chnMainController.sInstance)
                        {
                            chnMainController.sInstance.switchChannelSuccess();
                            ProNetWorkMsg.ReqReconnectChannel();
                        }
                    }
                    break;
                case CL_GS_Opcodes.SMSG_ROOM_INVITE_LIST:
                    {
                        // The header's older invitation list reads the same reply while it is shown.
                        if (null != wrWaitingRoom.sInstance && !wrWaitingRoom.sInstance.m_invitation.m_isHiden)
                        {
                            wrWaitingRoom.sInstance.m_invitation.receivedInvitation(msg);
                        }
                        else if (null != NewWaitroom.sInstance)
                        {
                            NewWaitroom.sInstance.m_invitation.receivedInvitation(msg);
                        }
                    }
                    break;
                case CL_GS_Opcodes.SMSG_ROOM_INVITE:
                    {
                        // Invitations are shown only in the lobby; in any other scene the message
                        // is dropped without reading its payload.
                        if (SceManager.sInstance.curScene == _enScene.GameLabby)
                        {
                            PanelManager.instance.ShowInvitePanel(msg);
                        }
                    }
                    break;

                #region SOCIALITY
                
                case CL_GS_Opcodes.SMSG_SYSTEM_MAIL:
                    {
                        uint playerId = 0;
                        byte type = 0;
                        string partnerName = string.Empty;
                        string subject = string.Empty;
                        uint time = 0;
                        int argument = 0;

                        msg.getUInt32(ref playerId);  
                        msg.getInt8(ref type);
                        msg.getString(ref partnerName);
                        msg.getString(ref subject);
                        msg.getUInt32(ref time);
                        msg.getInt32(ref argument);

                        // Every mail field is read, but only friend requests are passed on; other
                        // mail types go no further.
                        if (type == (int)TQ_mail_type.FRIEND_REQUEST)
                        {
                            csMainController.receiveFriendMail(playerId, partnerName, subject, time);
                        }
                    }
                    break;

                case CL_GS_Opcodes.SMSG_SELF_ABSTRACT_INFO:
                    {
                        // Has the same leading fields as SMSG_SELF_INFO but no power, badge or
                        // wish sections. It does not call SetLocalRoleData or change the login
                        // flags; it only refreshes the saved account and the money display.
                        Role localRole = GameMain.instance.GetLocalRoleData();
                        msg.getInt8(ref localRole.pack_ext_num);
                        msg.getInt8(ref localRole.wish_list_max_size);
                        msg.getInt8(ref localRole.level);
                        msg.getInt64(ref localRole.exp);
                        msg.getInt8(ref localRole.sex);
                        msg.getUInt32(ref localRole.portrait);
                        msg.getUInt32(ref localRole.glamour);
                        msg.getUInt32(ref localRole.liveness);
                        msg.getInt64(ref localRole.Gold);
                        msg.getInt64(ref localRole.BGold);

                        //保存GameMain用到的账号数据；
                        dLocalAccountList.AccountInfo _tempAccInfo = dLocalAccountList.getInstance().getDefaultAccount();
                        _tempAccInfo.m_level = localRole.level;
                        _tempAccInfo.m_exp = localRole.exp;
                        _tempAccInfo.m_Gold = localRole.Gold;
                        _tempAccInfo.m_BGold = localRole.BGold;
                        _tempAccInfo.m_portraitId = (int)localRole.portrait;
                        dLocalAccountList.getInstance().save();
                        //在这里初始化EXP表
                        ExpConfig.UpdatePlayerInfo();
                        //更新GD,BGD
                        ExpConfig.UpdateAllMoney();
                    }
                    break;
                case CL_GS_Opcodes.SMSG_SELF_CHANGE_FORTUNE:
                    {
                        Role localRole = GameMain.instance.GetLocalRoleData();
                        msg.getInt8(ref localRole.money_type);
                        dLocalAccountList.AccountInfo _tempAccInfo = dLocalAccountList.getInstance().getDefaultAccount();
                        long _tempGram = 0;
                        long _tempBGram = 0;
                        // Money type 1 sets Gold and 2 sets BGold, each in the role and the saved
                        // account at once. Any other type reads no amount, yet the account is
                        // still saved and the money display refreshed.
                        if (1 == localRole.money_type)
                        {
                            msg.getInt64(ref _tempGram);
                            localRole.Gold = _tempAccInfo.m_Gold = _tempGram;
                        }
                        else if (2 == localRole.money_type)
                        {
                            msg.getInt64(ref _tempBGram);
                            localRole.BGold = _tempAccInfo.m_BGold = _tempBGram;
                        }
                        dLocalAccountList.getInstance().save();
                        //更新GD,BGD
                        ExpConfig.UpdateAllMoney();
                    }
                    break;
                case CL_GS_Opcodes.SMSG_SOCIALITY_LIST:
                    {
                        Role localRole = GameMain.instance.GetLocalRoleData();
                        // The sociality cases hand the buffer and the local role to Sociality,
                        // which decodes each payload itself.
                        Sociality.Handle_Sociality_List(ref msg, ref localRole);
                    }
                    break;
                case CL_GS_Opcodes.SMSG_SOCIALITY_PLAYERLOGIN:
                    {
                        Role localRole = GameMain.instance.GetLocalRoleData();
                        Sociality.Handle_Sociality_PlayerLogin(ref msg, ref localRole);
                    }
                    break;
                case CL_GS_Opcodes.SMSG_SOCIALITY_PLAYERLOGOUT:
                    {
                        Role localRole = GameMain.instance.GetLocalRoleData();
                        Sociality.Handle_Sociality_PlayerLogout(ref msg, ref localRole);
                    }
                    break;
                case CL_GS_Opcodes.SMSG_NEARFRIEND_LIST:
                    {
                        Role localRole = GameMain.instance.GetLocalRoleData();
                        Sociality.Handle_Sociality_Near_List(ref msg, ref localRole);
                    }
                    break;
                case CL_GS_Opcodes.SMSG_BINDING_ACC:
                    {
                        byte errorCode = 0;
                        msg.getInt8(ref errorCode);
                        GameMain.instance.ShowBindingResult(errorCode);
                    }
                    break;
                //此消息是服务器收到关注消息更新返回的
                case CL_GS_Opcodes.SMSG_UPDATE_ATTENTION:
                    {
                        // Both attention updates dispatch the same UpdateAttention event after the
                        // role data has changed, so listeners refresh the same way for additions
                        // and removals.
                        Role localRole = GameMain.instance.GetLocalRoleData();
                        Sociality.Handle_Sociality_Attention_Update(ref msg, ref localRole);
						EventCenter.Instance.DispatchEvent("UpdateAttention", null, null);
                    }
                    break;
                    //此消息是服务器收到取消关注消息时，返回的更新数据
                case CL_GS_Opcodes.SMSG_DELETE_ATTENTION:
                    {
                        Role localRole = GameMain.instance.GetLocalRoleData();
                        Sociality.Handle_Sociality_Attention_Delete(ref msg, ref localRole);
 
						EventCenter.Instance.DispatchEvent("UpdateAttention", null, null);
                    }
                    break;

                case CL_GS_Opcodes.SMSG_INTRODUCE_FRIEND_LIST:
                    {
                        Role localRole = GameMain.instance.GetLocalRoleData();
                        Sociality.Handle_Introduce_List(ref msg, ref localRole);
                    }
                    break;

                case CL_GS_Opcodes.SMSG_ADD_INTRODUCE_FRIEND:
                    {
                        Role localRole = GameMain.instance.GetLocalRoleData();
                        Sociality.Handle_Add_Introduce(ref msg, ref localRole);
                    }
                    break;

                case CL_GS_Opcodes.SMSG_DEL_INTRODUCE_FRIEND:
                    {
                        Role localRole = GameMain.instance.GetLocalRoleData();
                        Sociality.Handle_Del_Introduce(ref msg, ref localRole);
                    }
                    break;

                case CL_GS_Opcodes.SMSG_PERSONAL_INFO:
                    {
                        // pDataLib decodes the personal info first; pMananger then receives the
                        // filled library instead of the buffer.
                        pDataLib.getInstance().receiveData(msg);
                        pMananger.Handle_Personal_Info(pDataLib.getInstance());
                    }
                    break;

                case CL_GS_Opcodes.SMSG_PRESENT_FLOWER:
                    {
                        // Two readers share one payload. The read position is saved, HandleFlowers
                        // consumes the flower data, and the position is restored so that
                        // Handle_Flowers reads the same bytes from the beginning.
                        int flowersAt = msg._rd_ptr;
                        pDataLib.HandleFlowers(msg);
                        msg._rd_ptr = flowersAt;
                        pMananger.Handle_Flowers(ref msg);
                    }
                    break;
                    //更新个性签名
                case CL_GS_Opcodes.SMSG_CHANGE_SIGNATURE:
                    {
                        pDataLib.HandleChangeTips(msg);
                    }
                    break;
                case CL_GS_Opcodes.SMSG_MOOD_TIPS:
                    {
                        // The break sits inside the braces, which C# allows. The mood and
                        // impression payloads are decoded entirely by pMananger.
                        pMananger.Handle_Change_Mood(ref msg);

                        break;

                    }
                case CL_GS_Opcodes.SMSG_IMPRESSION_TIPS:
                    {
                        pMananger.Handle_Impress(ref msg);
                        break;
                    }
                case CL_GS_Opcodes.SMSG_GET_DIAMONDS_PLS:
                    {
                        uint diamondNum = 0;
                        byte inoticeFlag = 0;
                        msg.getUInt32(ref diamondNum);
                        msg.getInt8(ref inoticeFlag);
                        Role localRole = GameMain.instance.GetLocalRoleData();

                        LevelUpManage.curNetWay = dgDefine.IdanceModel;
                        LevelUpManage.inotice_flag = inoticeFlag;

                        // Diamond reward data is staged in LevelUpManage statics. While
                        // iDiamondTime is still 0, meaning neither SMSG_SELF_INFO nor an earlier
                        // diamond message has raised it, the level is recorded as 0 instead of the
                        // role's level.
                        if (LevelUpManage.iDiamondTime == 0)
                        {
                            LevelUpManage.iLevel = 0;
                        }
                        else
                        {
                            LevelUpManage.iLevel = localRole.level;
                        }
                        LevelUpManage.iDiamondNum = diamondNum;
                        LevelUpManage.iLevelUpPower = ExpConfig.GetRestorePhysicalPower(localRole.level);
                        // bShowDiamond is set in any scene, but the panel opens now only when the
                        // loaded level is GameLabby or WaitingRoom.
                        ExpConfig.bShowDiamond = true;
                        
                        if (Application.loadedLevelName == "GameLabby" || Application.loadedLevelName == "WaitingRoom")
                            ExpConfig.ShowDiamondPanel();

                        LevelUpManage.iDiamondTime++;
                    }
                    break;

                case CL_GS_Opcodes.SMSG_I_CHOOSE_U_DATE_MODE:
                    {
                        UInt32 iGuid = 0;
                        UInt32 uGuid = 0;

                        msg.getUInt32(ref iGuid);
                        msg.getUInt32(ref uGuid);

                        AppointmentSelectedPartner.sInstance.GetChooseResult(iGuid, uGuid);
                    }
                    break;

                case CL_GS_Opcodes.SMSG_SWAP_GROUP:
                    {
                        UInt32 leftRoleGender2 = 0;
                        UInt32 leftRoleGuid1 = 0;
                        UInt32 leftRoleGuid2 = 0;
                        UInt32 rightRoleGender1 = 0;
                        UInt32 rightRoleGuid1 = 0;
                        UInt32 rightRoleGuid2 = 0;
                        msg.getUInt32(ref leftRoleGender2);
                        msg.getUInt32(ref leftRoleGuid1);
                        msg.getUInt32(ref leftRoleGuid2);
                        msg.getUInt32(ref rightRoleGender1);
                        msg.getUInt32(ref rightRoleGuid1);
                        msg.getUInt32(ref rightRoleGuid2);

                        // The six ids are passed on in read order, and the team is built only
                        // outside the dance scene.
                        if (SceManager.sInstance.curScene != _enScene.DanceGame)
                            gStaticFun.CreateGameTeamFromServer(leftRoleGender2, leftRoleGuid1, leftRoleGuid2, rightRoleGender1, rightRoleGuid1, rightRoleGuid2);
                    }
                    break;

                case CL_GS_Opcodes.SMSG_RECOMMEND_SONGS:
                    {
                        UInt32 song1 = 0;
                        UInt32 song2 = 0;
                        UInt32 song3 = 0;
                        UInt32 song4 = 0;
                        msg.getUInt32(ref song1);
                        msg.getUInt32(ref song2);
                        msg.getUInt32(ref song3);
                        msg.getUInt32(ref song4);
                        // Both recommendation messages carry four song ids and pass them to
                        // SetRecommendSong, which fills the list that SMSG_ROOM_MASTER checks
                        // before requesting one.
                        GameData.instance.SetRecommendSong(song1, song2, song3, song4);
                    }
                    break;
                case CL_GS_Opcodes.SMSG_REFRESH_RECOMMEND_SONGS:
                    {
                        UInt32 song1 = 0;
                        UInt32 song2 = 0;
                        UInt32 song3 = 0;
                        UInt32 song4 = 0;
                        msg.getUInt32(ref song1);
                        msg.getUInt32(ref song2);
                        msg.getUInt32(ref song3);
                        msg.getUInt32(ref song4);
                        GameData.instance.SetRecommendSong(song1, song2, song3, song4);
                    }
                    break;
                case CL_GS_Opcodes.SMSG_ROOM_KICK:
                    {
                        UInt32 guid = 0;
                        msg.getUInt32(ref guid);
                        // Only a kick aimed at the local guid sets sIsKickedPlayer; a kick of
                        // anyone else changes nothing here.
                        if (guid == GameMain.instance.m_localCharGUID)
                        {
                            GameMain.sIsKickedPlayer = true;
                        }
                    }
                    break;
                case CL_GS_Opcodes.SMSG_ROOM_READY:
                    {
                        UInt32 role_id = 0;
                        msg.getUInt32(ref role_id);
                        // Ready and hold share one shape: the player's ready flag is set true or
                        // false in gStaticFun and, if it exists, in the waiting room view. Hold
                        // also sets sIsHindLeftTime, which SMSG_ROOM_LEFT_TIME clears.
                        gStaticFun.UpDateAlreadyPlayer(role_id, true);
                        if (NewWaitroom.sInstance != null)
                        {
                            NewWaitroom.sInstance.UpdatePlayerState(role_id, true);
                        }
                    }
                    break;
                case CL_GS_Opcodes.SMSG_ROOM_HOLD:
                    {
                        UInt32 role_id = 0;
                        msg.getUInt32(ref role_id);
                        gStaticFun.UpDateAlreadyPlayer(role_id, false);
                        if (NewWaitroom.sInstance != null)
                        {
                            NewWaitroom.sInstance.UpdatePlayerState(role_id, false);
                        }
                        GameMain.sIsHindLeftTime = true;
                    }
                    break;
                case CL_GS_Opcodes.SMSG_ROOM_START:
                    {
                        if (NewWaitroom.sInstance != null)
                        {
                            NewWaitroom.sInstance.CloseReadyControl();
                        }
                    }
                    break;
                case CL_GS_Opcodes.SMSG_DOWNLOADING_MUSIC:
                    {
                        uint MusicId = 0;
                        byte state = 0;
                        msg.getInt8(ref state);
                        msg.getUInt32(ref MusicId);
                    }
                    break;
                case CL_GS_Opcodes.SMSG_REFASH_ROOM_DATA:
                    {
                        UIRoomListManager.sInstance.UpdateRoomData(ref msg);
                    }
                    break;
                case CL_GS_Opcodes.SMSG_CHAR_RENAME:
                    {
                        //获取rename的返回结果：
                        byte iResult = 0;
                        msg.getInt8(ref iResult);
                        if (iResult == 1)
                            Debug.Log("Change name successful.");
                        else
                            Debug.Log("Change name failed.");

                        // Any result other than 1 is reported to HandleRename as a failed rename.
                        pDataLib.HandleRename((iResult == 1));
                    }
                    break;
                case CL_GS_Opcodes.SMSG_ALL_MUICIS_RESULT_DATA:
                    {
                        SaveLocalMusicResult.getInstance.AddServerResultData(ref msg);
                    }
                    break;
                case CL_GS_Opcodes.SMSG_SOCIAL_ANIMATION:
                    {
                        UInt32 srcCharGuid = 0;
                        UInt32 destCharGuid = 0;
                        int animaID = 0;
                        byte type = 0;
                        short srcAnimID = 0;
                        short destAnimID = 0;
                        short flag = 0;
                        msg.getUInt32(ref srcCharGuid);
                        msg.getUInt32(ref destCharGuid);
                        msg.getInt32(ref animaID);
                        msg.getInt8(ref type);
                        
                        // Four fields are read, the source and destination guids, the animation id
                        // and the type, and all four go to SocialAnimControl.
                        SocialAnimControl.sInstance.ReciveSocialAnim(srcCharGuid, destCharGuid, animaID, type);
                    }
                    break;
                case CL_GS_Opcodes.SMSG_BUY_MUSIC:
                    {
						uint buyMusicID = 0;
						byte bResult = 0;
                        msg.getUInt32(ref buyMusicID);
                        msg.getInt8(ref bResult);
						Debug.Log("SMSG_BUY_MUSIC" + bResult);
						//如果购买成功
						if (bResult == 1)
						{
							// Result 1 records the purchase, notifies an open buy panel and shows
							// a success tip. Any other result only tells an open panel about the
							// failure.
							PurchaseMusicLib.getInstance.ShowBuyMusicResult(buyMusicID);
							if (BuyMusicPanel.sInstance != null)
								BuyMusicPanel.sInstance.GetMessageCallBack(buyMusicID);

							//popup buy success panel
							string content = LanguageUtil.getText(new string[] { "buy_success3" });
							PanelManager.instance.ShowBottomTips(content);
						}
						else
						{
							if (BuyMusicPanel.sInstance != null)
								BuyMusicPanel.sInstance.GetFailedCallBack();        
						}
                    }
                    break;
                case CL_GS_Opcodes.SMSG_PURCHASED_MUSICLIST:
                    {
                        uint playerid = 0;
						int num = 0;
                        msg.getUInt32(ref playerid);
                        msg.getInt32(ref num);

						Debug.Log("SMSG_PURCHASED_MUSICLIST::" + playerid);
                        // For the local player the purchased list is cleared, rebuilt and saved.
                        // For anyone else each id goes to that player's entry in GameData, with no
                        // clear in this handler.
                        if (GameMain.instance.m_localCharGUID == playerid)
                        {
                            PurchaseMusicLib.getInstance.sPurchasedMusicList.Clear();
                        }

						for (int ii = 0; ii < num; ++ii)
						{
							uint buyMusicID = 0;
							msg.getUInt32(ref buyMusicID);
							if (GameMain.instance.m_localCharGUID == playerid)
							{
								PurchaseMusicLib.getInstance.AddSelfPrchasedMusic(buyMusicID);
							}
							else
								GameData.instance.AddSomeOnePurchasedMusic(playerid, buyMusicID);
						}

						if (GameMain.instance.m_localCharGUID == playerid)
						{
							PurchaseMusicLib.getInstance.SavePurchaseLib();
						}
                    }
                    break;

                #endregion
            }
            // Reached by every case that does not return early, and by any opcode with no case.
            return true;
        }
    }
}
