using System;

namespace Zentanex.Unity.Communication.Client.Models
{
    /// <summary>
    /// Link节点的简易类
    /// </summary>
    public class LinkInfo
    {
        /// <summary>
        /// 类的默认实例
        /// </summary>
        public LinkInfo()
        {

        }

        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get;
            set;
        }

        /// <summary>
        /// Uri
        /// </summary>
        public string Href
        {
            get;
            set;
        }
    }
}
