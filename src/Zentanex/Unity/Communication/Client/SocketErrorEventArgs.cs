/*
 * Event data carrying the System.Net.Sockets SocketError code of a failed socket operation.
 */
using System;
using Zentanex.Unity.Communication.Client.Contracts;
using Zentanex.Unity.Communication.Client.Models;
using System.Net.Sockets;

namespace Zentanex.Unity.Communication.Client
{
    public class SocketErrorEventArgs : EventArgs
    {
        /// <summary>
        /// Socket错误类型
        /// </summary>
        public SocketError SocketError
        {
            get;
            set;
        }
    }
}
