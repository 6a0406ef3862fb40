using System.Collections.Generic;

namespace Zentanex.Unity.Communication.Client.Contracts
{
    /// <summary>
    /// 表示消息的抽象基类
    /// </summary>
    public abstract class MessageBase : IMessage
    {
    
        /// <summary>
        /// 消息构造函数
        /// </summary>
        public MessageBase()
        {
            Properties = new Dictionary<string, object>();
        }

        /// <summary>
        /// 消息构造函数
        /// </summary>
        /// <param name="buffer">消息字节数组</param>
        public MessageBase(byte[] buffer)
        {
            Properties = new Dictionary<string, object>();
            FillProperties((byte[])buffer);
        }

        /// <summary>
        /// 获取或设置属性集
        /// </summary>
        public Dictionary<string, object> Properties
        {
            get;
            set;
        }

        /// <summary>
        /// 将消息对象属性序列化为字节数组
        /// </summary>
        /// <returns></returns>
        public abstract byte[] ToArray();

        /// <summary>
        /// 从字节数组中取得信息
        /// </summary>
        /// <param name="buffer"></param>
        protected abstract void FillProperties(byte[] buffer);
    }
}
