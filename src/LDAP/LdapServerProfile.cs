/*
 * Settings for one LDAP server: a display name, a host, a credential reference, the attribute used
 * as primary key, an extra filter, two group names, and lists of organisational units and group
 * mappings. Every setter raises a change notification through the inherited RaisePropertyChanged,
 * so bound editors update on each assignment. Elements are serialized under lowercase names, with
 * the lists wrapped in orgunits and groupmappings.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
    [Serializable()]
	public class LdapServerProfile : CloningBase<LdapServerProfile>
	{

		/** Declarations ********************************************/
		private String m_name = String.Empty;
		private String m_server = String.Empty;

		/// <summary>
		/// Null by default, unlike the string fields around it, which start empty.
		/// </summary>
		private string m_credentialId = null;
		/// <summary>
		/// Defaults to SamAccountName when the profile does not name a key.
		/// </summary>
		private LdapPrimaryKeyField m_primaryKey = LdapPrimaryKeyField.SamAccountName;
		private String m_additionalFilter = String.Empty;
		private String m_domainUsersGroup = String.Empty;
		private String m_domainAdminsGroup = String.Empty;

		private LdapOrgUnitCollection m_orgUnits = new LdapOrgUnitCollection();
		private LdapGroupMappingCollection m_groupMappings = new LdapGroupMappingCollection();


		public LdapServerProfile()
		{

		}
		
		/*********************** Properties ******************************/

		[XmlElement("name")]
		public string Name
		{
			get { return m_name; }
			set 
			{ 
				m_name = value;
				RaisePropertyChanged("Name");
			}
		}

		[XmlElement("server")]
		public string Server
		{
			get { return m_server; }
			set { m_server = value;
			RaisePropertyChanged("Server");
			}
		}

		[XmlElement("credentialid")]
		public string CredentialId
		{
			get { return m_credentialId; }
			set
			{
				m_credentialId = value;
				RaisePropertyChanged("CredentialId");
			}
		}

		[XmlElement("primarykey")]
		public LdapPrimaryKeyField PrimaryKey
		{
			get { return m_primaryKey; }
			set 
			{ 
				m_primaryKey = value;
				RaisePropertyChanged("PrimaryKey");
			}
		}

		[XmlElement("additionalfilter")]
		public string AdditionalFilter
		{
			get { return m_additionalFilter; }
			set 
			{ 
				m_additionalFilter = value;
				RaisePropertyChanged("AdditionalFilter");
			}
		}

		[XmlElement("domainusersgroup")]
		public string DomainUsersGroup
		{
			get { return m_domainUsersGroup; }
			set 
			{ 
				m_domainUsersGroup = value;
				RaisePropertyChanged("DomainUsersGroup");
			}
		}

		[XmlElement("domainadminsgroup")]
		public string DomainAdminsGroup
		{
			get { return m_domainAdminsGroup; }
			set 
			{ 
				m_domainAdminsGroup = value;
				RaisePropertyChanged("DomainAdminsGroup");
			}
		}

		[XmlArray("orgunits")]
		[XmlArrayItem("orgunit")]
		public LdapOrgUnitCollection OrgUnits
		{
			get{ return m_orgUnits; }
			// Replacing the list raises a notification, but edits inside the existing list go
			// through the BindingList's own ListChanged instead.
			set 
			{ 
				m_orgUnits = value;
				RaisePropertyChanged("OrgUnits");
			}
		}

		[XmlArray("groupmappings")]
		[XmlArrayItem("groupmapping")]
		public LdapGroupMappingCollection GroupMappings
		{
			get { return m_groupMappings; }
			set 
			{ 
				m_groupMappings = value;
				RaisePropertyChanged("GroupMappings");
			}
		}

		/// <summary>
		/// Falls back from name to server to the fixed label "LDAP server", so an empty profile
		/// still shows text in lists.
		/// </summary>
		public override string ToString()
		{
			if (!String.IsNullOrEmpty(m_name)) return m_name;
			return String.IsNullOrEmpty(m_server) ? "LDAP server" : m_server;
		}
	}

	/// <summary>
	/// As a BindingList, it lets a list control show profiles and reflect additions and removals.
	/// </summary>
	[Serializable]
	public class LdapServerProfileCollection : BindingList<LdapServerProfile>
	{
		public LdapServerProfileCollection() {}
	}
}
