/*
 * Holds the syslog configuration: listener bindings, forwarding servers and the top-level settings
 * that contain both lists. Each settings class raises PropertyChanged from every setter.
 * SyslogSettings also subscribes to ListChanged on both collections so that any edit, including
 * property changes on items, marks the owning ServerConfig dirty. That marking happens only after
 * ParentConfig has been assigned.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
	/// <summary>
	/// One listener binding. By default it is enabled, uses UDP on port 514 and has an output file
	/// name pattern.
	/// </summary>
	[Serializable]
	public class SyslogBindingSettings : INotifyPropertyChanged
	{
		private bool m_enabled = true;
		private int m_port = 514;
		private SyslogProtocol m_protocol = SyslogProtocol.UDP;
		private string m_outputFileName = "SysLog-yy-MM-dd.log";
		private string m_prefix;
		private string m_forwardingServers;
		private bool m_appendPrefix;

		[XmlElement("enabled")]
		public bool Enabled
		{
			get { return m_enabled; }
			set { m_enabled = value; Changed("Enabled"); }
		}

		[XmlElement("port")]
		public int Port
		{
			get { return m_port; }
			set { m_port = value; Changed("Port"); }
		}

		[XmlElement("protocol")]
		public SyslogProtocol Protocol
		{
			get { return m_protocol; }
			set { m_protocol = value; Changed("Protocol"); }
		}

		[XmlElement("outputfilename")]
		public string OutputFileName
		{
			get { return m_outputFileName; }
			set { m_outputFileName = value; Changed("OutputFileName"); }
		}

		[XmlElement("prefix")]
		public string Prefix
		{
			get { return m_prefix; }
			set { m_prefix = value; Changed("Prefix"); }
		}

		[XmlElement("forwardingservers")]
		public string ForwardingServers
		{
			get { return m_forwardingServers; }
			set { m_forwardingServers = value; Changed("ForwardingServers"); }
		}

		[XmlElement("appendprefix")]
		public bool AppendPrefix
		{
			get { return m_appendPrefix; }
			set { m_appendPrefix = value; Changed("AppendPrefix"); }
		}

		/// <summary>
		/// Only notifies listeners; unlike SyslogSettings.Changed it does not touch any parent
		/// configuration.
		/// </summary>
		private void Changed(string name)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
		}

		/// <summary>
		/// The event's backing field is excluded from binary serialization, so subscribers are not
		/// serialized with the settings.
		/// </summary>
		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;
	}

	/// <summary>
	/// A BindingList whose items raise PropertyChanged, so BindingList reports item edits as
	/// ListChanged, which SyslogSettings listens to.
	/// </summary>
	[Serializable]
	public class SyslogBindingSettingsCollection : System.ComponentModel.BindingList<SyslogBindingSettings>
	{
	}

	[Serializable]
	public class SyslogForwardingServerSettings : INotifyPropertyChanged
	{
		/// <summary>
		/// A new server gets a 32-character hex GUID without hyphens, and this value is replaced
		/// when a stored id is deserialized.
		/// </summary>
		private string m_id = Guid.NewGuid().ToString("N");
		private string m_host;
		private int m_port = 514;
		private SyslogProtocol m_protocol = SyslogProtocol.UDP;
		private string m_username;
		private string m_password;
		private string m_application;
		private string m_environment;

		[XmlElement("id")]
		public string Id { get { return m_id; } set { m_id = value; Changed("Id"); Changed("DisplayName"); } }
		[XmlElement("host")]
		public string Host { get { return m_host; } set { m_host = value; Changed("Host"); Changed("DisplayName"); } }
		[XmlElement("port")]
		public int Port { get { return m_port; } set { m_port = value; Changed("Port"); Changed("DisplayName"); } }
		[XmlElement("protocol")]
		public SyslogProtocol Protocol { get { return m_protocol; } set { m_protocol = value; Changed("Protocol"); Changed("DisplayName"); } }
		[XmlElement("username")]
		public string Username { get { return m_username; } set { m_username = value; Changed("Username"); } }
		[XmlElement("password")]
		public string Password { get { return m_password; } set { m_password = value; Changed("Password"); } }
		[XmlElement("application")]
		public string Application { get { return m_application; } set { m_application = value; Changed("Application"); } }
		[XmlElement("environment")]
		public string Environment { get { return m_environment; } set { m_environment = value; Changed("Environment"); } }

		[XmlIgnore]
		public string DisplayName { get { return string.IsNullOrWhiteSpace(Host) ? Id : $"{Host}:{Port} ({Protocol})"; } }
		public override string ToString() => DisplayName;
		private void Changed(string name) { PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name)); }
		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;
	}

	[Serializable]
	public class SyslogForwardingServerSettingsCollection : System.ComponentModel.BindingList<SyslogForwardingServerSettings> { }

	[Serializable]
	public class SyslogSettings : INotifyPropertyChanged
	{
		private bool m_enabled;
		private string m_outputDir;
		private SyslogBindingSettingsCollection m_bindings = new SyslogBindingSettingsCollection();
		private SyslogForwardingServerSettingsCollection m_forwardingServers = new SyslogForwardingServerSettingsCollection();

		/// <summary>
		/// Hooks the initial empty collections so that edits made before any reassignment still
		/// mark the configuration dirty.
		/// </summary>
		public SyslogSettings()
		{
			HookBindings(m_bindings);
			HookForwardingServers(m_forwardingServers);
		}

		/// <summary>
		/// Not serialized and null until the owner sets it. Until then, changes raise
		/// PropertyChanged but mark nothing dirty.
		/// </summary>
		[XmlIgnore]
		public ServerConfig ParentConfig { get; set; }

		[XmlElement("enabled")]
		public bool Enabled
		{
			get { return m_enabled; }
			set { m_enabled = value; Changed("Enabled"); }
		}

		[XmlElement("outputdir")]
		public string OutputDir
		{
			get { return m_outputDir; }
			set { m_outputDir = value; Changed("OutputDir"); }
		}

		[XmlArray("bindings")]
		[XmlArrayItem("binding")]
		public SyslogBindingSettingsCollection Bindings
		{
			get { return m_bindings; }
			// A null value becomes an empty collection, which is hooked again so that list edits
			// keep marking the configuration dirty after a replacement, such as during XML
			// deserialization.
			set
			{
				m_bindings = value ?? new SyslogBindingSettingsCollection();
				HookBindings(m_bindings);
				Changed("Bindings");
			}
		}

		[XmlArray("forwardingservers")]
		[XmlArrayItem("server")]
		public SyslogForwardingServerSettingsCollection ForwardingServers
		{
			get => m_forwardingServers;
			set
			{
				m_forwardingServers = value ?? new SyslogForwardingServerSettingsCollection();
				HookForwardingServers(m_forwardingServers);
				Changed("ForwardingServers");
			}
		}

		private void HookBindings(SyslogBindingSettingsCollection bindings)
		{
			// Removing the handler before adding it means that hooking the same collection twice
			// still leaves a single subscription.
			bindings.ListChanged -= BindingsChanged;
			bindings.ListChanged += BindingsChanged;
		}

		private void BindingsChanged(object sender, ListChangedEventArgs e)
		{
			ParentConfig?.SetDirty();
		}

		/// <summary>
		/// Uses the same handler as the bindings list, so edits to forwarding servers also mark the
		/// configuration dirty.
		/// </summary>
		private void HookForwardingServers(SyslogForwardingServerSettingsCollection servers)
		{
			servers.ListChanged -= BindingsChanged;
			servers.ListChanged += BindingsChanged;
		}

		/// <summary>
		/// Raises PropertyChanged and then marks the parent configuration dirty, if one is set.
		/// </summary>
		private void Changed(string name)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
			ParentConfig?.SetDirty();
		}

		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;
	}
}
