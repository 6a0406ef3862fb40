namespace mobileClientSim
{

    /// <summary>
    /// Numeric values are the wire identifiers shared with the server, so an existing member must
    /// never be renumbered; add new codes only at unused values below OPCODE_MAX.
    /// </summary>
    public enum CL_GS_Opcodes
    {
        MSG_PING = 0, // for both
        MSG_PONG = 1, // for both
        /// <summary>
        /// The payload is an error code from CL_SV_ErrorCodes, so both enums must stay in step with
        /// the server.
        /// </summary>
        SMSG_ERROR_MESSAGE = 2,                 // s->c, CL_SV_ErrorCodes
        CDMSG_NEED_SERVER = 3,                  // s->c
        DCMSG_NEED_SERVER = 4,                  // c->s
        // auth common
        CMSG_PREAUTH = 5,                       // c->s, u32 protool_version, string version
        /// <summary>
        /// The 32 bytes after auth_mode are read as a fixed-length block, not a length-prefixed
        /// array.
        /// </summary>
        SMSG_PREAUTH = 6,                       // s->c, u8 auth_mode, byte[32] b
        SMSG_PREAUTH_READY = 7,                 // s->c
        /// <summary>
        /// Each of account, data1 and data2 may be sent as either a u32 or a string; the trailing
        /// type byte tells the server which account kind applies.
        /// </summary>
        CMSG_AUTH = 10,                         // c->s, account(u32/string), data1(u32/string), data2(u32/string), u8 type(accunt type)
        /// <summary>
        /// Each character record is variable length because equip_list and the optional message
        /// follow the fixed fields, so records must be read in order.
        /// </summary>
        SMSG_SELECT_CHAR = 11,                  // s->c, u8 numchar, for each num: u64 guid, string name, u8 sex, u8 xing_value, u32 fortune, u8 online_state, u8 teamid, u8 friendly, u8 visibility,
        //                                      // equip_list, [string shaosong_message]
        SMSG_GAME_PLAY = 12,                    // s->c, fast switch to game
        CMSG_REGISTER_ACC = 13,                 // c->s account, password
        SMSG_REGISTER_ACC = 14,                 // s->c, u8 result(1-ok, others error)
        CMSG_BINDING_ACC = 15,                  // c->s, u8 type, string open_id, string access_token, string uid
        SMSG_BINDING_ACC = 16,                  // s->c, u8 result
        // chartor select
        SMSG_DROP_CLIENT = 17,                  // s->c, u8 reason
        CMSG_PREAUTH_RECONNECT = 18,            // common
        /// <summary>
        /// Codes from here up to SMSG_ENTER_GAME_QUEUE belong to character selection.
        /// </summary>
        SMSG_PREAUTH_RECONNECT = 19,            // common                                                      //select char from here
        CMSG_CHAR_CREATE = 20,                  // c->s, string name, string referrer, u8 sex
        SMSG_CHAR_CREATE = 21,                  // s->c, u8 result
        CMSG_CHAR_DELETE = 22,                  // c->s, u64 guid
        SMSG_CHAR_DELETE = 23,                  // s->c, u64 guid, u8 result
        CMSG_ENTER_GAME = 24,                   // c->s, u64 guid[:
        /// <summary>
        /// A result of 1 means the client is queued, and CMSG_CANCEL_WAIT can be sent while it
        /// waits.
        /// </summary>
        SMSG_ENTER_GAME_QUEUE = 25,             // s->c, u8 result(0 go to game, 1 in waiting queue)
        // chartor select end
        CMSG_CHAR_RENAME = 26,                  // c->s, u64 guid, string new_name
        SMSG_CHAR_RENAME = 27,                  // s->c, u64 guid, u8 result
        CMSG_CANCEL_WAIT = 30,                  // c->s, u8 (1, cancel action)
        CMSG_PLAYER_LOGOUT = 40,                // c->s,
        CMSG_PLAYER_LOGOUT_CANCEL = 41,         // c->s,
        CMSG_PLAYER_LOGOUT_NOW = 42,            // c->s,
        SMSG_PLAYER_LOGOUT = 43,                // s->c,
        SMSG_PLAYER_LOGOUT_OK = 44,             // s->c, u8 result(0 - in charactor select, 1 in wait queue)
        CMSG_PLAYER_REVIVE = 45,                // c->s,
        SMSG_PLAYER_REVIVE = 46,                // s->c,
        // if succ player can revive
        SMSG_ENTER_LEVEL = 50,                  // s->c, u32 level_id, u32 roomid, u32 song_id
        /// <summary>
        /// Sent back once the level named in SMSG_ENTER_LEVEL has loaded.
        /// </summary>
        CMSG_ENTER_LEVEL_ACK = 51,              // c->s, native loaded
        /// <summary>
        /// Zero left_seconds means the room is already playing; any other value is the prepare
        /// countdown.
        /// </summary>
        SMSG_ROOM_LEFT_TIME = 52,               // s->c, u32 left_seconds, if left_seconds==0 room in playing else in prepare
        CMSG_ROOM_INST_LIST = 61,               // c->s, u32 room_type, u32 start_index, u32 count
        SMSG_ROOM_INST_LIST = 62,               // s->c, u32 room_type, u32 start_index, u32 count, string musicname, string password
        SMSG_ROOM_INST_ADD = 63, 
        SMSG_ROOM_INST_DEL = 64,
        CMSG_CREATE_ROOM = 65,                  // c->s, room_type?, string name, number_of_seat, musicname, string password
        /// <summary>
        /// The array index sent here is the room id.
        /// </summary>
        CMSG_JOIN_ROOM = 66,                    // c->s, u32 room_type, array_index? (== roomid)
        CMSG_LEAVE_ROOM = 67,                   // c->s
        SMSG_ROOM_MASTER = 68,                  // s->c, u64 room_master_guid
        /// <summary>
        /// These two codes sit at 300 and 301, outside the surrounding room range, so lookups must
        /// not assume the room codes are contiguous.
        /// </summary>
        CMSG_REFASH_ROOM_DATA = 300,			// c->s
        SMSG_REFASH_ROOM_DATA = 301,			// s->c, roominst 
        CMSG_SELECT_SONG = 70,                  // c->s, room_type, array_index(roomid), string musicname 
        SMSG_SELECT_SONG = 71,                  // s->c, room_type, array_index(roomid), string musicname, u8{0,1,2,3}
        CMSG_RHYTHM_HIT = 74,                   // c->s, 
        SMSG_RHYTHM_HIT = 75, 
        SMSG_MY_SCORE = 76,
        CMSG_FINISH_A_DANCE_SINGLE = 77,
        CMSG_FINISH_A_DANCE_MULTI = 78,
        // single
        SMSG_AUTO_START_DANCE = 79,
        // others
        SMSG_UNIT_CREATE = 80,
        SMSG_UNIT_DESTROY = 81,
        SMSG_UNIT_UPDATE = 82,
        SMSG_SELF_INFO = 83,
		SMSG_SELF_ABSTRACT_INFO = 86,	// key value pair
        SMSG_SELF_CHANGE_FORTUNE = 87,
        CMSG_MOVE = 91,
        SMSG_MOVE = 92,
        CMSG_PHYSICAL_POWER = 93,
        SMSG_SYNC_POS_MYSELF = 94,
        CMSG_CHAT = 100,                        // c->s, u8 channel, string, u64 guid(private chat?)
        SMSG_CHAT = 101,                        // s->c, u8 channel, u32 msgid, string, u64 sender_guid, string, u64 receiver_guid, string  
        CMSG_CHAT_PRIVATE_BYGUID = 102,         // c->s, u64 guid, string
        CMSG_CHAT_PRIVATE_BYNAME = 103,         // c->s, string name, string
        SMSG_ITEM_LIST = 110,                   // s->c, equip_list
        CMSG_EQUIP_ITEM = 111,                  // c->s, u32 confid
        CMSG_UNEQUIP_ITEM = 112,                // c->s, u32 confid
        /// <summary>
        /// Carries three parallel u32 arrays, each with count entries, so entry i is taken from the
        /// same position in all three.
        /// </summary>
        SMSG_ITEM_UPDATE = 113,                 // s->c, u32 count, u32{count}, u32{count}, u32{count}
        SMSG_ITEM_MALL_LIST = 114,              // x
        CMSG_BUY_MALL_ITEM = 115,               // c->s, u32 confid
        SMSG_BUY_MALL_ITEM = 116,               // s->e, u32 item_confid
        SMSG_ITEM_GAIN = 117,                   // s->c, u32 confid, u32 count
        SMSG_ITEM_LOSE = 118,                   // s->c, u32 confid, u32 count
        CMSG_ITEM_DROP = 119,                   // c->s, u32 count, u32{count}
        /// <summary>
        /// This is a separate code from CMSG_BUY_MALL_ITEM, even though the recorded payload is the
        /// same single confid.
        /// </summary>
        CMSG_BATCH_BUY_MALL_ITEM = 120,               // c->s, u32 confid
        SMSG_UPDATE_SHOW = 121,                 // c->s, u32 shopid
        SMSG_UPDATE_ONE_SHOW = 122,             // s->c, u32 confid
        SMSG_WISH_LIST = 130,                   // s->c, u32, each{u64, u32} num, guid? item_confid
        CMSG_WISH_STH = 131,                    // c->s, u64, u32 guid?
        CMSG_FULFIL_HIS_WISH = 132,             // c->s, u64, 
        CMSG_DEL_WISH = 133,                    // c->s, u64, 
        CMSG_ENTER_DANCE_MODE_ROOM = 140,       // c->s, u32 roomid+pwd
        CMSG_SWITCH_CHANNEL = 141,              // c->s, u8 type, u8 channel_number
        SMSG_CHANNEL_LIST = 142,                // c->s, u8 type, u8 channel_number
        CMSG_CHANNEL_CROWD = 143,
        SMSG_CHANNEL_CROWD = 144,               // c->s, u8 type, u8 rec, u8 cur
        SMSG_REDIRECT_SERVER = 145,             // c->s, u8 result
        CMSG_ROOM_INVITE_LIST = 150,            // c->s
        SMSG_ROOM_INVITE_LIST = 151,            // s->c, u32 count, u64{count}
        CMSG_ROOM_INVITE = 152,                 // c->s, u64 guid
        SMSG_ROOM_INVITE = 153,                 // s->c, u8 result
        CMSG_ROOM_INVITE_ACCEPT = 154,          // c->s, u64 inviter
        CMSG_ROOM_INVITE_REFUSE = 155,          // c->s, u64 inviter
        CMSG_ROOM_QUICK_INVITE = 156,           // c->s, set room state to invite then broad invite cmd to all online players in friend list
        CMSG_SEND_MAIL = 160,                   // c->s, u64 receiver_guid, string name, string title, string content
        /// <summary>
        /// op_type selects the action: 0 deletes the mail, 1 adds a new one, and 2 updates a single
        /// mail. Items are appended only for system mail.
        /// </summary>
        SMSG_SYSTEM_MAIL = 161,                 // s->c, u8, SYSTEM_MAIL_OP_TYPE op_type(0 for delete, 1 for new, 2 for single mail update), s32 mail_uid, u64 receiver_guid, u64 sender_guid, u8 mail_type(MAIL_TYPE_ENUM), string sender_name, string title, string content, u32 timestamp, [item(system mail)]
        CMSG_DEL_MAIL = 162,                    // c->s, u64 mail_uid
        CMSG_FETCH_MAIL_ITEM = 163,             // c->s, u64 mail_uid
        // sociality, friend
        SMSG_SOCIALITY_LIST = 200,              // guid, sex, name, signature,  level, xing_value, online_state
        CMSG_ATTENTION = 201,                   // c->s, u64 guid
        SMSG_UPDATE_ATTENTION = 202,            // s->c, u64 guid, u8 mineok, u8 friendok
        SMSG_SOCIALITY_PLAYERLOGIN = 203,       // s->c, u64 login_guid, guid, sex, name, signature, level
        SMSG_SOCIALITY_PLAYERLOGOUT = 204,      // s->c, u64 logout_guid
        /// <summary>
        /// Latitude and longitude are each carried in a single byte, so positions are coarse.
        /// </summary>
        CMSG_SYNC_GPS = 205,                    // c->s, u8 latitude, u8 longitude
        SMSG_NEARFRIEND_LIST = 206,             // s->c, u8, { u64 guid, u8 latitude, u8 longitude }*
        CMSG_CANCEL_ATTENTION = 207,            // c->s, u64
        SMSG_DELETE_ATTENTION = 208,            // s->c, u64
        // introduce friend
        SMSG_INTRODUCE_FRIEND_LIST = 209,       // s->c, u8 num, while num[ u64 target_guid, u64 guides_guid, u32 strop_time, u8 state ]
        SMSG_ADD_INTRODUCE_FRIEND = 210,        // s->c, u64 target_guid, u64 guides_guid, u32 strop_time, u8 state
        SMSG_DEL_INTRODUCE_FRIEND = 211,        // s->c, u64 target_guid, u64 guides_guid
        CMSG_PERSONAL_INFO = 212,               // c->s, u64 target_guid
        SMSG_PERSONAL_INFO = 213,               // s->c, u64 target_guid, u8 level, u8 xing_value, string name, u8 sex, u32 flower_count, string signature, string mood_tips, u8 mood_index, 
        CMSG_PRESENT_FLOWER = 214,              // c->s, u64 receiver_guid, u32 flower_count
        SMSG_PRESENT_FLOWER = 215,              // s->c, u64 receiver_guid, u32 flower_count
        CMSG_CHANGE_SIGNATURE = 216,            // c->s, string
        /// <summary>
        /// The same code carries either a list of signatures or one target's new signature, so the
        /// reader has to tell the two forms apart.
        /// </summary>
        SMSG_CHANGE_SIGNATURE = 217,            // [ s->c, string signeture ]*num or [ s->c, u64 target_guid, string newsignature ]*
        CMSG_ADD_MOOD_TIPS = 218,               // c->s, string moodtips
        SMSG_MOOD_TIPS = 219,                   // s-.c, string moodtips
        CMSG_IMPRESSION_TIPS = 220,             // c->s, string impression
        SMSG_IMPRESSION_TIPS = 221,             // s->c, array string
        CMSG_DEL_IMPRESSION_TIPS = 222,         // c->s, string impression
        
        CMSG_I_CHOOSE_U_DATE_MODE = 240,        // c->s, u64 guid
        SMSG_I_CHOOSE_U_DATE_MODE = 241,        // s->c, u64 guid, u8 is mine choose u
        
        SMSG_GET_DIAMONDS_PLS = 250,            // s->c
        CMSG_GET_DIAMONDS = 251,                // c->s, u32 action_confid //action id
        /// <summary>
        /// Room ids here use the same ObjectGuid layout as items.
        /// </summary>
        CMSG_SWAP_GROUP = 260,                  // c->s, ObjectGuid guid[x]//room id也是略诡异的使用了item id的数据结构 
        /// <summary>
        /// Not available while the first seat is playing, and the seats involved cannot include the
        /// room master.
        /// </summary>
        SMSG_SWAP_GROUP = 261,                  // s->c, ObjectGuid guid, u8 seat,equip_list(item【confid】 displayid？)//if seats[first seat] is in playing,cmd not avaliable //satesfy all containing seat cannot be master 

        // music select
        CMSG_FETCH_RECOMMEND_SONGS = 270,       // c->s, 
        SMSG_RECOMMEND_SONGS = 271,             // s->c    
        CMSG_REFRESH_RECOMMEND_SONGS = 272,     // c->s, 
        SMSG_REFRESH_RECOMMEND_SONGS = 273,     // s->c 
        // room prepare
        CMSG_ROOM_KICK = 280,                   // c->s
        SMSG_ROOM_KICK = 281,                   // s->c
        CMSG_ROOM_READY = 282,                  // c->s
        SMSG_ROOM_READY = 283,                  // s->c
        CMSG_ROOM_HOLD = 284,                   // c->s, hold state switch
        SMSG_ROOM_HOLD = 285,                   // s->c
        CMSG_ROOM_START = 286,                  // c->s, force start
        SMSG_ROOM_START = 287,                  // s->c
        CMSG_DOWNLOADING_MUSIC = 290, 
        SMSG_DOWNLOADING_MUSIC = 291,           // c->s,, s->c guid downloading song
        // result, if all playing guid missing go to readyState
        CMSG_MUSIC_RESULT_DATA = 310,           // c->s,
        SMSG_ALL_MUICIS_RESULT_DATA = 311,      // s->c
        
        CMSG_PUSHMAP_MISSION_SAVE = 350,        // c->s, u32 channelid, u32 missionid, u8 score, u8 grade
        SMSG_PUSHMAP_MISSION_LIST = 351,        // s->c, u32 num, while num[ u32 channelid, u32 missionid, u8 score, u8 grade ]
        CMSG_PUSHMAP_MISSION_FRIEND_RANK = 352, // c->s, u32 channelid, u32 missionid
        SMSG_PUSHMAP_MISSION_FRIEND_RANK = 353, // s->c, u64 receiver_guid, u32 index, u8 num, while num[ u64, guid, string name, u8 score, u8 grade ]

        CMSG_TASK_SAVE = 354,                   // c->s, u32 taskid
        SMSG_TASK_LIST = 355,                   // s->c, u32 num, num[u32 taskid, u8 state, u32 trigtype, u32 num, num[u32 cond, u32 value, u32 state]]
        CMSG_TASK_REWARD = 356,                 // c->s, u32 taskid
        SMSG_TASK_REWARD = 357,                 // s->c, u32 state, u32 taskid, u32 num, num[u32 item, u32 count]

        CMSG_SINGLE_PLAY_REWARD = 358,          // c->s, u32 level_id, u32 roomid, u32 song_id
        SMSG_SINGLE_PLAY_REWARD = 359,          // s->c, u32 wishes

        CMSG_PHYSICAL_POWER_PURCHASE = 360,     // c->s, u32 count
        SMSG_PHYSICAL_POWER_PURCHASE = 361,     // s->c, u8 ret, u32 physical_power
        
        /// <summary>
        /// Marked as no longer used, but values 370 and 371 stay reserved.
        /// </summary>
        CMSG_SOCIAL_ANIMATION = 370,            // no more use,c->s, u32 id
        SMSG_SOCIAL_ANIMATION = 371,            // no more use,s->c, u64 guid, u32 id
        
        CMSG_BUY_MUSIC = 380,                   // c->s, u32 music_id
        /// <summary>
        /// Zero means success and -1 means there was not enough coin; the result is a u32 on the
        /// wire.
        /// </summary>
        SMSG_BUY_MUSIC = 381,                   // s->c, u32 result(0-success -1 failcoin shortage)
        SMSG_PURCHASED_MUSICLIST = 382,         // s->c, u32 music_id num[]
        /// <summary>
        /// The command, its parameter count and its parameters are all packed inside one string.
        /// </summary>
        CMSG_GM_CMD = 9999,                     // c->s, string cmd_stream (string cmd, u8 param_count, string(look up) {u8 i, string param0})
        /// <summary>
        /// Upper bound for the codes; every real opcode must be below it.
        /// </summary>
        OPCODE_MAX = 10000,
    };

}
