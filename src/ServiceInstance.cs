/*
 * Describes one Windows service instance of the Java server and installs it. An instance is filled
 * from the settings UI, or from command-line switches through FromArgs, which also makes it
 * silent. Install lays out the directories under Ftp4EloGlobals.HomePath and copies the embedded
 * service runner executables, the bootstrap jar and logback.xml. It then builds TomcatOptions from
 * the instance's fields and defaults, stores them in the registry and creates the Windows service
 * if none of that name exists. ServiceInstanceCollection keeps instances in a binding list tied to
 * a dirty-tracking parent.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using System.IO;
using DevExpress.XtraEditors;
using System.Windows.Forms;
using Belveza.Forms.Attributes;
using Belveza.Management.Tomcat;
using Belveza.Diagnostics.Loggers;
using Belveza.Utils;
using System.Security.Principal;
using Belveza.Security;
using System.ServiceProcess;

namespace Belveza.Ftp4Elo.Configuration
{
	[Serializable()]
	[DataView(Multiselect = true)]
	[DataAction(Caption = "Install service instance",Tooltip = "Install service instance",ActionType = typeof(ServiceInstallAction))]
	[DataAction(Caption = "Start service instance", Tooltip = "Start the service instance in a console", ActionType = typeof(StartServiceInstanceAction))]
	public class ServiceInstance:CloningBase<ServiceInstance> {
		
		/// <summary>
		/// Each new instance gets its own GUID, and XML loading replaces it with the stored one
		/// when the guid element is present.
		/// </summary>
		private string m_guid = System.Guid.NewGuid().ToString();
		private string m_libPath = null;
		private string m_jvmOptions = null;
		private string m_name = null;
		private int? m_minMemory = null;
		private int? m_maxMemory = null;
		private int? m_portOffset = null;
		private bool m_silent = false;
		private string m_displayName = null;
		/// <summary>
		/// This is the default JVM selector, and JdkRuntimePath also maps blank values back to
		/// "auto".
		/// </summary>
		private string m_jdkRuntimePath = "auto";

		public ServiceInstance()
		{
			// LibPath starts from the global library root, passed through
			// ResolveLatestLibDirectory, when that root is set.
			if (!String.IsNullOrWhiteSpace(Ftp4EloGlobals.LibPath))
				m_libPath = RuntimePathResolver.ResolveLatestLibDirectory(Ftp4EloGlobals.LibPath);
		}




		/// <summary>
		/// Creates a new instance from command line arguments
		/// </summary>
		public static ServiceInstance FromArgs(string[] args)
		{
			ServiceInstance instance = new ServiceInstance();
			// Switches may start with "-", "--" or "/" and are matched case-sensitively, so "--min
			// 256" sets MinMemory to 256. Unknown switches consume nothing, so their value is read
			// as the next switch.
			for(int i = 0;i<args.Length;i++)
			{
				string arg = args[i];
				if (arg.StartsWith("-"))
					arg = arg.Substring(1);
				if (arg.StartsWith("-"))
					arg = arg.Substring(1);
				if (arg.StartsWith("/"))
					arg = arg.Substring(1);
				// A switch in last position has no value, so parsing ends there.
				if (i + 1 >= args.Length)
					break;
				switch (arg)
				{
					case "name":
					case "servname":
						instance.Name = args[++i];
						break;
					case "min":
						// Convert.ToInt32 throws on a non-numeric value, which aborts FromArgs.
						instance.MinMemory = Convert.ToInt32(args[++i]);
						break;
					case "max":
						instance.MaxMemory = Convert.ToInt32(args[++i]);
						break;
					case "jvmoptions":
						instance.JvmOptions = args[++i];
						break;
					case "libpath":
						instance.LibPath = args[++i];
						break;
					case "jdk":
					case "jdkpath":
					case "jdkruntimepath":
						instance.JdkRuntimePath = args[++i];
						break;
					case "displayname":
						instance.DisplayName = args[++i];
						break;
				}
			}
			instance.Silent = true;
			return instance;
		}

		/// <summary>
		/// Perform service instance installation
		/// </summary>
		public void Install()
		{
			// The instance name defaults to "ftp4elo" before anything uses it.
			if (String.IsNullOrEmpty(m_name))
			{
				m_name = "ftp4elo";
			}
			string name = this.Name;
			if (String.IsNullOrEmpty(Ftp4EloGlobals.HomePath))
			{
				throw new ArgumentNullException("HomePath is empty");
			}
			// Only interactive installs ask for confirmation, and answering No returns before any
			// directory, file or registry entry is written.
			if (!m_silent)
			{
				if (XtraMessageBox.Show(
					"Do you want to install instance " + name,
					"QUESTION",
					MessageBoxButtons.YesNo,
					MessageBoxIcon.Question) == DialogResult.No)
					return;
			}

			string binDir = Path.Combine(Ftp4EloGlobals.HomePath, "bin");
			string logDir = Path.Combine(Ftp4EloGlobals.HomePath, "logs", name);
			string tempDir = Path.Combine(Ftp4EloGlobals.HomePath, "temp");
			string configDir = Path.Combine(Ftp4EloGlobals.HomePath, "res", "conf");
			// A relative lib path, including the default common\lib, is taken under HomePath and
			// resolved. It is then written back to LibPath, so the instance stores the path that
			// was actually used.
			string libPath = m_libPath;
			string jvmPath = RuntimePathResolver.ResolveJvmDll(JdkRuntimePath);
			if (String.IsNullOrEmpty(libPath))
				libPath = @"common\lib";
			if (!Path.IsPathRooted(libPath)) libPath = Path.Combine(Ftp4EloGlobals.HomePath, libPath);
			libPath = RuntimePathResolver.ResolveLatestLibDirectory(libPath);
			LibPath = libPath;
			if (!Directory.Exists(binDir)) Directory.CreateDirectory(binDir);
			if (!Directory.Exists(logDir)) Directory.CreateDirectory(logDir);
			if (!Directory.Exists(libPath)) Directory.CreateDirectory(libPath);
			if (!Directory.Exists(tempDir)) Directory.CreateDirectory(tempDir);
			if (!Directory.Exists(configDir)) Directory.CreateDirectory(configDir);

			List<string> libs = new List<string>();
			string serviceExeName = m_name + ".exe";
			string serviceExewName = m_name + "w.exe";
			string serviceName = "Belveza FTP4ELO Service [{0}]";
			if (String.IsNullOrEmpty(name)) name = "ftp4elo";
			// Names starting with "ddi4" in any case get the other display name template.
			if (Name.ToLower().StartsWith("ddi4"))
				serviceName = "Quanenia DDI4ELO Service [{0}]";

			// Only the two default names keep plain executable names. For example, name "test"
			// gives ftp4elo-test.exe and ftp4elo-testw.exe, while "FTP4ELO" gives FTP4ELO.exe.
			if (String.Compare(name, "ftp4elo", true) != 0 && String.Compare(name, "ddi4elo", true) != 0)
			{
				serviceExeName = "ftp4elo-" + name + ".exe";
				serviceExewName = "ftp4elo-" + name + "w.exe";
			}
			
			Type thisType = typeof(ServiceInstance);
			System.Reflection.Assembly myAssembly = thisType.Assembly;
			// resourceNames and targetNames are parallel: entry l of one is copied to entry l of
			// the other, so both arrays must keep the same order and length.
			string[] resourceNames = { "tomcat10.exe", "tomcat10w.exe", "belveza-bootstrap.jar", "logback.xml" };
			string[] targetNames = { serviceExeName, serviceExewName, "belveza-bootstrap.jar", "logback.xml" };
			string resourceNameSpace = thisType.Namespace + ".ServiceRunner";
			string tomcatPath = null;
			string configPath = null;
			// The class path holds the bootstrap jar copied to bin plus the Tomcat core jar
			// expected in the resolved lib directory.
			libs.Add(Path.Combine(binDir, "belveza-bootstrap.jar"));
			libs.Add(Path.Combine(libPath, "tomcat-embed-core-11.0.13.jar"));
			for (int l = 0; l < resourceNames.Length; l++)
			{
				string res = resourceNameSpace + "." + resourceNames[l];
				string targDir = binDir;
				// logback.xml goes to res\conf, and its path is kept for the log-path update after
				// service creation. The other resources go to bin.
				if (resourceNames[l] == "logback.xml")
				{
					targDir = configDir;
				}
				string targFile = Path.Combine(targDir, targetNames[l]);
				if (resourceNames[l] == "logback.xml")
				{
					configPath = targFile;
				}
				using (Stream instream = myAssembly.GetManifestResourceStream(res))
				{
					// A resource missing from the assembly is skipped without writing a file, and
					// an existing target file is overwritten by FileMode.Create.
					if (instream != null)
					{
						using (FileStream outstream
							= new FileStream(targFile, FileMode.Create, FileAccess.Write))
						{
							instream.CopyTo(outstream);
						}
					}
				}
				// Index 0 is the service runner executable, whose copied path becomes
				// ServiceExePath.
				if (l == 0)//service runner
				{
					tomcatPath = targFile;
				}
			}
			TomcatOptions options = new TomcatOptions();
			options.ServiceName = this.Name;
			options.ClassPath = string.Join(";", libs.ToArray());
			options.ServiceExePath = tomcatPath;
			options.HomePath = Ftp4EloGlobals.HomePath;
			options.LogLevel = "Info";
			options.LogPath = logDir;
			options.StartClass = "eu.belveza.jakarta.Bootstrap";
			options.StopClass = "eu.belveza.jakarta.Bootstrap";
			// Start and stop both run the same bootstrap class, told apart by the first argument
			// and given the lib directory.
			options.StartParams = "start " + libPath;
			options.StopParams = "stop " + libPath;
			options.ServiceDisplayName = String.Format(serviceName, this.Name);
			options.ServiceStartMode = ServiceStartMode.Automatic;
			options.JvmPath = jvmPath;
			// Every instance gets -Dcatalina.instancename=<name>, and user JVM options are trimmed
			// and appended after a space.
			options.OtherJvmOptions = "-Dcatalina.instancename=" + name + (String.IsNullOrWhiteSpace(JvmOptions) ? "" : " " + JvmOptions.Trim());
			// Heap sizes default to 200 and 400 when MinMemory or MaxMemory is unset.
			if (MinMemory.HasValue)
				options.MinHeapSize = MinMemory.Value;
			else
				options.MinHeapSize = 200;
			if (MaxMemory.HasValue)
				options.MaxHeapSize = MaxMemory;
			else
				options.MaxHeapSize = 400;
			// Options are saved to the registry before the configurator runs, and an existing
			// service is kept rather than recreated.
			options.SaveToRegistry();
			TomcatWindowsConfigurator configurator = new TomcatWindowsConfigurator(options);

			if (!configurator.ServiceExists())
			{
				configurator.CreateService();
			}
			if (!string.IsNullOrEmpty(configPath))
			{
				// Passes the copied logback.xml and this instance's logs directory to
				// LogbackUtils.SetLogPath.
				LogbackUtils.SetLogPath(configPath, logDir);
			}
			if(!m_silent)
				XtraMessageBox.Show(
				"Service " + m_name + " installed successfully",
				"INFO",
				MessageBoxButtons.OK,
				MessageBoxIcon.Information);
		}


		#region Properties

		[XmlElement("displayname")]
		public string DisplayName
		{
			get { return m_displayName; }
			set { m_displayName = value;RaisePropertyChanged("DisplayName"); }
		}
		[XmlElement("guid")]
		public string Guid
		{
			get { return m_guid; }
			set { m_guid = value;RaisePropertyChanged("Guid"); }
		}
		[XmlElement("libpath")]
		public string LibPath
		{
			get { return m_libPath; }
			set { m_libPath = value;RaisePropertyChanged("LibPath"); }
		}
		[DataEditor(EditorType=EditorType.TextArea)]
		[XmlElement("jvmoptions")]
		public string JvmOptions
		{
			get { return m_jvmOptions; }
			set { m_jvmOptions = value;RaisePropertyChanged("JvmOptions"); }
		}
		[XmlElement("jdkruntimepath")]
		public string JdkRuntimePath
		{
			// Blank or null values read and write as "auto", so the getter never returns an empty
			// string.
			get { return String.IsNullOrWhiteSpace(m_jdkRuntimePath) ? "auto" : m_jdkRuntimePath; }
			set
			{
				m_jdkRuntimePath = String.IsNullOrWhiteSpace(value) ? "auto" : value;
				RaisePropertyChanged("JdkRuntimePath");
			}
		}
		[XmlElement("MaxMemory")]
		public int? MaxMemory
		{
			get { return m_maxMemory; }
			set { m_maxMemory = value;RaisePropertyChanged("MaxMemory"); }
		}
		[XmlElement("MinMemory")]
		public int? MinMemory
		{
			get { return m_minMemory; }
			set { m_minMemory = value;RaisePropertyChanged("MinMemory"); }
		}
		[XmlElement("Name")]
		public string Name
		{
			get { return m_name; }
			set { m_name = value;RaisePropertyChanged("Name"); }
		}
		[XmlElement("portoffset")]
		public int? PortOffset
		{
			get { return m_portOffset; }
			set { m_portOffset = value;RaisePropertyChanged("PortOffset"); }
		}
		[XmlElement("silent")]
		public bool Silent
		{
			get { return m_silent; }
			// When true, Install shows no confirmation or success message boxes.
			set { m_silent = value;RaisePropertyChanged("Silent"); }
		}
		#endregion
	}

	[Serializable()]
	public class ServiceInstanceCollection:DirtyBindingList<ServiceInstance>{
		public ServiceInstanceCollection(IDirty parent=null):base(parent){

		}
	}
}
