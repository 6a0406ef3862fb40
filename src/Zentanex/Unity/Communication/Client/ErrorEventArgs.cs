/*
 * Event data carrying a text error Message; it holds no socket error code or HTTP status.
 */
using System;
using Zentanex.Unity.Communication.Client.Contracts;
using Zentanex.Unity.Communication.Client.Models;
using System.Net.Sockets;

namespace Zentanex.Unity.Communication.Client
{
    /// <summary>
    /// 表示错误通知哦事件参数
    /// </summary>
    public class ErrorEventArgs : EventArgs
    {

        /// <summary>
        /// 获取或设置错误消息
        /// </summary>
        public string Message
        {
            get;
            set;
        }
    }
}
