/*
 * Describes a CMIS repository connection: endpoint, repository id, binding, authentication
 * provider class and password. Each setter calls RaisePropertyChanged. The password is held in
 * encrypted form using Belveza.Security.Utils and decrypted only when read through Password.
 */
using System;
using System.Xml.Serialization;
using Belveza.Security;

namespace Belveza.Ftp4Elo.Configuration
{
	[Serializable]
	[XmlRootAttribute("cmisrepository")]
	public class CmisRepository : RepositoryBase
	{
		private string m_endpointUrl;
		private string m_repositoryId;
		private string m_binding = "AtomPub";
		private string m_password;
		private string m_authenticationProviderClass;

		/// <summary>
		/// Sets the base repository type to "CMIS" on construction, and the binding defaults to
		/// "AtomPub".
		/// </summary>
		public CmisRepository()
		{
			m_type = "CMIS";
		}

		[XmlElement("endpointurl")]
		public string EndpointUrl
		{
			get { return m_endpointUrl; }
			set
			{
				m_endpointUrl = value;
				RaisePropertyChanged("EndpointUrl");
			}
		}

		[XmlElement("repositoryid")]
		public string RepositoryId
		{
			get { return m_repositoryId; }
			set
			{
				m_repositoryId = value;
				RaisePropertyChanged("RepositoryId");
			}
		}

		[XmlElement("binding")]
		public string Binding
		{
			get { return m_binding; }
			set
			{
				m_binding = value;
				RaisePropertyChanged("Binding");
			}
		}

		[XmlElement("authenticationproviderclass")]
		public string AuthenticationProviderClass
		{
			get { return m_authenticationProviderClass; }
			set
			{
				m_authenticationProviderClass = value;
				RaisePropertyChanged("AuthenticationProviderClass");
			}
		}

		[XmlIgnore]
		public string Password
		{
			// Decrypts only values that Utils recognizes as encrypted, so a plain value stored in
			// the field is returned as it is.
			get { return Belveza.Security.Utils.IsEncrypted(m_password) ? Belveza.Security.Utils.DecryptPassword(m_password) : m_password; }
			set
			{
				// Null or empty values and values that are already encrypted are stored unchanged,
				// and anything else is encrypted before storing.
				m_password = string.IsNullOrEmpty(value) || Belveza.Security.Utils.IsEncrypted(value) ? value : Belveza.Security.Utils.EncryptPassword(value);
				RaisePropertyChanged("Password");
			}
		}

		/// <summary>
		/// The XML-persisted form of the password, hidden from property browsers. Its setter goes
		/// through Password, so a plain value loaded from XML is encrypted while an encrypted one
		/// is kept.
		/// </summary>
		[XmlElement("password"), System.ComponentModel.Browsable(false)]
		public string PasswordEncrypted
		{
			get { return m_password; }
			set { Password = value; }
		}

		/// <summary>
		/// Maps the base class endpoint property onto EndpointUrl, so both names share one field
		/// and one change notification.
		/// </summary>
		[XmlIgnore]
		public override string EndPointURL
		{
			get { return this.EndpointUrl; }
			set { this.EndpointUrl = value; }
		}

		public override string ToString()
		{
			return this.AliasName;
		}
	}
}
