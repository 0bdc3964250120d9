/*
 * XML-serializable pair of name and pattern, both stored as attributes of an externaldirectory
 * element and empty by default. The BindingList collection raises change notifications for bound
 * lists, and ToString shows the name.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
	[Serializable]
	[XmlRoot("externaldirectory")]
	public class LdapExternalDirectoryEntry
	{
		private String m_name = String.Empty;
		private String m_pattern = String.Empty;

		public LdapExternalDirectoryEntry()
		{
		}

		[XmlAttribute("name")]
		public string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		[XmlAttribute("pattern")]
		public string Pattern
		{
			get { return m_pattern; }
			set { m_pattern = value; }
		}

		public override string ToString()
		{
			return m_name;
		}
	}

	[Serializable]
	public class LdapExternalDirectoryCollection : BindingList<LdapExternalDirectoryEntry>
	{
		public LdapExternalDirectoryCollection() {}
	}
}
