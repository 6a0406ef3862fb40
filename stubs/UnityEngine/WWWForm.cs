// Stand-in for the Unity engine: WWWForm, fields for a POST (url-encoded, or multipart when it holds binary data).
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;

namespace UnityEngine
{
	public class WWWForm
	{
		sealed class BinaryField
		{
			public string name, fileName, mimeType;
			public byte[] contents;
		}

		readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();
		readonly List<BinaryField> m_binary = new List<BinaryField>();

		public void AddField(string fieldName, string value)
		{
			m_fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
		}

		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString());
		}

		public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
		{
			BinaryField f = new BinaryField();
			f.name = fieldName;
			f.contents = contents ?? new byte[0];
			f.fileName = fileName ?? "file.dat";
			f.mimeType = mimeType ?? "application/octet-stream";
			m_binary.Add(f);
		}

		// The body as it is sent.
		public byte[] data
		{
			// Each read builds the content anew, so with binary fields the multipart boundary
			// changes between reads. Unity fixes one boundary per form.
			get { return CreateContent().ReadAsByteArrayAsync().Result; }
		}

		internal HttpContent CreateContent()
		{
			if (m_binary.Count == 0)
				return new FormUrlEncodedContent(m_fields);
			MultipartFormDataContent multipart = new MultipartFormDataContent();
			foreach (KeyValuePair<string, string> kv in m_fields)
				multipart.Add(new StringContent(kv.Value), kv.Key);
			foreach (BinaryField f in m_binary)
			{
				ByteArrayContent part = new ByteArrayContent(f.contents);
				part.Headers.ContentType = MediaTypeHeaderValue.Parse(f.mimeType);
				multipart.Add(part, f.name, f.fileName);
			}
			return multipart;
		}
	}
}
