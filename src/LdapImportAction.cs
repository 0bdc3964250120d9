/*
 * Settings for an LDAP directory import action: server profiles, field mappings and external
 * directories, plus onboarding and offboarding switches and a few scalar limits. Each setter
 * stores the value and calls the base Action's RaisePropertyChanged with the property name. The
 * XML attributes give the element names used in serialization, and JavaClassName carries the Java
 * class name tied to this action.
 */
using System;
using System.Xml.Serialization;

using Belveza.Forms.Attributes;

namespace Belveza.Ftp4Elo.Configuration {
	[Serializable]
	[JavaClassName("eu.belveza.ftp4elo.activeimport.ldap.LdapImportAction")]
	public class LdapImportAction : Action {
		/// <summary>
		/// The three collections start empty rather than null. Their setters replace the whole
		/// collection reference, so a deserialized or assigned list replaces the default one.
		/// </summary>
		private LdapServerProfileCollection m_servers					= new LdapServerProfileCollection();
		private LdapFieldMappingCollection m_fieldMappings				= new LdapFieldMappingCollection();
		private LdapExternalDirectoryCollection m_externalDirectories	= new LdapExternalDirectoryCollection();
		private bool m_onboarding										= false;
		private bool m_offboarding										= false;
		/// <summary>
		/// These defaults apply when the XML has no element for the value: a group name, the prefix
		/// "X_" and a change limit of 300.
		/// </summary>
		private string m_applicationUsersGroup							= "EloApplicationUsers";
		private string m_lockUserPrefix									= "X_";
		private int? m_maxChangesCount									= 300;

		[XmlArray("servers")]
		[XmlArrayItem("server")]
		public LdapServerProfileCollection Servers {
			set { m_servers = value; RaisePropertyChanged("Servers"); }
			get { return m_servers; }
		}

		[XmlArray("fieldmappings")]
		[XmlArrayItem("fieldmapping")]
		public LdapFieldMappingCollection FieldMappings {
			set { m_fieldMappings = value; RaisePropertyChanged("FieldMappings"); }
			get { return m_fieldMappings; }
		}

		[XmlArray("externaldirectories")]
		[XmlArrayItem("externaldirectory")]
		public LdapExternalDirectoryCollection ExternalDirectories {
			set { m_externalDirectories = value; RaisePropertyChanged("ExternalDirectories"); }
			get { return m_externalDirectories; }
		}

		[XmlElement("onboarding")]
		public bool Onboarding {
			set { m_onboarding = value; RaisePropertyChanged("Onboarding"); }
			get { return m_onboarding; }
		}

		[XmlElement("offboarding")]
		public bool Offboarding {
			set { m_offboarding = value; RaisePropertyChanged("Offboarding"); }
			get { return m_offboarding; }
		}

		[XmlElement("applicationusersgroup")]
		public string ApplicationUsersGroup {
			set { m_applicationUsersGroup = value; RaisePropertyChanged("ApplicationUsersGroup"); }
			get { return m_applicationUsersGroup; }
		}

		[XmlElement("lockuserprefix")]
		public string LockUserPrefix {
			set { m_lockUserPrefix = value; RaisePropertyChanged("LockUserPrefix"); }
			get { return m_lockUserPrefix; }
		}

		[XmlElement("maxchangescount")]
		public int? MaxChangesCount {
			set { m_maxChangesCount = value; RaisePropertyChanged("MaxChangesCount"); }
			get { return m_maxChangesCount; }
		}

		public override string ToString() {
			return "AD/LDAP import";
		}
	}
}
