/*
 * Event data carrying an HttpResponse, used when a whole HTTP response has been received.
 */
using System;
using Zentanex.Unity.Communication.Client.Contracts;
using Zentanex.Unity.Communication.Client.Models;

namespace Zentanex.Unity.Communication.Client
{
    /// <summary>
    /// 完成HTTP请求时所传递的事件参数
    /// </summary>
    public class AllMessageReceivedEventArgs : EventArgs
    {
        /// <summary>
        /// 消息
        /// </summary>
        public HttpResponse Message
        {
            get;
            set;
        }
    }
}
