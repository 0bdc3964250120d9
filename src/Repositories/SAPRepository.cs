using Belveza.Forms.Attributes;
using Belveza.Security;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
	/// <summary>
	/// Repository configuration for SAP ArchiveLink
	/// </summary>
	[Serializable]
	[XmlRoot("saprepository")]
	public class SAPRepository : RepositoryBase
	{
		/// <summary>
		/// Default constructor; type is already set SAP. Min Connections default is 5, Max Connections default is 20.
		/// </summary>
		public SAPRepository() : base()
		{
			// Type is read-only and not serialized, so this constructor is what marks the object
			// as SAP after loading. The connection defaults come from the field initializers
			// below.
			m_type="SAP";
		}

		/// <summary>
		/// List of actions to trigger
		/// </summary>
		[XmlArray("actions"),XmlArrayItem("action")]
		public SAPRepositoryActionCollection Actions
		{
			get
			{
				return m_actions;
			}
			set
			{
				m_actions = value;
				RaisePropertyChanged("Actions");
			}
		}

		/// <summary>
		/// SAP Client, as configured in transaction SICF
		/// </summary>
		[XmlElement("client")]
		public string Client
		{
			get
			{
				return m_client;
			}
			set
			{
				m_client = value;
				RaisePropertyChanged("Client");
			}
		}

		/// <summary>
        /// Directory to export sapcontentserver config from
        /// </summary>
        [XmlElement("exportconfigdir")]
		public string ExportConfigDir
		{
			get
			{
				return m_exportConfigDir;
			}
			set
			{
                m_exportConfigDir = value;
                RaisePropertyChanged("ExportConfigDir");
			}
		}

        /// <summary>
        /// SAP Index connector URL, usually something like http://www.somehost.example:%host_port%/recService/content.asmx
        /// </summary>
        [XmlElement("indexconnectorurl")]
		public string IndexConnectorURL
		{
			get
			{
				return m_indexConnectorURL;
			}
			set
			{
				// EndPointURL also reads and writes this value.
				m_indexConnectorURL = value;
                RaisePropertyChanged("IndexConnectorURL");
			}
		}

		[XmlElement("host")]
		public string Host
		{
			get
			{
				return m_host;
			}
			set
			{
                m_host = value;
                RaisePropertyChanged("Host");
            }

		}

        /// <summary>
        /// Username for HTTP Authentication
        /// </summary>
        [XmlElement("httpusername")]
        public string HTTPUserName
        {
            get
            {
                return m_httpUserName;
            }
            set
            {
                m_httpUserName = value;
                RaisePropertyChanged("HTTPUserName");
            }
        }

        /// <summary>
        /// Password for HTTP Authentication
        /// </summary>
        [XmlIgnore]
        public string HTTPPassword
        {
            get
            {
                // This starting value is always replaced by one of the two branches below.
                String password = String.Empty;
                if (Belveza.Security.Utils.IsEncrypted(m_httpPassword)) password = Belveza.Security.Utils.DecryptPassword(m_httpPassword);
                else password = m_httpPassword;
                return password;
            }
            set
            {
                // Values already encrypted are kept as they are, so loading the httppassword
                // element through HTTPPasswordEncrypted does not encrypt them twice. Every other
                // value, null and empty included, is passed to EncryptPassword.
                if (!Belveza.Security.Utils.IsEncrypted(value)) m_httpPassword = Belveza.Security.Utils.EncryptPassword(value);
                else m_httpPassword = value;
            }
        }

        /// <summary>
        /// The XML holds the encrypted form. The setter routes through HTTPPassword so a plain
        /// value in the file gets encrypted.
        /// </summary>
        [XmlElement("httppassword"), System.ComponentModel.Browsable(false)]
        public string HTTPPasswordEncrypted
        {
            get { return m_httpPassword; }
            set { HTTPPassword = value; }
        }

        /// <summary>
        /// SAP Metadata Language
        /// </summary>
        [XmlElement("language")]
		public string Language
		{
			get
			{
				return m_language;
			}
			set
			{
				m_language = value;
                RaisePropertyChanged("Language");
			}

		}

		/// <summary>
        /// Maximum allowed connections to ELO
        /// </summary>
        [XmlElement("maxconnections")]
		public int MaxConnections
		{
			get
			{
				return m_maxConnections;
			}
			set
			{
                m_maxConnections = value;
                RaisePropertyChanged("MaxConnections");
			}
		}

		/// <summary>
        /// Minimum of open connections to ELO
        /// </summary>
        [XmlElement("minconnections")]
		public int MinConnections
		{
			get
			{
				return m_minConnections;
			}
			set
			{
                m_minConnections = value;
                RaisePropertyChanged("MinConnections");
			}
		}

		/// <summary>
        /// SAP Password to connect with
        /// </summary>
        [XmlIgnore]
		public string Password
		{
			get
			{
                String password = String.Empty;
                if (Belveza.Security.Utils.IsEncrypted(m_password)) password = Belveza.Security.Utils.DecryptPassword(m_password);
                else password = m_password;
                return password;
			}
			set
			{
                // Unlike the CMIS and ELO passwords, null and empty values are also passed to
                // EncryptPassword. Already encrypted values are kept unchanged.
                if (!Belveza.Security.Utils.IsEncrypted(value)) m_password = Belveza.Security.Utils.EncryptPassword(value);
                else m_password = value;
                RaisePropertyChanged("Password");
			}
		}

        /// <summary>
        /// The XML holds the encrypted form, and loading routes through Password so it is not
        /// encrypted twice.
        /// </summary>
        [XmlElement("password"), System.ComponentModel.Browsable(false)]
		public string PasswordEncrypted
		{
			get { return m_password; }
			set { Password = value; }
		}

		/// <summary>
		/// A comma separated list of SAP repositories for which requests should be send to this repository import.
		/// </summary>
		[XmlElement("repository")]
		public string Repository
		{
			get
			{
				return m_repository;
			}
            set
            {
                m_repository = value;
                RaisePropertyChanged("Repository");
            }
        }

		/// <summary>
		/// Same as Repository, with * caracter for regex match
		/// </summary>
		[XmlElement("saprepositories")]
		public string SAPRepositories
		{
			get
			{
				return m_sapRepositories;
			}
			set
			{
				m_sapRepositories = value;
				RaisePropertyChanged("SAPRepositories");
			}
		}

		/// <summary>
        /// SAP System ID
        /// </summary>
        [XmlElement("systemid")]
		public string SystemID
		{
			get
			{
				return m_systemID;
			}
			set
			{
                m_systemID = value;
                RaisePropertyChanged("SystemID");
			}
		}

		/// <summary>
		/// SAPRepository uses the indexconnectorurl field.
		/// </summary>
		[XmlIgnore]
		public override string EndPointURL
		{
			// Ignored for XML because the value is already written as indexconnectorurl. The base
			// EndPointURL is redirected here.
			get
			{
				return IndexConnectorURL;
			}
			set
			{
				IndexConnectorURL = value;
			}
		}

		/// <summary>
		/// Directory to get files from for simulation
		/// </summary>
		[XmlElement("simulationdir")]
        public string SimulationDir
		{
			get
			{
				return m_simulationDir;
			}
			set
			{
				m_simulationDir = value;
				RaisePropertyChanged("SimulationDir");
			}
		}

		protected string m_eloRepositoryId = null;
		/// <summary>
		/// These defaults stay when the minconnections or maxconnections elements are absent.
		/// </summary>
		protected int m_minConnections = 5;
		protected int m_maxConnections = 20;
		protected string m_language = null;
		protected string m_host = null;
		protected string m_client = null;
		protected string m_systemID = null;
		protected string m_repository = null;
		protected string m_password = null;
		protected string m_indexConnectorURL = null;
		protected string m_httpUserName = null;
        protected string m_httpPassword = null;
        /// <summary>
        /// Created up front so Actions returns an empty collection, not null, on a new instance.
        /// </summary>
        protected SAPRepositoryActionCollection m_actions = new SAPRepositoryActionCollection();
		protected string m_exportConfigDir = null;
		protected string m_simulationDir = null;
        protected string m_sapRepositories = null;

    }
}
