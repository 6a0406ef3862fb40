/*
 * Event data for a partial response; HttpRequest sets Message.Request to itself before passing
 * Message to its update callback.
 */
using System;
using Zentanex.Unity.Communication.Client.Contracts;
using Zentanex.Unity.Communication.Client.Models;

namespace Zentanex.Unity.Communication.Client
{
    /// <summary>
    /// 收到新的消息时的事件参数
    /// </summary>
    public class NewSocketMessageEventArgs : EventArgs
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
