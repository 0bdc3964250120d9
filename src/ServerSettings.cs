using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
	/// <summary>
	/// Settings that apply to the whole server.
	/// </summary>
	[Serializable]
	public class GlobalSettings : CloningBase<GlobalSettings>
	{
		/// <summary>
		/// Not serialized, so it has to be reassigned after loading; until then the setters raise
		/// PropertyChanged but do not mark the config dirty.
		/// </summary>
		private ServerConfig m_parentConfig = null;
		private List<string> m_logFilePaths = new List<string>();

		[XmlIgnore]
		public ServerConfig ParentConfig
		{
			get { return m_parentConfig; }
			set { m_parentConfig = value; }
		}

		[XmlArray("logfilepaths")]
		[XmlArrayItem("logfilepath")]
		public List<string> LogFilePaths
		{
			get { return m_logFilePaths; }
			// Only replacing the list marks the config dirty. Adding to or removing from the
			// existing list raises no change and sets no dirty flag.
			set { m_logFilePaths = value; RaisePropertyChanged("LogFilePaths"); if (m_parentConfig != null) m_parentConfig.SetDirty(); }
		}
	}

	/// <summary>
	/// The server's HTTP endpoint (status and REST services).
	/// </summary>
	[Serializable]
	public class HttpServerSettings : CloningBase<HttpServerSettings>
	{
		/// <summary>
		/// Not serialized; while it is null, changing Port does not mark any config dirty.
		/// </summary>
		private ServerConfig m_parentConfig = null;
		private int? m_port = null;

		[XmlIgnore]
		public ServerConfig ParentConfig
		{
			get { return m_parentConfig; }
			set { m_parentConfig = value; }
		}

		[XmlElement("port")]
		public int? Port
		{
			get { return m_port; }
			set { m_port = value; RaisePropertyChanged("Port"); if (m_parentConfig != null) m_parentConfig.SetDirty(); }
		}
	}

	/// <summary>
	/// A monitoring configuration that sends its alerts by mail.
	/// </summary>
	[Serializable]
	public class MailAlert : Monitoring.Configuration
	{
	}

	/// <summary>
	/// A servlet container the server reaches as a source.
	/// </summary>
	[Serializable]
	public class ServletContainerSource : ServletContainer
	{
	}
}

namespace Belveza.Ftp4Elo.Configuration.Monitoring
{
	/// <summary>
	/// The monitoring part of server.xml.
	/// </summary>
	[Serializable]
	public class Configuration : MonitoringSettings
	{
	}
}
