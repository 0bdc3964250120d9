/*
 * Defines the repository entries of server.xml and the list that holds them. An abstract base
 * holds the id, alias, user and endpoint, and the ELO Repository kind adds default and enabled
 * flags and a password. Only Repository serializes the endpoint URL, by overriding the property
 * with an XML element. The password field keeps the encrypted text, which is also what goes to
 * XML, while Password hands out the decrypted text.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Configuration;

namespace Belveza.Ftp4Elo.Configuration
{
	/// <summary>
	/// Base of the repositories listed in server.xml.
	/// </summary>
	[Serializable]
	public abstract class RepositoryBase : CloningBase<RepositoryBase>
	{
		/// <summary>
		/// Has no setter and is ignored by XML, so each subclass constructor sets it again on load;
		/// Repository sets "ELO".
		/// </summary>
		protected string m_type = null;
		/// <summary>
		/// Ids are strings, which is why RepositoryCollection.GetById compares them ignoring case.
		/// </summary>
		protected string m_id = Guid.NewGuid().ToString();
		protected string m_aliasName = null;
		protected string m_userName = null;
		protected string m_endPointURL = null;

		public RepositoryBase()
		{
		}

		[XmlElement("id")]
		public string Id
		{
			get { return m_id; }
			set { m_id = value; RaisePropertyChanged("Id"); }
		}

		[XmlElement("aliasname")]
		public string AliasName
		{
			get { return m_aliasName; }
			set { m_aliasName = value; RaisePropertyChanged("AliasName"); }
		}

		[XmlElement("username")]
		public string UserName
		{
			get { return m_userName; }
			set { m_userName = value; RaisePropertyChanged("UserName"); }
		}

		/// <summary>
		/// Ignored by XML at this level. A subclass that wants the URL stored overrides the
		/// property with an element attribute, as Repository does.
		/// </summary>
		[XmlIgnore]
		public virtual string EndPointURL
		{
			get { return m_endPointURL; }
			set { m_endPointURL = value; RaisePropertyChanged("EndPointURL"); }
		}

		[XmlIgnore]
		public string Type
		{
			get { return m_type; }
		}
	}

	/// <summary>
	/// An ELO repository, reached through its Indexserver URL.
	/// </summary>
	[Serializable]
	[XmlRoot("repository")]
	public class Repository : RepositoryBase
	{
		private bool m_default = false;
		private bool m_enabled = true;
		private string m_password = null;

		public Repository()
		{
			m_type = "ELO";
		}

		[XmlElement("default")]
		public bool Default
		{
			get { return m_default; }
			set { m_default = value; RaisePropertyChanged("Default"); }
		}

		[XmlElement("enabled")]
		public bool Enabled
		{
			get { return m_enabled; }
			set { m_enabled = value; RaisePropertyChanged("Enabled"); }
		}

		[XmlElement("endpointurl")]
		public override string EndPointURL
		{
			get { return m_endPointURL; }
			set { m_endPointURL = value; RaisePropertyChanged("EndPointURL"); }
		}

		[XmlIgnore]
		public string Password
		{
			// Only a value IsEncrypted recognizes is decrypted, so a clear-text value in the field
			// is returned unchanged.
			get { return Belveza.Security.Utils.IsEncrypted(m_password) ? Belveza.Security.Utils.DecryptPassword(m_password) : m_password; }
			set
			{
				// Null and empty are kept as given, and an already encrypted value is stored
				// unchanged. Anything else is encrypted first, so the setter accepts either form.
				m_password = string.IsNullOrEmpty(value) || Belveza.Security.Utils.IsEncrypted(value) ? value : Belveza.Security.Utils.EncryptPassword(value);
				RaisePropertyChanged("Password");
			}
		}

		[XmlElement("password"), Browsable(false)]
		public string PasswordEncrypted
		{
			get { return m_password; }
			// Loading passes the stored text through Password. A clear-text password typed into
			// server.xml is therefore encrypted in memory and written encrypted by the next
			// serialization.
			set { Password = value; }
		}

		/// <summary>
		/// Connects to the repository's Indexserver with its user and password.
		/// </summary>
		public ELOIXWrapper GetIXWrapper()
		{
			// Each call builds a new wrapper and passes it the decrypted password.
			return new ELOIXWrapper(new ELOIXConfig { IndexServerURL = EndPointURL, UserName = UserName, Password = Password });
		}

		public override string ToString()
		{
			return AliasName;
		}
	}

	[Serializable]
	public class RepositoryCollection : BindingList<RepositoryBase>, IAssociatedServerConfig
	{
		protected ServerConfig m_parentConfig = null;

		[XmlIgnore]
		public ServerConfig ParentConfig
		{
			get { return m_parentConfig; }
			set { m_parentConfig = value; }
		}

		public RepositoryBase GetById(string id)
		{
			// Case-insensitive; the first match wins, and null comes back when none matches.
			return this.FirstOrDefault(i => string.Compare(i.Id, id, true) == 0);
		}

		public Repository[] GetELORepositories(bool onlyEnabled)
		{
			// Entries that are not Repository are skipped, and with onlyEnabled false the disabled
			// repositories are included too.
			return this.OfType<Repository>().Where(i => !onlyEnabled || i.Enabled).ToArray();
		}

		#region IAssociatedServerConfig Member

		ServerConfig IAssociatedServerConfig.GetServerConfig()
		{
			return m_parentConfig;
		}

		#endregion
	}
}
