/*
 * Collects the raw bytes of an HTTP response as they arrive and parses the status line and headers
 * once the blank line ending the header block has been received. SetBufferedData appends to or
 * replaces the buffer and calls checkResponse; when the request has UseData set, it also gathers
 * body bytes into Data. GetBufferedData gives the current buffer to a reader once. After parsing,
 * the header bytes are cut from the buffer so it holds only body bytes, and header names are
 * stored in lower case so ContentLength can find them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using Zentanex.Unity.Communication.Client.Contracts;

namespace Zentanex.Unity.Communication.Client.Models
{
    /// <summary>
    /// 表示HTTP响应
    /// </summary>
    public class HttpResponse
    {
        /// <summary>
        /// 是否已响应
        /// </summary>
        protected bool isResponded;
        /// <summary>
        /// 头集合存储类
        /// </summary>
        private Dictionary<string, string> headers;
        /// <summary>
        /// 缓存的数据
        /// </summary>
        protected byte[] data;
        /// <summary>
        /// bufferedData holds bytes that GetBufferedData has not handed out yet; isBufferRead tells
        /// SetBufferedData whether to replace the buffer or append to it.
        /// </summary>
        protected byte[] bufferedData;
        protected bool isBufferRead = false;

        protected int status = 0;

        public HttpResponse()
        {

        }

        /// <summary>
        /// HTTP响应是否OK
        /// </summary>
        public bool IsResponseOK
        {
            // True once the headers are parsed; it does not check the status, because
            // checkResponse throws for any status other than 200 or 206.
            get { return isResponded; }
        }

        /// <summary>
        /// 获取或设置请求头名称
        /// </summary>
        public Dictionary<string, string> Headers
        {
            get { return headers; }
            set { headers = value; }
        }

        /// <summary>
        /// -1 means unknown; a parsed value of 0 is not cached, so it is parsed again on each read.
        /// </summary>
        long contentLen = -1;

        /// <summary>
        /// ContentLength of Content
        /// </summary>
        public long ContentLength
        {
            get
            {
                if (contentLen > 0)
                {
                    return contentLen;
                }
                // Headers is null until the headers are parsed, so reading this earlier throws.
                // Content-Length is used only when there is no Content-Range; for a range response
                // the total after the slash is used, so "bytes 0-99/5000" gives 5000.
                if (Headers.ContainsKey("content-length") && !Headers.ContainsKey("content-range"))
                {
                    string len = Headers["content-length"];
                    contentLen = long.Parse(len);
                }
                else if (Headers.ContainsKey("content-range"))
                {
                    string len = Headers["content-range"];
                    contentLen = long.Parse(len.Split("/".ToCharArray())[1]);
                }
                return contentLen;
            }
        }
        
        /// <summary>
        /// 原始数据
        /// </summary>
        public byte[] Data
        {
            get
            {
                // Data stays null until the headers are parsed, and stays null afterwards too when
                // the request has UseData false.
                if (!isResponded)
                    return null;
                return this.data;
            }

            private set
            {
                this.data = value;
            }
        }

        /// <summary>
        /// 获取正文对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T GetData<T>() where T : IResponseMessage, new()
        {
            T rst = new T();
            // FillData gets Data as it is, which is null before parsing or when UseData is off.
            rst.FillData(this.Data);
            return rst;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public byte[] GetBufferedData()
        {
            // A second read with no new data in between returns null, so each chunk is handed out
            // only once.
            if (this.isBufferRead)
                bufferedData = null;

            this.isBufferRead = true;

            return bufferedData;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public void SetBufferedData(byte[] value)
        {
            // After a read, new bytes replace the buffer; before any read they are appended.
            // Example: 3 bytes then 2 bytes with no read in between leave 5 bytes, while a read in
            // between leaves only the 2.
            if (isBufferRead)
            {
                bufferedData = value;
            }
            else if (bufferedData == null)
            {
                bufferedData = value;
            }
            else
            {
                byte[] tmp = new byte[bufferedData.Length + value.Length];
                bufferedData.CopyTo(tmp, 0);
                value.CopyTo(tmp, bufferedData.Length);
                bufferedData = tmp;
            }

            // Records whether these bytes arrived after the headers had already been parsed.
            bool wasResponded = isResponded;
            checkResponse();
            if (Request.UseData && isResponded)
            {
                // On the call that completes the headers, bufferedData has the headers already
                // stripped and holds the first body bytes. On later calls only the new chunk is
                // new body, because bufferedData may still hold earlier body bytes that were not
                // read.
                byte[] chunk = wasResponded ? value : bufferedData;
                if (data == null)
                {
                    data = chunk;
                }
                else
                {
                    this.data = data.Concat(chunk).ToArray();
                }
            }
            // Marks the buffer as unread, so the next GetBufferedData call returns it.
            isBufferRead = false;
        }

        private void checkResponse()
        {
            // Parses only until the headers are found; after that the buffer holds body data and
            // must not be parsed again.
            if (isResponded || bufferedData == null)
                return;

            // headEnd is found in the decoded text and then used as a byte offset into
            // bufferedData, which lines up as long as the header text is ASCII.
            string tmpString = Encoding.UTF8.GetString(bufferedData);
            TextReader tr = new StringReader(tmpString.Substring(0,tmpString.Length));
            string statusLine = tr.ReadLine();
            if (statusLine == null)
                throw new HttpResponseException(HttpResponseException.BAD_RESPONSE);
            // Example: "HTTP/1.1 206 Partial Content" gives status 206. The status is checked on
            // the first chunk, before the headers are complete.
            this.status = int.Parse(statusLine.Split(' ')[1]);
            if (this.status != 200 && this.status != 206)
                throw new HttpResponseException(HttpResponseException.RESPONSE_NOT_OK);
            int headEnd = tmpString.IndexOf("\r\n\r\n");
            // While no blank line has arrived, the method returns and waits for more bytes, unless
            // the decoded text is longer than 102400 characters, which counts as a bad response.
            if (tmpString.Length > 1024 * 100 && headEnd < 0)
            {
                throw new HttpResponseException(HttpResponseException.BAD_RESPONSE);
            }
            if (headEnd < 0)
            {
                this.isResponded = false;
                return;
            }
            // Drops the header block and its four-byte CRLFCRLF end. Example: headers ending at
            // byte 120 of a 300-byte buffer leave 300 - 120 - 4 = 176 body bytes.
            byte[] realdata = new byte[bufferedData.Length - headEnd - 4];
            Array.Copy(bufferedData, headEnd + 4, realdata, 0, realdata.Length);
            bufferedData = realdata;

            tr.Dispose();
            tr = new StringReader(tmpString.Substring(0, headEnd));
            // Skips the status line, so only header lines are stored.
            statusLine = tr.ReadLine();
            this.Headers = new Dictionary<string, string>();
            while ((statusLine = tr.ReadLine()) != null)
            {
                int sep = statusLine.IndexOf(':');
                if (sep < 0)
                    continue;
                // Names are trimmed and lower-cased; when a name repeats, the last value wins.
                Headers[statusLine.Substring(0, sep).Trim().ToLower()] = statusLine.Substring(sep + 1).Trim();
            }
            isResponded = true;
        }

        /// <summary>
        /// 返回状态码
        /// </summary>
        public int Status
        {
            get { return status; }
        }

        /// <summary>
        /// 请求
        /// </summary>
        public HttpRequest Request
        {
            get;
            set;
        }

        /// <summary>
        /// 正文字符串
        /// </summary>
        public string StringContent
        {
            // Throws when Data is null, that is before the headers are parsed or when UseData is
            // off.
            get { return Encoding.UTF8.GetString(Data); }
        }
    }
}
