/*
 * Static store for the limit on concurrent requests and the count of running ones. HttpClient
 * raises the count when a queued request starts and lowers it when a finished request is removed,
 * both inside its SceneUpdate handler.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zentanex.Unity.Communication.Client.Models;
using System.Net.Sockets;
using Zentanex.Unity.Communication.Client.Contracts;

namespace Zentanex.Unity.Communication.Client.Internals
{
    /// <summary>
    /// 线程管理器
    /// </summary>
    static class ThreadManager
    {
        /// <summary>
        /// www等待队列
        /// </summary>
        private static Queue<Action> waitForWWWQueue = new Queue<Action>();

        /// <summary>
        /// 最大线程数
        /// </summary>
        private static int maxThreadCount;

        /// <summary>
        /// 当前线程数量
        /// </summary>
        private static int currentThreadCount;

        static ThreadManager()
        {
            // Allows ten requests in flight by default. MaxThreadCount can change at any time;
            // setting it below the current count only stops new requests from starting until
            // enough finish.
            MaxThreadCount = 10;
            CurrentThreadCount = 0;
        }

        /// <summary>
        /// 最大线程数
        /// </summary>
        public static int MaxThreadCount
        {
            get { return ThreadManager.maxThreadCount; }
            set { ThreadManager.maxThreadCount = value; }
        }

        /// <summary>
        /// 当前线程数量
        /// </summary>
        public static int CurrentThreadCount
        {
            get { return ThreadManager.currentThreadCount; }
            set { ThreadManager.currentThreadCount = value; }
        }

        /// <summary>
        /// 发生http Get请求
        /// </summary>
        /// <param name="callback"></param>
        static void BeginGetWWW(Action callback)
        {
            ThreadManager.waitForWWWQueue.Enqueue(callback);
        }
    }
}
