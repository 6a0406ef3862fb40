/*
 * Holds a result with a success flag, a message and optional extra data, and converts it to and
 * from a binary layout: a bool, a length-prefixed string, a four-byte size, then that many bytes
 * that BinaryFormatter produced from AdditionalData. A size of zero means there is no extra data,
 * and Create then leaves AdditionalData null.
 */
using System;
using System.Linq;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Zentanex.Unity.Communication.Client.Models
{
    /// <summary>
    /// 表示通用结果信息
    /// </summary>
    [SerializableAttribute]
    public class ResultInfo
    {

        /// <summary>
        /// 无参构造函数
        /// </summary>
        public ResultInfo()
        {
            // Message starts empty because ToArray writes it with BinaryWriter.Write(string),
            // which throws on null.
            this.Message = string.Empty;
        }

        /// <summary>
        /// 用byte数组构造ResultInfo
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public static ResultInfo Create(byte[] buffer)
        {
            MemoryStream stream = new MemoryStream(buffer);
            BinaryReader reader = new BinaryReader(stream);
            ResultInfo result = new ResultInfo();
            result.OperationDone = reader.ReadBoolean();
            result.Message = reader.ReadString();

            // This is the size ToArray wrote; zero means AdditionalData was null.
            int addsize = reader.ReadInt32();
            if (addsize != 0)
            {
                byte[] bufferAdd = new byte[addsize];
                reader.Read(bufferAdd, 0, addsize);
                BinaryFormatter bf = new BinaryFormatter();
                MemoryStream ms = new MemoryStream(bufferAdd);
                result.AdditionalData = bf.Deserialize(ms);
                ms.Close();
            }

            stream.Close();
            reader.Close();
            // This clears only the local parameter, not the caller's array.
            buffer = null;
            return result;
        }

        /// <summary>
        /// 获取或设置结果是否成功
        /// </summary>
        public bool OperationDone
        {
            get;
            set;
        }

        /// <summary>
        /// 获取或设置结果消息
        /// </summary>
        public string Message
        {
            get;
            set;
        }

        /// <summary>
        /// 获取或设置额外的数据
        /// </summary>
        public object AdditionalData
        {
            get;
            set;
        }

        /// <summary>
        /// 将对象序列化为字节数组
        /// </summary>
        /// <returns></returns>
        public byte[] ToArray()
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(OperationDone);
            writer.Write(Message);
            if (AdditionalData == null)
            {
                // The literal 0 picks the int overload, which writes the four-byte zero size that
                // Create checks.
                writer.Write(0);
            }
            else
            {
                MemoryStream tmpstream = new MemoryStream();
                BinaryFormatter bf = new BinaryFormatter();
                bf.Serialize(tmpstream, AdditionalData);
                byte[] bufferAdd = tmpstream.ToArray();
                tmpstream.Close();
                // Example: a 40-byte serialized object is written as the int 40 followed by those
                // 40 bytes, so Create reads exactly that block.
                writer.Write(bufferAdd.Length);
                writer.Write(bufferAdd);
            }

            byte[] buffer = stream.ToArray();
            stream.Close();
            writer.Close();
            return buffer;
        }
    }
}
