using DevExpress.XtraEditors.DXErrorProvider;
using System.Linq;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
	/// <summary>
	/// Connection respective Dataservice specific data source definitions
	/// </summary>
	[System.SerializableAttribute()
	, XmlRoot("datasource")
	]
	public class DataSource : CloningBase<DataSource>, IDXDataErrorInfo
	{
        /// <summary>
        /// Data put within quotes
        /// </summary>
        [XmlElement("addquotes")]
		public bool AddQuotes
		{
			get
			{
				return m_addQuotes;
			}
			set
			{
				m_addQuotes = value;
				RaisePropertyChanged("AddQuotes");
			}
		}
		/// <summary>
		/// Database name as recognized by data source name syntax
		/// </summary>
		[XmlElement("database")]
		public string Database
		{
			get
			{
				return m_database;
			}
			set
			{
				m_database = value;
				RaisePropertyChanged("Database");
			}
		}
		/// <summary>
		/// Connection driver name
		/// </summary>
		[XmlElement("drivername")]
		public string DriverName
		{
			get
			{
				return m_driverName;
			}
			set
			{
				m_driverName = value;
				RaisePropertyChanged("DriverName");
			}
		}
		/// <summary>
		/// Unique identifier 
		/// </summary>
		public System.Guid Id
		{
			get
			{
				return m_id;
			}
			set
			{
				m_id = value;
				RaisePropertyChanged("Id");
			}
		}
		/// <summary>
		/// Connection data source name string 
		/// </summary>
		[XmlElement("jdbcurl")]
		public string JdbcUrl
		{
			get
			{
				return m_jdbcUrl;
			}
			set
			{
				m_jdbcUrl = value;
				RaisePropertyChanged("JdbcUrl");
			}
		}

		/// <summary>
		/// Gets or sets the max wait.
		/// </summary>
		/// <value>The max wait.</value>
		[XmlElement("maxwait")]
		public int? MaxWait
		{
			get
			{
				return m_maxWait;
			}
			set
			{
				m_maxWait = value;
				RaisePropertyChanged("MaxWait");
			}
		}

		/// <summary>
		/// Gets or sets the max idle.
		/// </summary>
		/// <value>The max idle.</value>
		[XmlElement("maxidle")]
		public int? MaxIdle
		{
			get
			{
				return m_maxIdle;
			}
			set
			{
				m_maxIdle = value;
				RaisePropertyChanged("MaxIdle");
			}
		}

		/// <summary>
		/// Gets or sets the max active.
		/// </summary>
		/// <value>The max active.</value>
		[XmlElement("maxactive")]
		public int? MaxActive
		{
			get
			{
				return m_maxActive;
			}
			set
			{
				m_maxActive = value;
				RaisePropertyChanged("MaxActive");
			}
		}


		/// <summary>
		/// Display name
		/// </summary>
		[XmlElement("name")]
		public string Name
		{
			get
			{
				return m_name;
			}
			set
			{
				m_name = value;
				RaisePropertyChanged("Name");
			}
		}

		/// <summary>
		/// Connection user password 
		/// </summary>
		[XmlElement("password")]
		public string Password
		{
			get
			{
				return m_password;
			}
			set
			{
				m_password = value;
				RaisePropertyChanged("Password");
			}
		}

		/// <summary>
		/// Data prefix
		/// </summary>
		[XmlElement("quoteprefix")]
		public string QuotePrefix
		{
			get
			{
				return m_quotePrefix;
			}
			set
			{
				m_quotePrefix = value;
				RaisePropertyChanged("QuotePrefix");
			}
		}


		/// <summary>
		/// Gets or sets the quote suffix.
		/// </summary>
		/// <value>The quote suffix.</value>
		[XmlElement("quotesuffix")]
		public string QuoteSuffix
		{
			get
			{
				return m_quoteSuffix;
			}
			set
			{
				m_quoteSuffix = value;
				RaisePropertyChanged("QuoteSuffix");
			}
		}


		/// <summary>
		/// Gets or sets the servlet containers.
		/// </summary>
		/// <value>The servlet containers.</value>
		[XmlElement("servletcontainers")]
		public string ServletContainers
		{
			get
			{
				return m_servletContainers;
			}
			set
			{
				m_servletContainers = value;
				RaisePropertyChanged("ServletContainers");
			}
		}



		/// <summary>
		/// Gets or sets the servlet containers is reg ex.
		/// </summary>
		/// <value>The servlet containers at is reg ex.</value>
		[XmlElement("servletcontainersisregex")]
		public bool ServletContainersIsRegEx
		{
			get
			{
				return m_servletContainersIsRegEx;
			}
			set
			{
				m_servletContainersIsRegEx = value;
				RaisePropertyChanged("ServletContainersIsRegEx");
			}
		}


		/// <summary>
		/// Connection user name
		/// </summary>
		[XmlElement("username")]
		public string UserName
		{
			get
			{
				return m_userName;
			}
			set
			{
				m_userName = value;
				RaisePropertyChanged("UserName");
			}
		}

		/// <summary>
		/// Returns the names of installed Windows services that match ServletContainers. In regex
		/// mode the whole string is one case-insensitive pattern. Otherwise it is a comma-separated
		/// list, and a service matches when its name contains any entry, ignoring case; for
		/// example, "tomcat, jetty" matches "Tomcat9".
		/// </summary>
		public string[] GetServetContainersServices()
		{
			// A null or empty setting gives an empty array without querying the services.
			if (string.IsNullOrEmpty(m_servletContainers))
			{
				return new string[] { };
			}
			// An invalid pattern throws here.
			System.Text.RegularExpressions.Regex rex = m_servletContainersIsRegEx ? new System.Text.RegularExpressions.Regex(ServletContainers, System.Text.RegularExpressions.RegexOptions.IgnoreCase) : null;

			// Blank entries, as in "a,,b", are dropped, since an empty string is contained in
			// every service name.
			string[] searchForServices = ServletContainers.Split(',').Select(i => i.Trim()).Where(i => i.Length > 0).ToArray();

			System.Collections.Generic.List<System.ServiceProcess.ServiceController>
				relevantServices = new System.Collections.Generic.List<System.ServiceProcess.ServiceController>();

			foreach (System.ServiceProcess.ServiceController service in System.ServiceProcess.ServiceController.GetServices())
			{
				// In regex mode the comma list is not used for matching.
				bool isRelevant = rex != null && rex.IsMatch(service.ServiceName);

				foreach (string serviceName in searchForServices)
				{
					if (rex == null && service.ServiceName.ToLower().Contains(serviceName.ToLower()))
					{
						isRelevant = true;
					}
				}
				
				if (isRelevant)
					relevantServices.Add(service);

			}

			return relevantServices.Select(i => i.ServiceName).ToArray();
		}

		public override string ToString()
		{
			return Name;
		}

		#region IDXDataErrorInfo Members


		void IDXDataErrorInfo.GetError(ErrorInfo info)
		{
			
		}

		/// <summary>
		/// Name only warns, and only when it equals the empty string. User name, driver name and
		/// JDBC URL are critical when null or empty. No other property is checked.
		/// </summary>
		void IDXDataErrorInfo.GetPropertyError(string propertyName, ErrorInfo info)
		{
			if (propertyName == "Name" && (m_name == string.Empty))
			{
				info.ErrorText = "A unique data source name should be provided";
				info.ErrorType = ErrorType.Warning;
			}
			else if 
				((propertyName == "UserName" && string.IsNullOrEmpty(m_userName))||
				(propertyName == "DriverName" && string.IsNullOrEmpty(m_driverName))||
				(propertyName == "JdbcUrl" && string.IsNullOrEmpty(m_jdbcUrl)))
			{

				info.ErrorType = ErrorType.Critical;
				info.ErrorText = string.Format("Field '{0}' is obligatory", propertyName);
			}

		}

		#endregion

		private string m_database = System.String.Empty;
		private string m_driverName = System.String.Empty;
		/// <summary>
		/// Each new data source gets a fresh Guid. Id has no element attribute, so XML stores it
		/// under "Id".
		/// </summary>
		private System.Guid m_id = System.Guid.NewGuid();
		private string m_jdbcUrl = System.String.Empty;
		private string m_name = System.String.Empty;
		private string m_userName = System.String.Empty;
		private string m_password = System.String.Empty;
		private string m_servletContainers = System.String.Empty;
		private bool m_servletContainersIsRegEx = false;
		/// <summary>
		/// The pool limits stay null until configured, so null means unset and is distinct from
		/// zero.
		/// </summary>
		private int? m_maxActive = null;
		private int? m_maxIdle = null;
		private int? m_maxWait = null;
		/// <summary>
		/// The quote strings start null, while the other strings start empty.
		/// </summary>
		private string m_quotePrefix = null;
		private string m_quoteSuffix = null;
		private bool m_addQuotes = false;
	}
}
