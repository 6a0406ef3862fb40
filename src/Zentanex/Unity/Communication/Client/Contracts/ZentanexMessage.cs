/*
 * Turns a command message into a binary frame with a length prefix, and parses such a frame back
 * into properties. ToArray writes the command name, then, for each supported property, its key, a
 * one-byte type tag and its value. FillProperties is called from the base constructor that takes a
 * byte array, and reads the same layout until the stream ends. The two-byte length prefix is added
 * only when writing, so a buffer passed to the parsing constructor must start at the command name,
 * without the prefix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

namespace Zentanex.Unity.Communication.Client.Contracts
{
    public class ZentanexMessage : MessageBase
    {
        public ZentanexMessage()
        {

        }

        public ZentanexMessage(byte[] buffer)
            : base(buffer)
        {

        }

        /// <summary>
        /// 获取或设置命令名
        /// </summary>
        public string CommandName
        {
            get;
            set;
        }

        /// <summary>
        /// Throws when CommandName is null or empty, because every frame starts with it.
        /// </summary>
        public override byte[] ToArray()
        {
            //CommandName不能为空
            if (string.IsNullOrEmpty(CommandName))
            {
                throw new Exception(LanguageUtil.getText(new string[]{ "agreement_empty" }));
            }

            // BinaryWriter writes each string as a 7-bit-encoded length followed by UTF-8 bytes,
            // which is the form ReadString in FillProperties expects.
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(CommandName);

            foreach (KeyValuePair<string, object> item in Properties)
            {
                // Properties with any other value type, including null values, are skipped and
                // never reach the frame.
                if (!(item.Value is byte || item.Value is bool || item.Value is short || item.Value is int
                    || item.Value is long || item.Value is float || item.Value is double || item.Value is string))
                {
                    continue;
                }
                // FillProperties casts the tag byte written after the key to DataTypes, so the
                // numbers 0 to 7 here stand for byte, bool, short, int, long, float, double and
                // string in that order.
                writer.Write(item.Key);
                if (item.Value is byte)
                {
                    writer.Write((byte)0);
                    writer.Write((byte)item.Value);
                }
                else if (item.Value is bool)
                {
                    writer.Write((byte)1);
                    writer.Write((bool)item.Value);
                }
                else if (item.Value is short)
                {
                    writer.Write((byte)2);
                    writer.Write((short)item.Value);
                }
                else if (item.Value is int)
                {
                    writer.Write((byte)3);
                    writer.Write((int)item.Value);
                }
                else if (item.Value is long)
                {
                    writer.Write((byte)4);
                    writer.Write((long)item.Value);
                }
                else if (item.Value is float)
                {
                    writer.Write((byte)5);
                    writer.Write((float)item.Value);
                }
                else if (item.Value is double)
                {
                    writer.Write((byte)6);
                    writer.Write((double)item.Value);
                }
                else if (item.Value is string)
                {
                    writer.Write((byte)7);
                    writer.Write(item.Value.ToString());
                }
                else
                {
                }
            }
            // Example: CommandName "A" with no properties gives a 2-byte body (length 1, then
            // 'A'); on a little-endian machine the frame is 02 00 01 41.
            byte[] rst = stream.ToArray();
            stream.Close();
            writer.Close();
            // BitConverter writes the prefix in the machine's byte order as a short, which holds
            // body lengths up to 32767.
            byte[] head = BitConverter.GetBytes((short)rst.Length);
            byte[] buffer = head.Concat(rst).ToArray();
            return buffer;
        }

        protected override void FillProperties(byte[] buffer)
        {
            using (MemoryStream stream = new MemoryStream(buffer))
            {
                stream.Position = 0;
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    CommandName = reader.ReadString();
                    // Reads key, tag and value triples until the stream is used up; a truncated
                    // frame makes BinaryReader throw EndOfStreamException.
                    while (stream.Position != stream.Length)
                    {
                        string pname = reader.ReadString();
                        DataTypes ptype = (DataTypes)reader.ReadByte();

                        switch (ptype)
                        {
                            case DataTypes.BYTE:
                                // Dictionary.Add throws ArgumentException if the same key appears
                                // twice in one frame.
                                Properties.Add(pname, reader.ReadByte());
                                break;
                            case DataTypes.BOOL:
                                Properties.Add(pname, reader.ReadBoolean());
                                break;
                            case DataTypes.SHORT:
                                Properties.Add(pname , reader.ReadInt16());
                                break;
                            case DataTypes.INT:
                                Properties.Add(pname, reader.ReadInt32());
                                break;
                            case DataTypes.LONG:
                                Properties.Add(pname, reader.ReadInt64());
                                break;
                            case DataTypes.FLOAT:
                                Properties.Add(pname, reader.ReadSingle());
                                break;
                            case DataTypes.DOUBLE:
                                Properties.Add(pname, reader.ReadDouble());
                                break;
                            case DataTypes.STRING:
                                string str = reader.ReadString();
                                Properties.Add(pname, str);
                                break;
                            // An unknown tag adds nothing and consumes no value bytes, so reading
                            // goes on at the next byte as if a key started there.
                            default:
                                break;
                        }
                    }
                }

            }
        }
    }
}
