/*
 * Event data for a failed HTTP response: the numeric Status and the ResponseText, which
 * HttpRequest writes to the Unity log.
 */
using System;
using Zentanex.Unity.Communication.Client.Contracts;
using Zentanex.Unity.Communication.Client.Models;
using System.Net.Sockets;

namespace Zentanex.Unity.Communication.Client
{
    public class HttpResponseErrorEventArgs : EventArgs
    {
        public int Status
        {
            get;
            set;
        }

        public string ResponseText
        {
            get;
            set;
        }
    }
}
