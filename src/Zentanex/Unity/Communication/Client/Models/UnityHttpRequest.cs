/*
 * HttpRequest subtype with an added internal slot for a callback that receives a Texture2D.
 */
using System;
using UnityEngine;

namespace Zentanex.Unity.Communication.Client.Models
{
    public class UnityHttpRequest : HttpRequest
    {
        /// <summary>
        /// 图片回调
        /// </summary>
        internal Action<Texture2D> ImageCallBack
        {
            get;
            set;
        }
    }
}
