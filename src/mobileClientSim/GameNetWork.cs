/*
 * Runs the client's link to the game server. Initialize first makes a short blocking TCP exchange
 * with a dispatch server to learn the game server's address, then opens the lasting connection
 * through ClientHelper. ClientHelper's connect and disconnect callbacks set flags that Update
 * passes on to GameMain. Each Update also feeds the connection's received-message queue to
 * GameMain.HandleMessage unless a scene change is under way, while send_message writes outgoing
 * buffers. The ping methods record round-trip times and missed pongs, and Player is a small record
 * that moves through LorbeVioBuffer.
 */
using System;
using System.Net;
using System.Net.Sockets;

using System.Collections;

using UnityEngine;

using mobileClientSim;


public static class GameNetWork {

    /// <summary>
    /// Replaced on each Initialize and null until the first one, which is why every user checks it.
    /// </summary>
    static ClientHelper clientHelper;

    /// <summary>
    /// Busy flag set by UseNet and cleared by ReleaseNet, OnConnection and OnDisConnectedFunc.
    /// </summary>
    static bool isWorking = false;
    /// <summary>
    /// Set by the callbacks and consumed by the next Update, which forwards each to GameMain once
    /// and resets it.
    /// </summary>
    static bool connected = false;
    static bool disConnected = false;

    /// <summary>
    /// Round-trip samples in seconds; a missed pong is stored as 600.
    /// </summary>
    static ArrayList mBadPingLst = new ArrayList();
    /// <summary>
    /// One entry for each ping sent while the previous one was still unanswered; any pong empties
    /// it.
    /// </summary>
    static ArrayList mTimeOutLst = new ArrayList();
    /// <summary>
    /// True from a ping until its pong arrives.
    /// </summary>
    static bool mbTimeOut = false;

    public static void wifi_3g_status_change(bool on_or_off) {
        if (null == clientHelper) return;   // never connected (an offline start): nothing to tell
        if (on_or_off) {
            if (null != clientHelper.OnConnectedFunc) {
                clientHelper.OnConnectedFunc();
            }
        }
        else {
            if (null != clientHelper.OnDisConnectedFunc && clientHelper.connStatus != ConnStatus.Closed) {
                clientHelper.OnDisConnectedFunc();
            }
        }

    }
    /// <summary>
    /// Drops the buffer without sending when not connected. After sending, the message type is read
    /// back only for the log line, and type 0 is not logged.
    /// </summary>
    public static void send_message(LorbeVioBuffer buf) {
        if (!GameMain.sConnectedToServer || clientHelper == null){
            return;
        }

        clientHelper.Send(buf);

        CL_GS_Opcodes msgType = CL_GS_Opcodes.OPCODE_MAX;
        buf.getMsgType(ref msgType);

        if (msgType != 0){
            Debug.Log("................client <<< client msg send..." + msgType);
        }
    }

    /// <summary>
    /// Test-and-set: returns true only to the first caller until the flag is released.
    /// </summary>
    static bool UseNet() {
        if (isWorking) {
            return false;
        }
        isWorking = true;
        return true;
    }
    static void ReleaseNet() {
        isWorking = false;
    }
    public static void ConnectServer()
    {
    }
    /// <summary>
    /// Sends one CDMSG_NEED_SERVER request carrying the channel id, reads one length-prefixed
    /// reply, and on DCMSG_NEED_SERVER stores the redirect ip and port in AppInfo.GameServer. Any
    /// failure is only logged and leaves the redirect fields as they were, and Initialize goes on
    /// with them.
    /// </summary>
    public static void InitializeDispatch(string addr, ushort port)
    {
        IPEndPoint ipe_dispatch;
        Socket Sock_dispatch = null;
        try {
            Byte[] Buffer = new Byte[1024];
            ipe_dispatch = new IPEndPoint(IPAddress.Parse(addr), port);
            Sock_dispatch = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            Sock_dispatch.Connect(ipe_dispatch);
            Console.WriteLine("GameNetWorkd::Initialize, connect to dispatch server: " + ipe_dispatch.ToString());
            LorbeVioBuffer buff_submit = new LorbeVioBuffer();
            Console.WriteLine("client>>>>server msg send..." + CL_GS_Opcodes.CDMSG_NEED_SERVER);
            buff_submit.setMsgType(CL_GS_Opcodes.CDMSG_NEED_SERVER);
            buff_submit.setInt32(GameMain.ChannelId);
            LorbeVioBuffer send_buf = new LorbeVioBuffer();
            send_buf.setBuf(buff_submit);
            SocketError errorCode;
            // Send may take fewer bytes than offered; each pass advances the read pointer by what
            // went out and crunches, and the loop ends when length() is 0.
            while (send_buf.length() > 0) {
                int send_byte = Sock_dispatch.Send(send_buf._buffer, 0, send_buf._wr_ptr, SocketFlags.None, out errorCode);
                // A zero-byte send counts as an error as well, so the loop cannot spin without
                // progress.
                if (errorCode != SocketError.Success || send_byte <= 0) {
                    throw new SocketException((int)errorCode);
                }
                send_buf.rd_ptr(send_byte);
                send_buf.crunch();
            }
            int recv_byte = 0;
            LorbeVioBuffer buff_recv = new LorbeVioBuffer();
            LorbeVioBuffer msg = new LorbeVioBuffer();
            while (true) {
                errorCode = SocketError.Success;
                // Each read appends at _wr_ptr, so a reply split over several reads builds up in
                // one buffer.
                recv_byte = Sock_dispatch.Receive(buff_recv._buffer, buff_recv._wr_ptr, buff_recv.space(), SocketFlags.None, out errorCode);
                // A zero return means the peer closed before a full reply; the exception thrown
                // here is caught below and logged like a socket failure.
                if (recv_byte <= 0) {
                    throw new Exception("Receive 0 bytes");
                }
                buff_recv.wr_ptr(recv_byte);
                // A frame is a 2-byte length then that many bytes. Example: with length 10 the
                // loop keeps reading until 12 bytes are buffered, then skips the 2 header bytes
                // and copies the 10-byte body into msg.
                if (buff_recv.length() < 2) {
                    continue;
                }
                UInt16 length = 0;
                buff_recv.peekUInt16(ref length);
                if (buff_recv.length() < 2 + length) {
                    continue;
                }
                buff_recv.rd_ptr(2);
                buff_recv.getBuf(ref msg, length);
                buff_recv.crunch();
                break;
            }
            CL_GS_Opcodes msgType = CL_GS_Opcodes.OPCODE_MAX;
            msg.getMsgType(ref msgType);
            Console.WriteLine("server>>>>client msg recv..." + msgType);
            Console.Write("disconnect from dispatch server");
            Sock_dispatch.Shutdown(SocketShutdown.Both);
            Sock_dispatch.Close();
            // Only the parsed reply is used from here on; any other reply type leaves the redirect
            // fields unchanged.
            if (msgType == CL_GS_Opcodes.DCMSG_NEED_SERVER) {
                msg.getString(ref AppInfo.GameServer.ipRedirect);
                msg.getUInt16(ref AppInfo.GameServer.portRedirect);
                Console.WriteLine("server msg here. DCMSG_NEED_SERVER = " + AppInfo.GameServer.ipRedirect + ":" + AppInfo.GameServer.portRedirect);
            }
        }
        catch (Exception x) {
            Console.Write("Fail to connect server");
            Console.Write(x.ToString());
        }
        finally {
            // Also closes the socket when an exception skipped the close above.
            if (Sock_dispatch != null) {
                Sock_dispatch.Close();
            }
        }
    }

    /// <summary>
    /// The dispatch lookup must run first, because the game connection is made from the redirect
    /// fields it fills. A bad or null redirect address makes IPAddress.Parse throw, which is logged
    /// as Network Down and leaves clientHelper created but not connected.
    /// </summary>
    public static void Initialize() {
        if (AppInfo.DebugMode) {
            // In debug mode the dispatch server is a fixed endpoint instead of AppInfo.GameServer.
            InitializeDispatch("203.0.113.132", 19001);
        } else {
            InitializeDispatch(AppInfo.GameServer.ip, AppInfo.GameServer.port);
        }

        // The previous helper is disconnected before it is replaced, so only one connection is
        // kept.
        if (clientHelper != null) {
            clientHelper.Disconnect();
        }

        clientHelper = new ClientHelper();
        clientHelper.OnConnectedFunc = new ClientHelper.OnConnected(OnConnection);
        clientHelper.OnDisConnectedFunc = new ClientHelper.OnDisConnected(OnDisConnectedFunc);
        clientHelper.CreateNetwork();

        try {
            IPEndPoint serverIP = new IPEndPoint(IPAddress.Parse(AppInfo.GameServer.ipRedirect), AppInfo.GameServer.portRedirect);
            clientHelper.Connect(null, serverIP);
            UnityEngine.Debug.Log("GameNetWork : initialize , connect to server " + serverIP.ToString());
        }
        catch (Exception) {
            UnityEngine.Debug.Log("GameNetWork : Network Down");
        }
    }

    /// <summary>
    /// Copies the callback flags into GameMain and resets them, so each connect or disconnect is
    /// passed on once.
    /// </summary>
    public static void Update()
    {
        if(null != clientHelper){
            clientHelper.CheckConnection();
        }
        if (connected)
        {
            GameMain.instance.Connected = connected;
            connected = false;
        }
        if (disConnected)
        {
            GameMain.instance.DisConnected = disConnected;
            disConnected = false;
        }
        // While a scene is changing, received messages stay queued for a later call.
        if (!GameMain.sClientChangeingScene)
        {
            try
            {
                // Under the queue's lock, so no frame the socket thread adds meanwhile is cleared unseen.
                if (clientHelper != null && clientHelper.connection != null) lock (clientHelper.connection._recvMsgQueue_)
                {
                    bool handled = true;
                    for (int i = 0; i < clientHelper.connection._recvMsgQueue_.Count; i++)
                    {
                        handled = GameMain.instance.HandleMessage(clientHelper.connection._recvMsgQueue_[i]);
                        // A refused message was handled too (its handler closed the connection): it and
                        // those before it are removed, those after it stay queued for the next frame.
                        if (!handled)
                        {
                            // The refusing handler may have cleared the connection, so it is
                            // checked again before trimming.
                            if (clientHelper.connection != null)
                            {
                                clientHelper.connection._recvMsgQueue_.RemoveRange(0, i + 1);
                            }
                            break;
                        }
                    }
                    // The whole queue is cleared only when every message was handled; after a
                    // break, handled is false and the rest stays.
                    if (handled)
                    {
                        clientHelper.connection._recvMsgQueue_.Clear();
                    }
                }
            }
            catch (Exception ex)
            {
                // A handler exception leaves the loop before any clearing, so all queued messages,
                // the failing one included, are offered again on the next call.
                Debug.LogError("ex.." + ex.ToString());
            }
        }
    }

    public enum _QUERY_CHARACTER_TYPE
    {
        REGISTER = 0,
        LOGIN = 1,
        BUDDY = 2,
        REGISTESKILL = 3,
        REGISTERWEAPON = 4,
    }

    public enum _QUERY_CHARACTER_BASE_INFO_TYPE
    {
        FROM_BATTLE = 0,
        FROM_MAIN_MENU = 1,
    }

    /// <summary>
    /// Any exception is swallowed, so Release does not throw; if Disconnect throws, the disconnect
    /// callback is not run.
    /// </summary>
    public static void Release() {
        try {
            if (clientHelper != null) {
                // A deliberate close is reported here, once; the socket thread, which sees it only
                // when it is in a read at that moment, skips its report (ConnStatus.Closed).
                clientHelper.connStatus = ConnStatus.Closed;
                clientHelper.Disconnect();
                OnDisConnectedFunc();
            }
        }
        catch {
        }
    }

    /// <summary>
    /// Frees the busy flag and marks the session connected but not logged in; GameMain sees the
    /// connected flag on the next Update, while glLogin is told at once.
    /// </summary>
    public static void OnConnection() {
        ReleaseNet();
        Console.WriteLine("GameNetWorkd::OnConnection");

        Debug.Log("public static void OnConnection()");

        connected = true;
        GameMain.sOpenCheckConnection = true;
        GameMain.sConnectedToServer = true;
        GameMain.sIsLogin = false;

        glLogin.sInstance.OnConnected();
    }
    /// <summary>
    /// Clears the connected and login state and the busy flag, raises the flag Update forwards to
    /// GameMain, and tells glLogin at once.
    /// </summary>
    public static void OnDisConnectedFunc() {
        Debug.Log("GameNetWorkd::OnDisConnectedFunc\n\n\n\n");
        disConnected = true;
        isWorking = false;

        GameMain.sConnectedToServer = false;
        GameMain.sIsLogin = false;

        glLogin.sInstance.OnDisconnected();
    }
    static void OnBeLogout(int reason, int callback) {
        Debug.Log("GameNetWorkd::OnBeLogout(int reason, int callback)");
    }

    /// <summary>
    /// Called as a ping is sent. If the previous ping is still outstanding it counts as a timeout
    /// and a 600-second sample; the new ping is then marked outstanding. Example: three pings with
    /// no pong give two timeouts.
    /// </summary>
    public static void ProcessPostPing() {
        if(mbTimeOut) {
            mTimeOutLst.Add(true);
            mBadPingLst.Add(600.0d);
            Debug.Log("PING TIME OUT!!!!!!!!!!!!!!!!");
        }
        mbTimeOut = true;
    }
    /// <summary>
    /// Any pong resets the timeout count and the outstanding flag. The round trip runs from the
    /// given send time to now, in seconds, and is stored only while fewer than 30 samples are held.
    /// </summary>
    public static void ProcessReceivePong(ref DateTime time) {
        if(mTimeOutLst.Count > 0) {
            mTimeOutLst.Clear();
        }
        mbTimeOut = false;
        if(mBadPingLst.Count < 30) {
            DateTime dt =  DateTime.Now;
            TimeSpan ts = dt-time;
            mBadPingLst.Add(ts.TotalSeconds);
        }
    }

    /// <summary>
    /// Acts only when exactly 100 samples are held: it multiplies their sum by 1/100, adds 0.5
    /// before Convert.ToInt32, caps the result at 600, logs it and empties the list. Example: a sum
    /// of 52.3 gives 0.523 + 0.5, which converts to 1.
    /// </summary>
    public static void ShowBadPingTips() {
        int length = mBadPingLst.Count;
        if(length == 100) {
            double sum = 0.0;
            double wart = 1d / length;
            foreach(double d in mBadPingLst) {
                sum += d;
            }
            int sum_int = System.Convert.ToInt32((sum * wart) + 0.5);
            if(sum_int > 600) {
                sum_int = 600;
            }
            Debug.Log(string.Format("Ping Time Average is : {0} >>>>>>>>>>>>>>>>> Ping Time All 30 is : {1}", sum_int, sum));
            mBadPingLst.Clear();
        }
    }

    /// <summary>
    /// Pings sent while one was already outstanding, counted since the last pong.
    /// </summary>
    public static int GetPingTimeOutCount() {
        return mTimeOutLst.Count;
    }
}

namespace mobileClientSim{
    public class Player
    {
        //dm_charinfo_player
        public string account_name;
        public string char_name;
        public byte level;

        //extra

        public byte sex;
        public byte displayid;

        public Player()
        {
        }
        public void output_info()
        {
        }

        /// <summary>
        /// Writes char_name, level, sex and displayid in that order; account_name is not written.
        /// </summary>
        public void msg_set(ref LorbeVioBuffer buf)
        {
            buf.setString(this.char_name);
            buf.setInt8(this.level);

            //extra

            buf.setInt8(this.sex);
            buf.setInt8(this.displayid);
        }

        /// <summary>
        /// Reads account_name, char_name and level in that order, a different layout from msg_set;
        /// sex and displayid are left unchanged.
        /// </summary>
        public void msg_get(ref LorbeVioBuffer buf)
        {
            buf.getString(ref this.account_name);
            buf.getString(ref this.char_name);
            buf.getInt8(ref this.level);
        }
    }
}
