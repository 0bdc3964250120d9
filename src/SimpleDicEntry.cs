/*
 * One key/value pair of SimpleDic, serialized as XML attributes. Both parts default to empty
 * strings, and changes raise no notification.
 */
using System;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
	[Serializable()]
	[XmlRoot("entry")]
	public class SimpleDicEntry
	{
		protected string m_key = string.Empty;
		protected string m_value = string.Empty;
		
		public SimpleDicEntry()
		{
		}
		
		public SimpleDicEntry(string key,string value)
		{
			m_key = key;
			m_value = value;
		}
		
		[XmlAttribute("key")]
		public string Key
		{
			get { return m_key; }
			set { m_key = value; }
		}

		[XmlAttribute("value")]
		public string Value
		{
			get { return m_value; }
			set { m_value = value; }
		}
	}
}
