/*
 * Keeps one TCP connection to the server and pumps it from two static background threads, one
 * calling ProcessReceive2 and one calling ProcessSend2, each sleeping 1 ms between passes and
 * skipping the call while the connection is null or not valid. CreateNetwork wires the socket
 * delegates and starts the threads. Connect then builds the TcpConnection that the threads pick
 * up, and Disconnect closes it and clears the field the threads poll. CheckConnection is meant to
 * be polled: it turns a ping timeout, a pending close or a failed connect into a disconnect. Game
 * code hears about these through OnConnectedFunc and OnDisConnectedFunc.
 */
using System;
using System.Threading;
using UnityEngine;


//内部处理连接消息的Delegate
public class Delegate
{
    public delegate void OnSocketConnected(TcpConnection connection);

    public delegate void OnSocketDisconnected(TcpConnection connection);

    public delegate void OnSocketReConnected(TcpConnection connection);
}

//处理连接及收发的类
public class ClientHelper
{
    public Delegate.OnSocketConnected OnSocketConnected;

    public Delegate.OnSocketReConnected OnSocketReConnected;
    public Delegate.OnSocketDisconnected OnSocketDisconnected;

    public OnConnected OnConnectedFunc;
    public OnDisConnected OnDisConnectedFunc;
    public TcpConnection connection;
    public ConnStatus connStatus;
    public static Thread tRecvThread = null;
    public static Thread tSendThread = null;

    public string loginName = string.Empty;
    public string loginPWD = string.Empty;

    public DateTime connectTime = DateTime.Now;
    public DateTime opTime = DateTime.Now;

    public bool CreateNetwork()
    {
        OnSocketConnected =
            new Delegate.OnSocketConnected(
                OnSocketConnectedFunc);
        OnSocketReConnected =
            new Delegate.OnSocketReConnected(
                OnSocketReConnectedFunc);
        OnSocketDisconnected =
            new Delegate
                .OnSocketDisconnected(
                OnSocketDisconnectedFunc);

        // The threads are static, so calling this again stops the previous instance's threads
        // before new ones start: interrupted, each ends at its next Sleep. They are background
        // threads, so they never keep the process alive.
        if (tRecvThread != null)
        {
            tRecvThread.Interrupt();
        }
        tRecvThread = new Thread(RecvThread);
        tRecvThread.IsBackground = true;
        tRecvThread.Start();

        if (tSendThread != null)
        {
            tSendThread.Interrupt();
        }
        tSendThread = new Thread(SendThread);
        tSendThread.IsBackground = true;
        tSendThread.Start();

        return true;
    }

    /// <summary>
    /// Polls the shared connection field rather than owning one, so Connect and Disconnect can swap
    /// it at any time. The bare catch turns the Interrupt from a later CreateNetwork, or any
    /// exception thrown while receiving, into a silent end of this thread.
    /// </summary>
    public void RecvThread()
    {
        try
        {
            while (true)
            {
                // Reads the field once, so a Disconnect on another thread that nulls it between
                // the check and the call cannot cause a null reference here.
                TcpConnection conn = connection;
                if ((conn != null) && conn.IsValid())
                {
                    conn.ProcessReceive2();
                }

                Thread.Sleep(1);
            }
        }
        catch
        {
        }
    }

    public void SendThread()
    {
        try
        {
            while (true)
            {
                TcpConnection conn = connection;
                if ((conn != null) && conn.IsValid())
                {
                    conn.ProcessSend2();
                }

                Thread.Sleep(1);
            }
        }
        catch
        {
        }
    }

    //向服务器发起连接 
    public bool Connect(System.Net.EndPoint local, System.Net.EndPoint remote)
    {
        // Resets the status before the new connection exists. Both endpoints must be IPEndPoint
        // instances or the casts throw, and the method returns true without any check of its own.
        connStatus = ConnStatus.None;
        connection = new TcpConnection((System.Net.IPEndPoint) local, (System.Net.IPEndPoint) remote, this);
        connectTime = System.DateTime.Now;

        return true;
    }


    //与服务器断开连接
    public void Disconnect()
    {
        if (connection != null)
        {
            connection.Close();
            // Nulling the field is what stops both pump threads from touching the closed
            // connection.
            connection = null;
        }
    }

    private void OnSocketConnectedFunc(TcpConnection connection)
    {
        Debug.Log("void OnSocketConnectedFunc(TcpConnection connection)");
        if (OnConnectedFunc != null)
        {
            OnConnectedFunc();
        }
    }

    /// <summary>
    /// Holds back the game-level callback once CheckConnection has marked the status Closed, so a
    /// close requested by the game does not raise a disconnect.
    /// </summary>
    private void OnSocketDisconnectedFunc(TcpConnection connection)
    {
        if ((OnDisConnectedFunc != null) && (connStatus != ConnStatus.Closed)) //原因3：主动退出服务,避免少发游戏内的退出请求
        {
            OnDisConnectedFunc();
        }
    }

    private void OnSocketReConnectedFunc(TcpConnection connection)
    {
        Debug.Log("ReConnected ...");
    }

    private void OnReLoginFunc(int result, int accountID, int callback)
    {
    }

    //发送消息
    public void Send(LorbeVioBuffer buf)
    {
        if (connection != null)
        {
            connection.Send(buf);
        }
    }

    public delegate void OnConnected();

    public delegate void OnDisConnected();


    public void CheckConnection()
    {
        if (connection == null)
        {
            return;
        }

        // More than 10 timed-out pings (11 or more) while the socket still reports valid counts as
        // a dead link. OnDisConnectedFunc is then called here, after Disconnect has already nulled
        // the connection.
        if (GameNetWork.GetPingTimeOutCount() > 10 && connection.IsValid())
        {
            //ping 超时
            Disconnect();
            if (OnDisConnectedFunc != null)
            {
                OnDisConnectedFunc();
            }

            return;
        }

        if (connection.IsValid() && (connStatus == ConnStatus.Closeing))
        {
            // Status becomes Closed before Disconnect, so OnSocketDisconnectedFunc, if it fires
            // for this close, skips OnDisConnectedFunc.
            connStatus = ConnStatus.Closed;
            Disconnect();
            return;
        }

        // Reached only while the connection still exists.
        if (connection.CheckConnectFailed()) //通信超时
        {
            // A failed connect just closes and clears the connection; no game callback is raised
            // from this path.
            Disconnect();
        }
    }
}
