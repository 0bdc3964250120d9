/*
 * Describes one organisational unit by its distinguished name, with a filter string and a
 * recursive flag, all stored as XML attributes of orgunit. Recursive starts true, so an entry
 * without that attribute deserializes as recursive; ToString shows the distinguished name.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
	[Serializable]
	[XmlRoot("orgunit")]
	public class LdapOrgUnitEntry
	{
		private String m_distinguishedName = String.Empty;
		private String m_filter = String.Empty;
		private bool m_recursive = true;

		public LdapOrgUnitEntry()
		{
		}

		[XmlAttribute("dn")]
		public string DistinguishedName
		{
			get { return m_distinguishedName; }
			set { m_distinguishedName = value; }
		}

		[XmlAttribute("filter")]
		public string Filter
		{
			get { return m_filter; }
			set { m_filter = value; }
		}

		[XmlAttribute("recursive")]
		public bool Recursive
		{
			get { return m_recursive; }
			set { m_recursive = value; }
		}

		public override string ToString()
		{
			return m_distinguishedName;
		}
	}

	[Serializable]
	public class LdapOrgUnitCollection : BindingList<LdapOrgUnitEntry>
	{
		public LdapOrgUnitCollection() {}
	}
}
