/*
 * Shared HTTP client that queues GET requests and starts them from the per-frame SceneUpdate
 * event. It limits how many run at once through the counters in ThreadManager. BeginGetHttpContent
 * only puts a request in the queue. On each update, finished requests are removed, disposed and
 * taken off the running count, and then queued requests start until the count reaches the maximum.
 * Each request stores its caller's callbacks, and onResponseUpdate and onResponseReturn forward to
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zentanex.Unity.Communication.Client.Contracts;
using Zentanex.Unity.Communication.Client.Models;
using Zentanex.Unity.Communication.Client.Internals;
using System.Collections;

namespace Zentanex.Unity.Communication.Client
{
    /// <summary>
    /// 表示一个HTTP连接接口
    /// </summary>
    public class HttpClient
    {
        /// <summary>
        /// 当前对象
        /// </summary>
        protected static HttpClient currentHttpClient;

        /// <summary>
        /// HTTP请求的集合
        /// </summary>
        protected List<HttpRequest> requests = new List<HttpRequest>();
        /// <summary>
        /// HTTP请求队列
        /// </summary>
        protected Queue requestQueue = new Queue();

        /// <summary>
        /// 构造函数
        /// </summary>
        protected HttpClient()
        {
            // Queued requests wait until CommunicationManager.Update or
            // UnityCommunicationManager.Update raises this event.
            CommunicationManager.SceneUpdate += new System.EventHandler(CommunicationManager_SceneUpdate);
        }

        /// <summary>
        /// 发生错误事件
        /// </summary>
        public event EventHandler<HttpResponseErrorEventArgs> Error;
        
        /// <summary>
        /// 创建实例
        /// </summary>
        /// <returns></returns>
        public static HttpClient CreateInstance()
        {
            // Only the first call builds the client and subscribes it to SceneUpdate; later calls
            // return the same object.
            if (currentHttpClient == null)
            {
                currentHttpClient = new HttpClient();
            }
            return currentHttpClient;

        }

        /// <summary>
        /// 在Update刷新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CommunicationManager_SceneUpdate(object sender, EventArgs e)
        {
            // ToList copies the finished requests into their own list, so removing them from
            // requests below does not disturb the query being read.
            List<HttpRequest> finishedRequests = (from request in requests
                                                  where request.Finished == true
                                                  select request).ToList();

            for (int i = 0; i < finishedRequests.Count; i++)
            {
                HttpRequest request = finishedRequests[i];
                requests.Remove(request);
                request.Dispose();
                // Undoes the increment made when this request started, which frees a slot for the
                // loop below.
                ThreadManager.CurrentThreadCount--;
            }

            // Example: with MaxThreadCount 10, 8 running and 5 queued, two requests start in this
            // update and three wait for a later one.
            while (ThreadManager.CurrentThreadCount < ThreadManager.MaxThreadCount && requestQueue.Count > 0)
            {
                HttpRequest request = requestQueue.Dequeue() as HttpRequest;
                // Passes the client's own forwarding handlers, which look up the callbacks stored
                // on the request; SendRequestAsync takes the return callback first.
                request.SendRequestAsync(onResponseReturn, onResponseUpdate);
                requests.Add(request);
                ThreadManager.CurrentThreadCount++;
            }
        }

        protected void onResponseUpdate(HttpResponse response)
        {
            // Forwarding is skipped when the caller gave no callback.
            if (response.Request.onResponseUpdate != null)
            {
                response.Request.onResponseUpdate(response);
            }
        }

        protected void onResponseReturn(HttpResponse response)
        {
            if (response.Request.onResponseReturn != null)
            {
                response.Request.onResponseReturn(response);
            }
        }

        /// <summary>
        /// 触发Error
        /// </summary>
        /// <param name="status"></param>
        /// <param name="responseText"></param>
        protected virtual void RaiseResponseError(int status, string responseText)
        {
            if (Error != null)
            {
                Error(this, new HttpResponseErrorEventArgs() { Status = status, ResponseText = responseText });
            }

        }

        /// <summary>
        /// Only queues the request; it is sent in a later SceneUpdate once a slot is free. Caller
        /// headers are added after the defaults, so passing a key already present, such as Host or
        /// Content-Type, makes Dictionary.Add throw.
        /// </summary>
        public HttpRequest BeginGetHttpContent(string url,Action<HttpResponse> onUpdateCallback, Action<HttpResponse> onReturnCallback,Dictionary<string,string> headers = null)
        {
            // With UseData false, HttpResponse.SetBufferedData never copies body bytes into Data,
            // so for these requests the body can only be reached through GetBufferedData in the
            // update callback.
            HttpRequest request = new HttpRequest()
            {
                Url = url,
                onResponseUpdate = onUpdateCallback,
                onResponseReturn = onReturnCallback,
                ResponseType = HttpResponseTypes.Bytes,
                Method = WebRequestMethods.Get,
                UseData = false,

            };
            if (headers != null)
            {
                foreach (var item in headers)
                {
                    request.Headers.Add(item.Key, item.Value);
                }
            }
            requestQueue.Enqueue(request);
            return request;
        }
    }
}
