/*
 * Describes one HTTP request, sends it over a SocketClient and builds the HTTP/1.1 text sent on
 * the wire. SendRequestAsync splits the URL into host and port, resolves the host to an IPv4
 * address, attaches handlers to the socket client's events and connects. Once connected, it
 * creates a new HttpResponse tied to this request and hands the request to the socket client to
 * send. The socket events then deliver partial responses, errors and completion, and set Finished
 * so HttpClient can dispose the request in its next update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Zentanex.Unity.Communication.Client.Contracts;
using System.Net.Sockets;
using System.Net;
using System.Text.RegularExpressions;
using System.IO;

namespace Zentanex.Unity.Communication.Client.Models
{
    public class HttpRequest : IDisposable,IMessage
    {
        /// <summary>
        /// 头集合开源访问的字段
        /// </summary>
        private Dictionary<string, string> headers;

        private SocketClient socketClient;

        private bool finished;

        protected HttpResponse response;

        public HttpRequest()
        {
            IsSendingMessage = false;
            finished = false;
            headers = new Dictionary<string, string>();
            // Field initializers run before this body, so this two-placeholder template (method,
            // path) replaces the empty start value, and ToArray fills it in later.
            requestLine = "{0} {1} HTTP/1.1";

            // ToArray overwrites Host and Content-Length from the URL and Data; Content-Type stays
            // unless the caller changes it.
            headers.Add("Content-Type", "application/x-www-form-urlencoded");
            headers.Add("Host", string.Empty);
            headers.Add("Content-Length", "0");
            // Each request subscribes to the static event here, and Dispose removes that
            // subscription.
            CommunicationManager.SceneUpdate += new EventHandler(SceneUpdate);
            socketClient = new SocketClient();
            Data = new byte[0];
        }

        private string requestLine = string.Empty;


        /// <summary>
        /// 获取或设置请求的URL
        /// </summary>
        public string Url
        {
            get;
            set;
        }

        /// <summary>
        /// 响应错误回调
        /// </summary>
        public Action<int> onResponseError
        {
            get;
            set;
        }

        /// <summary>
        /// 响应更新回调
        /// </summary>
        internal Action<HttpResponse> onResponseUpdate
        {
            get;
            set;
        }

        /// <summary>
        /// 响应完毕回调
        /// </summary>
        internal Action<HttpResponse> onResponseReturn
        {
            get;
            set;
        }

        /// <summary>
        /// 响应类型
        /// </summary>
        public HttpResponseTypes ResponseType
        {
            get;
            set;
        }

        /// <summary>
        /// 获取或设置HTTP请求的起始行
        /// </summary>
        /// <example>GET / HTTP/1.1</example>
        public string RequestLine
        {
            get { return requestLine; }
        }

        /// <summary>
        /// 获取URL请求的头集合
        /// </summary>
        public Dictionary<string, string> Headers
        {
            get { return headers; }
        }

        /// <summary>
        /// 获取或设置消息体
        /// </summary>
        public bool UseData
        {
            get;
            set;
        }
        /// <summary>
        /// 发送的数据
        /// </summary>
        public byte[] Data
        {
            get;
            set;
        }

        /// <summary>
        /// 获取或设置信息的方法
        /// </summary>
        public WebRequestMethods Method
        {
            get;
            set;
        }

        /// <summary>
        /// 是否请求完成
        /// </summary>
        public bool Finished
        {
            get { return finished; }
            set { finished = value; }
        }

        /// <summary>
        /// HTTP响应
        /// </summary>
        public HttpResponse Response
        {
            get { return response; }
        }

        /// <summary>
        /// 是否正在发送请求
        /// </summary>
        public bool IsSendingMessage
        {
            get;
            set;
        }

        /// <summary>
        /// 响应刷新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void SceneUpdate(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 发送HTTP请求
        /// </summary>
        public void SendRequestAsync(Action<HttpResponse> onResponseReturnCallback, Action<HttpResponse> onResponseUpdateCallback = null)
        {
            // Only plain http URLs are accepted, in any letter case; a null Url throws
            // NullReferenceException here.
            if (!Url.ToLower().StartsWith("http://"))
            {
                throw new Exception("url must start width \"http://\"");
            }

            //remove http://
            string[] tmps = Url.Remove(0, 7).Split('/');

            //得到主机名部分
            string addressPart = tmps[0];

            string address = string.Empty;
            IPAddress ipaddress;
            string portstring = string.Empty;
            if (addressPart.Contains(':'))
            {
                address = addressPart.Split(':')[0];
                portstring = addressPart.Split(':')[1];
            }
            else
            {
                address = addressPart;
                portstring = "80";
            }

            //check if ip
            if (Regex.IsMatch(address, @"\d{1,3}\.\d{1,3}\.\d{1,3}\.\d{1,3}"))
            {
                // A dotted-number host is parsed directly, with no DNS lookup.
                ipaddress = IPAddress.Parse(address);
            }
            else
            {
                try
                {
                    // Takes the first IPv4 address; First throws InvalidOperationException if DNS
                    // returns none, and a SocketException from the lookup is passed on.
                    ipaddress = Dns.GetHostAddresses(address).First(item => item.AddressFamily == AddressFamily.InterNetwork);
                }
                catch (SocketException ex)
                {
                    throw ex;
                }
            }

            // int.Parse throws FormatException for a port that is not numeric, such as an empty
            // one after a trailing colon.
            int port = int.Parse(portstring);

            // The handlers are attached before Connect, so a state change raised while connecting
            // still reaches them.
            socketClient.ConnectionStateChanged += (s, e) =>
            {
                if (socketClient.Connected)
                {
                    // A new response is created and linked back to this request, because
                    // HttpResponse.SetBufferedData reads Request.UseData.
                    response = new HttpResponse() { Request = this };

                    socketClient.SendHttpRequest(this);
                }
            };
            
            socketClient.HttpResponseErrorOccured += (s, e) =>
                {
                    UnityEngine.Debug.Log("Response error:" + e.Status + " " + e.ResponseText + "\n" + Url);
                    if (onResponseError != null)
                    {
                        // The error callback gets the status through
                        // CallbackUtil.Instance.UnityCall; Finished is set in any case, so
                        // HttpClient frees the slot.
                        CallbackUtil.Instance.UnityCall(onResponseError,true, e.Status);
                    }
                    finished = true;
                };

            socketClient.NewMessage += (s, e) =>
            {
                
                if (onResponseUpdateCallback != null)
                {
                    // The socket's response gets Request set to this request before it reaches the
                    // update callback, so HttpClient's forwarding can find the caller's callback.
                    HttpResponse httpResponse = e.Message;
                    httpResponse.Request = this;
                    onResponseUpdateCallback(httpResponse);
                }
            };
            socketClient.AllMessagesReceived += (s, e) =>
            {
                IsSendingMessage = false;
                // HttpClient watches Finished to know when to remove, dispose and uncount this
                // request.
                finished = true;
                if (onResponseReturnCallback != null)
                {
                    
                    // The completion callback receives the response created at connect time, not
                    // one carried in the event arguments.
                    CallbackUtil.Instance.UnityCall(onResponseReturnCallback, true, response);
                }
            };
            socketClient.Connect(ipaddress, port);
            // Set after Connect returns; completion clears it, and the error handler leaves it
            // unchanged.
            IsSendingMessage = true;
        }

        /// <summary>
        /// 将将消息对象序列化为字节数组
        /// </summary>
        /// <returns></returns>
        public byte[] ToArray()
        {
            string[] tmps = this.Url.Remove(0, 7).Split('/');
            string addressPart = tmps[0];
            string uri = Url.Remove(0, 7).Substring(addressPart.Length);
            if (uri == string.Empty) uri = "/";
            string method = string.Empty;

            switch (this.Method)
            {
                case WebRequestMethods.Post:
                    method = "POST";
                    break;
                case WebRequestMethods.Get:
                    method = "GET";
                    break;
                // Methods other than Post and Get leave method empty, so the request line starts
                // with a space.
                default:
                    break;
            }

            // This overwrites requestLine with the formatted line, so after the first call the
            // template is gone and a second ToArray keeps the first line.
            requestLine = string.Format(this.RequestLine, method, uri);

            // Host keeps any port from the URL, and Content-Length always matches Data, replacing
            // the default or caller values.
            this.Headers["Host"] = addressPart;
            this.Headers["Content-Length"] = this.Data.Length.ToString();

            MemoryStream stream = new MemoryStream();
            byte[] tmp = Encoding.UTF8.GetBytes(RequestLine + "\r\n");
            stream.Write(tmp, 0, tmp.Length);
            foreach (KeyValuePair<string, string> item in Headers)
            {
                // Each header is written as name:value with no space after the colon, in
                // dictionary enumeration order.
                tmp = Encoding.UTF8.GetBytes(item.Key + ":" + item.Value + "\r\n");
                stream.Write(tmp, 0, tmp.Length);
            }
            tmp = Encoding.UTF8.GetBytes("\r\n");
            stream.Write(tmp, 0, tmp.Length);
            // The body follows the blank line even for GET; with the default empty Data, nothing
            // is written.
            stream.Write(this.Data, 0, Data.Length);
            byte[] buffer = stream.ToArray();
            stream.Close();
            return buffer;
        }

        public void Dispose()
        {
            // Removes the constructor's subscription and tells the socket client to stop updating;
            // HttpClient calls this once Finished is set.
            CommunicationManager.SceneUpdate -= new EventHandler(SceneUpdate);
            socketClient.StopUpdates();
        }
    }
}
