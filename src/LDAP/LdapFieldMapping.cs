/*
 * Maps one LDAP attribute to an ELO field, both written as XML attributes of fieldmapping and
 * empty by default. ToString renders the pair as attribute => field for display, and the
 * BindingList collection notifies bound views of edits.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
	[Serializable]
	[XmlRoot("fieldmapping")]
	public class LdapFieldMapping
	{
		private String m_ldapAttribute = String.Empty;
		private String m_eloField = String.Empty;

		public LdapFieldMapping()
		{
		}

		[XmlAttribute("ldapattribute")]
		public string LdapAttribute
		{
			get { return m_ldapAttribute; }
			set { m_ldapAttribute = value; }
		}

		[XmlAttribute("elofield")]
		public string EloField
		{
			get { return m_eloField; }
			set { m_eloField = value; }
		}

		public override string ToString()
		{
			return m_ldapAttribute + " => " + m_eloField;
		}
	}

	[Serializable]
	public class LdapFieldMappingCollection : BindingList<LdapFieldMapping>
	{
		public LdapFieldMappingCollection() {}
	}
}
