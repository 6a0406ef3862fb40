/*
 * Drives one TCP socket that connects asynchronously and is then polled by its owner. ProcessSend2
 * flushes outbound bytes that Send has queued in _sendBuf_. ProcessReceive2 reads inbound bytes,
 * cuts them into messages by their two-byte length prefix and adds each to _recvMsgQueue_.
 * Connection events go to delegates taken from the ClientHelper. _valid gates sending and
 * receiving: it is set on a successful connect and cleared by Close or by any send or receive
 * failure. The constructor calls Init and Connect, so the attempt starts as soon as the object
 * exists.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;


public class TcpConnection 
{
	public Delegate.OnSocketConnected OnSocketConnected;
	public Delegate.OnSocketReConnected OnSocketReConnected;
	public Delegate.OnSocketDisconnected OnSocketDisconnected;

	public int _sendNum;
	public int _sentNum;
	
	public Socket _socket = null;
	public int _socketid;
	
	protected int _sendPacketSequence;
	
	protected int expectedSeq = 1;
	
	public IPEndPoint _localIPEP = null;
	public IPEndPoint _remoteIPEP = null;

	/* current connection type, tcp, udp or kcp */
	public ConnectionType _connectionType = ConnectionType.Tcp;

	public int _localConnectionid = 0;
	public int _remoteConnectionid = 0;
	
	public int _localSessionid = 0;
	public int _remoteSessionid = 0;
	
	public int _localGroupid = 0;
	public int _remoteGroupid = 0;
	
	/* temptary user data */
	public int _userData = 0;
	
	public DateTime _lastOpTime = DateTime.Now.ToUniversalTime();

	public bool _valid = false;

	/// <summary>
	/// Set only when the connect attempt fails, and cleared by Close; CheckConnectFailed reports
	/// it.
	/// </summary>
	public bool _ConnectFailedFlag = false;//Reset in Close();
	
	public List<LorbeVioBuffer> _recvMsgQueue_ = null;

	private LorbeVioBuffer _recvBuf_;
	private LorbeVioBuffer _sendBuf_;
	private bool _isReconnect=false;


	private object sendingOneMsg = new object();

	/* infomations of the recived message */
	public PacketRecvState _packetRecvState = PacketRecvState.Heading;

	public bool isConnectedSucces = true;

	public TcpConnection (IPEndPoint localIPEP, IPEndPoint remoteIPEP,ClientHelper clientHelper)
	{
		this._connectionType = ConnectionType.Tcp;
		this._localIPEP = localIPEP;
		this._remoteIPEP = remoteIPEP;

		OnSocketConnected = clientHelper.OnSocketConnected;
		OnSocketReConnected = clientHelper.OnSocketReConnected;
		OnSocketDisconnected = clientHelper.OnSocketDisconnected;
		Init();
		Connect();
	}


	public bool CheckConnectFailed(){
		return this._ConnectFailedFlag;
	}


	#region Property
	public EndPoint LocalEndPoint {
		get {
			return _localIPEP;
		}

		set {
			_localIPEP = (IPEndPoint)value;
		}
	}
	
	public EndPoint RemoteEndPoint {
		get {
			return _remoteIPEP;
		}
		set {
			_remoteIPEP = (IPEndPoint)value;

		}
	}


	public ConnectionType ConnectionType {
		get {
			return this._connectionType;
		}
		
		set {
			this._connectionType = value;
		}
	}

	public int LocalConnectionid {
		get {
			return this._localConnectionid;
		}
		
		set {
			this._localConnectionid = value;
		}
	}
	
	public int RemoteConnectionid {
		get {
			return this._remoteConnectionid;
		}
		
		set {
			this._remoteConnectionid = value;
		}
	}
	
	public int LocalSessionid {
		get {
			return this._localSessionid;
		}
		
		set {
			this._localSessionid = value;
		}
	}
	
	public int RemoteSessionid {
		get {
			return this._remoteSessionid;
		}
		
		set {
			this._remoteSessionid = value;
		}
	}

	public int LocalGroupid {
		get {
			return this._localGroupid;
		}
		
		set {
			this._localGroupid = value;
		}
	}
	
	
	public int UserData {
		get {
			return this._userData;
		}
		
		set {
			this._userData = value;
		}
	}
	#endregion
	
	

	/********************************************************************
	Public Interfaces
	********************************************************************/
	public bool IsValid()
	{
		return this._valid;
	}

	/// <summary>
	/// Discards any previous socket, buffers and queued messages and builds a fresh socket with two
	/// 1 MiB buffers; the constructor runs it before Connect.
	/// </summary>
	public void Init () 
	{
		if(_socket != null){
			_socket.Close(); 
		}
		if(_recvMsgQueue_!=null){
			_recvMsgQueue_.Clear();
		}
		if(_sendBuf_ != null){
			_sendBuf_ = null;
		}
		if(_recvBuf_ != null){
			_recvBuf_ = null;
		}

		_socket = new Socket (AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
		_recvMsgQueue_ = new List<LorbeVioBuffer>();

		_recvBuf_ = new LorbeVioBuffer(LorbeVioBuffer.MAX_SIZE);
		_sendBuf_ = new LorbeVioBuffer(LorbeVioBuffer.MAX_SIZE);
	}
	

	/// <summary>
	/// Exceptions from BeginConnect are swallowed and true is returned either way; the outcome
	/// arrives later in ProcessConnectCompleted.
	/// </summary>
	public bool Connect () 
	{
		try
		{
		_socket.BeginConnect (_remoteIPEP, new AsyncCallback (ProcessConnectCompleted), this);
		}catch {}

		return true;
	}

	/// <summary>
	/// Does nothing while _valid. Otherwise it marks the attempt as a reconnect, so WhenConnected
	/// raises OnSocketReConnected. It replaces the socket and both buffers, which Close may have
	/// nulled, and keeps the message queue.
	/// </summary>
	public bool ReConnect()
	{
		try{
			if (_valid) {
				return true;
			}
			_isReconnect = true;
			_socket.Close();
			_socket = new Socket (AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			_recvBuf_ = new LorbeVioBuffer(LorbeVioBuffer.MAX_SIZE);
			_sendBuf_ = new LorbeVioBuffer(LorbeVioBuffer.MAX_SIZE);
			_socket.BeginConnect (_remoteIPEP, new AsyncCallback (ProcessConnectCompleted), this);
		}catch{
			this.WhenError();
		}
		return true;
	}


	public void Disconnect () 
	{
		Close ();
	}


	private void ProcessConnectCompleted (IAsyncResult ar) 
	{
		try {
			_socket.EndConnect (ar);
			
			// _valid is set before the callback, so a connected handler can Send at once.
			_valid = true;

			this.WhenConnected();

		} catch (Exception e) {
			System.Console.Out.WriteLine("Connect failed! " + e.ToString());
			this._ConnectFailedFlag = true;
			this.WhenError();

		}
	}

	/// <summary>
	/// Nulls the send and receive buffers, so Send, ProcessSend2 and ProcessReceive2 cannot be used
	/// again until Init or ReConnect is called.
	/// </summary>
	public bool Close () 
	{
		System.Console.Out.WriteLine("TcpConnection::Close()");
		// What is still queued (a logout just before a deliberate close) goes out first, and the
		// send thread waits while the buffers go.
		lock (sendingOneMsg) {
		// ProcessSend2 takes the same lock again on the same thread, which C# locks allow.
		ProcessSend2();

		_valid = false;
		if(_recvMsgQueue_!=null){
			_recvMsgQueue_.Clear();
		}
		if(_sendBuf_ != null){
			_sendBuf_ = null;
		}
		if(_recvBuf_ != null){
			_recvBuf_ = null;
		}
		}
		//Reset ConnectFailedFlag
		this._ConnectFailedFlag=false;
		try {
			_socket.Shutdown (SocketShutdown.Both);
		} catch (Exception) {
		}
		
		_socket.Close ();
		return true;
	}


	/// <summary>
	/// Polling send, meant to be called repeatedly. It sends from index 0 up to _wr_ptr, which
	/// equals the unread data only because crunch keeps _rd_ptr at 0. The accepted byte count is
	/// consumed, and any partial remainder is sent on the next call. Send and this take turns on
	/// _sendBuf_ through sendingOneMsg.
	/// </summary>
	public void ProcessSend2 ()
	{
		try {
			lock (sendingOneMsg) if(_valid){
	
				if(_sendBuf_.length() <= 0)
				{
					return;
				}

					
				SocketError e;
				// A partial send is fine: the accepted count moves _rd_ptr, crunch shifts the rest
				// to the front, and the next call sends it; a count of 0 leaves the buffer
				// unchanged.
				int ret = _socket.Send(_sendBuf_._buffer, 0, _sendBuf_._wr_ptr, SocketFlags.None, out e);
				
				_sendBuf_.rd_ptr(ret);
				_sendBuf_.crunch();
			}
		} catch (Exception e) {
			System.Console.Out.WriteLine("ProcessReceiveCompleted failed>>>>>>>>>>>>>>>>>" + e.ToString());
			_valid = false;
			if(!WhenDisconnect())
			{
				WhenError();
			}
		}
	}

	public void ProcessReceive2()
	{
		try 
		{
			if (_valid)
			{
				SocketError socket_error;
				
				// Reads into the free tail after _wr_ptr. A result of 0 or less is thrown as an
				// exception, so the catch below marks the connection invalid and reports the
				// disconnect.
				int ret = _socket.Receive(_recvBuf_._buffer, _recvBuf_._wr_ptr, _recvBuf_.space(), SocketFlags.None, out socket_error);
				
				if (0 >= ret){
					throw new Exception("Receive 0 bytes");
				}
				
				_recvBuf_.wr_ptr(ret);

				while(true)
				{
					// With 9 unread bytes whose prefix reads as 5, 7 bytes are needed, so one
					// message is taken and 2 bytes wait; with 4 unread bytes and the same prefix
					// the loop stops for more data.
					if (_recvBuf_.length() < 2) {
						break;
					}

					ushort msglen = 0;
					_recvBuf_.peekUInt16(ref msglen);

					if (_recvBuf_.length() < (2 + (int) msglen)) { 
						break;
					}
					
					// Each message gets its own buffer of at least 16384 bytes, larger when msglen
					// is; the prefix is skipped so the payload lands at index 0.
					LorbeVioBuffer buf = new LorbeVioBuffer(Math.Max(16384, (int) msglen));
					_recvBuf_.rd_ptr(2);
					
					_recvBuf_.getBuf(ref buf, msglen);
					// Crunching after each message keeps _rd_ptr at 0, so space() on the next
					// Receive covers all free room.
					_recvBuf_.crunch();

					// GameNetWork.Update reads _recvMsgQueue_ on the main thread under the same lock.
					buf._recv_msg_time = System.DateTime.Now;


					lock (_recvMsgQueue_) _recvMsgQueue_.Add(buf);
				} 
			}
		} 
		catch (Exception) 
		{
			/* error may occur, close connection ungracefully */
			_valid = false;
			if(!WhenDisconnect())
			{
				WhenError();
			}
		}
	}



	/// <summary>
	/// Appends a copy of buf's written bytes with a two-byte length prefix, the framing
	/// ProcessReceive2 parses. The copy is dropped without notice when the connection is invalid or
	/// setBuf refuses it.
	/// </summary>
	public bool Send (LorbeVioBuffer buf)
	{
		lock (sendingOneMsg) if(this.IsValid()){
			_sendBuf_.setBuf(buf);
		}

		return true;
	}


	/// <summary>
	/// Returns false when no disconnect handler is set, so the callers fall back to WhenError.
	/// </summary>
	private bool WhenDisconnect()
	{
		bool isHandle = true;
		if(OnSocketDisconnected != null)
		{
			OnSocketDisconnected(this);
		}
		else
		{
			isHandle = false;
		}
		return isHandle;
	}
	
	private void WhenConnected()
	{
		if(!_isReconnect)
		{
			if(OnSocketConnected != null)
			{
				OnSocketConnected(this);
			}
		}
		else
		{
			if(OnSocketReConnected != null)
			{
				OnSocketReConnected(this);
			}
			_isReconnect = false;
		}
	}
	/// <summary>
	/// Has an empty body, so the error paths that reach it end without further action.
	/// </summary>
	private void WhenError()
	{
	}
}
