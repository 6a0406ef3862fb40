// Stand-in for the Unity engine: TextAsset, a text or binary file loaded from Resources.
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] m_bytes;
		string m_text;

		internal TextAsset(string name, byte[] bytes)
		{
			this.name = name;
			m_bytes = bytes;
		}

		public byte[] bytes
		{
			get { return m_bytes; }
		}

		// UTF-8 unless a byte order mark says otherwise; the mark is not part of the text.
		public string text
		{
			get
			{
				if (m_text == null)
				{
					using (StreamReader reader = new StreamReader(new MemoryStream(m_bytes), Encoding.UTF8, true))
						m_text = reader.ReadToEnd();
				}
				return m_text;
			}
		}

		public override string ToString()
		{
			return text;
		}
	}
}
