using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Zentanex.Unity.Communication.Client.Models;

namespace Zentanex.Unity.Communication.Client
{
    /// <summary>
    /// 基于C#原生Socket的客户端
    /// </summary>
    public class SocketClient : IDisposable
    {
        /// <summary>
        /// 客户端Socket对象
        /// </summary>
        Socket clientSocket;
        /// <summary>
        /// 发起请求
        /// </summary>
        protected HttpRequest request;
        /// <summary>
        /// 连接回调
        /// </summary>
        Action connectedCallback;
        /// <summary>
        /// 协议转换后的消息缓冲区
        /// </summary>
        Queue messageQueue = new Queue();
        /// <summary>
        /// 发送消息异步参数对象
        /// </summary>
        SocketAsyncEventArgs sendArgs = new SocketAsyncEventArgs();
        /// <summary>
        /// 接收消息异步参数对象
        /// </summary>
        SocketAsyncEventArgs receiveArgs = new SocketAsyncEventArgs();
        /// <summary>
        /// 响应连接异步参数对象
        /// </summary>
        SocketAsyncEventArgs connectArgs = new SocketAsyncEventArgs();
        /// <summary>
        /// 数据接收缓冲区
        /// </summary>
        byte[] receiveBuffer = new byte[1024];

        /// <summary>
        /// 初始化实例
        /// </summary>
        internal SocketClient()
        {
            // Init must run in the constructor so the send handler and the scene-update
            // subscription exist before any Connect or SendHttpRequest call.
            Init();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void Init()
        {
            this.clientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            // The send handler is attached once here; connect and receive handlers are attached
            // later, in Connect and StartListen.
            this.sendArgs.Completed += sendArg_Completed;
            //订阅全局Update事件
            CommunicationManager.SceneUpdate += new EventHandler(CommunicationManager_SceneUpdate);
        }

        /// <summary>
        /// 连接至指定的主机
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        public void Connect(IPAddress ip, int port)
        {
            // Each Connect call adds another handler, so calling Connect twice on one instance
            // runs connectArgs_Completed twice per completion.
            this.connectArgs.Completed += connectArgs_Completed;
            this.connectArgs.RemoteEndPoint = new IPEndPoint(ip, port);
            // A synchronous completion (ConnectAsync returns false) raises no Completed event, so
            // it is handed to connectArgs_Completed here.
            if (!this.clientSocket.ConnectAsync(connectArgs))
                connectArgs_Completed(this, connectArgs);
        }

        /// <summary>
        /// 与目前主机断开连接
        /// </summary>
        public void Disconnect()
        {
            this.clientSocket.Close();
        }

        /// <summary>
        /// 异步连接请求完成时的回调
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void connectArgs_Completed(object sender, SocketAsyncEventArgs e)
        {
            // Listening starts only after a successful connect; on failure the error is raised
            // first, then the socket is closed.
            if (e.SocketError == SocketError.Success)
            {
                if (ConnectionStateChanged != null)
                {
                    ConnectionStateChanged(this,new EventArgs());
                }
                StartListen();
            }
            else
            {
                RaiseSocketError(e.SocketError);
                Disconnect();
            }
        }

        /// <summary>
        /// 引擎window.update通过此事件传递,可以执行一些需要引擎线程调度的方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void CommunicationManager_SceneUpdate(object sender, EventArgs e)
        {
            // Messages are delivered on the engine thread, not the socket thread; with no
            // NewMessage subscriber they stay queued until one subscribes.
            while (messageQueue.Count != 0 && NewMessage != null)
            {
                var m = messageQueue.Dequeue();
                this.NewMessage(this, new NewSocketMessageEventArgs { Message = m as HttpResponse });
            }
        }

        /// <summary>
        /// Stops the per-frame delivery; the frame running now still delivers what is queued.
        /// </summary>
        internal void StopUpdates()
        {
            CommunicationManager.SceneUpdate -= new EventHandler(CommunicationManager_SceneUpdate);
        }

        /// <summary>
        /// 开始监听目前的socket连接
        /// </summary>
        private void StartListen()
        {
            // StartListen adds a receive handler each time it runs, so it must run at most once
            // per instance.
            receiveArgs.Completed += onMessageReceived;
            receiveArgs.SetBuffer(receiveBuffer, 0, receiveBuffer.Length);
            this.doNextMessageReceiving();
        }

        /// <summary>
        /// 执行接下来的消息接收请求
        /// </summary>
        private void doNextMessageReceiving()
        {
            // When ReceiveAsync returns false the data is already in receiveArgs and no Completed
            // event follows, so it is read on a pool thread (a recursive call could overflow the
            // stack on a long download).
            if (!clientSocket.ReceiveAsync(receiveArgs))
            {
                System.Threading.ThreadPool.QueueUserWorkItem(delegate { onMessageReceived(this, receiveArgs); });
            }
        }

        /// <summary>
        /// 接收到新消息时的回调
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void onMessageReceived(object sender, SocketAsyncEventArgs e)
        {
            if (e.SocketError!=SocketError.Success)
            {
                RaiseSocketError(e.SocketError);
                Disconnect();
                return;
            }
            // Zero bytes transferred means the peer closed the connection, which ends the exchange
            // and closes the socket.
            if (e.BytesTransferred > 0)
            {
                //将接收到的Buffer按照实际情况赋值
                byte[] buffer = new byte[e.BytesTransferred];
                // Only the bytes actually received are copied, e.g. 300 of the 1024-byte buffer.
                Array.Copy(e.Buffer, buffer, buffer.Length);
                try
                {
                    //获取到HTTP响应的C#对象
                    request.Response.SetBufferedData(buffer);
                }
                catch (HttpResponseException ex)
                {
                    // On a malformed response the error is reported with the status parsed so far,
                    // and receiving stops.
                    RaiseHttpResponseError(new HttpResponseErrorEventArgs { Status = request.Response.Status, ResponseText = ex.Content });
                    Disconnect();
                    return;
                }

                //HTTP协议层验证
                if (request.Response.IsResponseOK && messageQueue.Count < 1)
                {
                    //验证成功,添加到消息队列等待应用层
                    this.messageQueue.Enqueue(request.Response);
                }
                //执行接下来的接收过程
                this.doNextMessageReceiving();
            }
            else
            {
                onAllMessageReceived();
            }
        }

        /// <summary>
        /// 所有消息接收完毕
        /// </summary>
        private void onAllMessageReceived()
        {
            if (AllMessagesReceived != null)
            {
                this.AllMessagesReceived(this, new AllMessageReceivedEventArgs());
            }
            // The socket closes after all data has arrived, so each client carries a single HTTP
            // exchange.
            this.Disconnect();
        }

        /// <summary>
        /// 发送Http请求
        /// </summary>
        /// <param name="request"></param>
        public void SendHttpRequest(HttpRequest request)
        {
            // The request is kept so that received bytes can be fed to its Response.
            this.request = request;
            this.SendMessage(request.ToArray());
        }

        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="buffer"></param>
        protected void SendMessage(byte[] buffer)
        {
            this.sendArgs.SetBuffer(buffer, 0, buffer.Length);
            //检查链接状态后通过异步SocketAsyncEventArgs对象发送数据
            if(clientSocket.Connected)
            {
                clientSocket.SendAsync(sendArgs);
            }
        }

        /// <summary>
        /// 发送消息完成回调
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void sendArg_Completed(object sender, SocketAsyncEventArgs e)
        {
            if (e.SocketError != SocketError.Success)
            {
                RaiseSocketError(e.SocketError);
                this.Disconnect();
            }
        }

        /// <summary>
        /// 发生Socket异常
        /// </summary>
        /// <param name="error"></param>
        private void RaiseSocketError(SocketError error)
        {
            if (this.SocketErrorOccured != null)
            {
                this.SocketErrorOccured(this, new SocketErrorEventArgs{ SocketError=error});
            }
        }

        /// <summary>
        /// 发生Http响应错误
        /// </summary>
        /// <param name="e"></param>
        void RaiseHttpResponseError(HttpResponseErrorEventArgs e)
        {
            if (HttpResponseErrorOccured != null)
            {
                this.HttpResponseErrorOccured(this, e);
            }
        }

        #region 属性
        /// <summary>
        /// 是否连接
        /// </summary>
        public bool Connected
        {
            get 
            {
                if (clientSocket == null)
                {
                    return false;
                }
                else
                {
                    return clientSocket.Connected;
                }
            }
        }

        /// <summary>
        /// 客户端消息队列
        /// </summary>
        public Queue Message
        {
            get { return messageQueue; }
        }
        #endregion

        #region 事件

        /// <summary>
        /// 连接状态改变事件
        /// </summary>
        public event EventHandler ConnectionStateChanged;
        /// <summary>
        /// 客户端有新消息时的事件
        /// </summary>
        public event EventHandler<NewSocketMessageEventArgs> NewMessage;
        /// <summary>
        /// 所有的消息被接收完毕时的事件
        /// </summary>
        public event EventHandler<AllMessageReceivedEventArgs> AllMessagesReceived;
        /// <summary>
        /// 发生Socket异常时的事件
        /// </summary>
        public event EventHandler<SocketErrorEventArgs> SocketErrorOccured;
        /// <summary>
        /// 发生Http响应错误的事件
        /// </summary>
        public event EventHandler<HttpResponseErrorEventArgs> HttpResponseErrorOccured;

        #endregion

        #region IDisposable 成员
        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // The socket is closed before its async argument objects are disposed; the queue is
            // then set to null, so this instance cannot be used after Dispose, and the engine's
            // update no longer reaches it.
            this.StopUpdates();
            this.Disconnect();
            this.connectArgs.Dispose();
            this.sendArgs.Dispose();
            this.receiveArgs.Dispose();

            this.receiveBuffer = null;
            this.messageQueue.Clear();
            this.messageQueue = null;

            GC.Collect();
        }
        #endregion
    }
}
