/*
 * Holds process-wide settings for the application, mostly directory paths, in static fields.
 * Callers may set these fields; when a field is unset, its property derives a location from
 * HomePath, or from ConfigPath, which itself sits under HomePath. Some derived getters create
 * their folder on first read, some return it only if it already exists, and PowerShellModulePath
 * does neither. No derived value is written back to a field, so every read recomputes the path,
 * and changing HomePath later moves every unset path with it. Set HomePath before reading these
 * getters, since Path.Combine rejects a null argument.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using System.Text;
using System.IO;

namespace Belveza.Ftp4Elo.Configuration
{
    public static class Ftp4EloGlobals
    {
        /// <summary>
        /// For each override field, null or empty means unset, and the matching property then
        /// derives its path instead.
        /// </summary>
        private static string m_binPath = null;
	    private static string m_configPath = null;
        private static string m_exportPath = null;
	    private static string m_homePath = null;
	    private static string m_libPath = null;
        private static string m_ixPluginsPath = null;
	    private static string m_serviceName = null;
	    private static string m_javaDir = null;
	    private static string m_jvmPath = null;
	    private static ServiceStatusMonitor m_statusMonitor = null;
        /// <summary>
        /// Starts as the machine name; StageName matches stage names against this value.
        /// </summary>
        private static string m_hostName = System.Environment.MachineName;
        private static string m_stageName = null;
        private static string m_propertyBagsPath = null;
        private static String m_queriesPath = null;
        private static string m_repositoryPath = null;
        private static string m_sideBarPath = null;
        private static string m_sourcePath = null;
        private static string m_powerShellModulePath = null;
        private static string m_webAppsPath = null;
        #region Properties
        /// <summary>
        /// Allgemeiner Exportpfad: [HomePath]/export
        /// </summary>
        public static String ExportPath
        {
                get
                { 
                    String exportDir = m_exportPath;

                    // A set override is returned as is, without checking or creating the
                    // directory.
                    if (String.IsNullOrEmpty(exportDir)) 
			        {
			            // With no HomePath, exportDir stays null here, and the block below goes
			            // straight to the fallback.
			            if (!string.IsNullOrEmpty(m_homePath))
                            exportDir = Path.Combine(m_homePath, "export");

				        if (exportDir == null || !System.IO.Directory.Exists(exportDir)) {
					        try {
						        // Throwing on a null path sends the no-HomePath case into the same
						        // fallback as a failed CreateDirectory.
						        if (exportDir == null)
							        throw new Exception("");
                                System.IO.Directory.CreateDirectory(exportDir);
                            }
					        catch (Exception) {
                            
						        // The fallback is DDI/Export under the user's personal folder; a
						        // failure while creating it is not caught and reaches the caller.
						        exportDir = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "DDI", "Export");
						        if (!System.IO.Directory.Exists(exportDir)) {
							        System.IO.Directory.CreateDirectory(exportDir);
						        }
					        }
				        }
			        }
			
			        return exportDir;
		
	                    }
		set
		{
			m_exportPath = value;
                    }
	    }

	    /// <summary>
	    /// Allgemeiner Konfigurationspfad: [HomePath]/res/conf
	    /// </summary>
	    public static String ConfigPath
	    {
		
                get
                { 
                    String s = null;
                    // The directory is created whether the path comes from HomePath or from the
                    // override, so reading ConfigPath can create [HomePath]/res/conf.
                    if (String.IsNullOrEmpty(m_configPath))
                        s = Path.Combine(HomePath, "res", "conf");
			        else	
				        s = m_configPath;
			        if (!System.IO.Directory.Exists(s)) {
				        System.IO.Directory.CreateDirectory(s);
			        }
			        return s;
		
	                    }
		set
		{
			m_configPath = value;
                }
	}

	/// <summary>
	/// Pfade sind Eigenschaften vom Typ String, deren Name auf Path endet.
	/// Die Methode sucht alle diese Pfadnamen aus der Klasse Ftp4EloGlobals heraus.
	/// </summary>
	/// <returns>Ein assoziatives Array mit ElementName und ElementValue</returns>
	public static Dictionary<String,String> GetAllPaths()
	{
		// Keys compare case-insensitively, so looking up "configpath" finds ConfigPath.
		Dictionary<String,String> dict = new Dictionary<string,string>(StringComparer.CurrentCultureIgnoreCase);
		PropertyInfo[] properties = typeof(Ftp4EloGlobals).GetProperties(BindingFlags.Public | BindingFlags.Static);
		foreach (PropertyInfo p in properties) {
			// Only public static string properties whose names end in Path pass this test, so
			// LoggerConfigFile, HostName, ServiceName and StageName are left out.
			if (p.Name.EndsWith("Path") && p.PropertyType.Equals(typeof(String))) {
				 String propVal = null;
				 try {
					 // Reading a value runs the getter, so this scan can create folders such as
					 // res/conf, java, PropertyBags, Queries and repository.
					 propVal = p.GetValue(null, null) as String;
				 }
				 catch (Exception ex) {
					 // A failing getter does not stop the scan; its entry holds the caught
					 // exception's message instead of a path.
					 propVal = "<exception: " + ex.Message + ">";
				 }
				dict[p.Name] = propVal;
			}
		}
		return dict;
	}

	/// <summary>
	/// Ermittelt, welche Datei [CONFIG_PATH]/logback.xml oder log4j.properties fuer diese Anwendung verwendet wird.
	/// </summary>
	/// <returns>Null: keine verwendbare Datei gefunden</returns>
	public static String LoggerConfigFile
	{
		
                get
                { 
                    // The array order sets the priority: if both files exist in ConfigPath,
                    // logback.xml wins; if neither exists, the result is null.
                    String[] filesToCheck = new String[] { "logback.xml", "log4j.properties" };
			        String foundFile = null;
			
			        foreach (String fileToCheck in filesToCheck) {
                        // Reading ConfigPath here may create the config directory.
                        String path = Path.Combine(ConfigPath, fileToCheck);
				        if (File.Exists(path)) {
					        foundFile = path;
					        break;
				        }
			        }
			
			        return foundFile;
	            }
	}
	
	/// <summary>
	/// Binaerpfad: [HomePath]/bin enthaelt typischerweise externe Applikationen, die von Skripten verwendet werden
	/// </summary>
	public static String BinPath
	{
		
                get
                { 
                    String s = m_binPath;
			        // Unlike JavaPath, the default is returned only when [HomePath]/bin already
			        // exists; otherwise the result is null.
			        if (String.IsNullOrEmpty(s)) {
				        String test = Path.Combine(HomePath, "bin");
				        if (Directory.Exists(test)) {
					        s = test;
				        }
			        }
			        return s;
		
	                    }
		set
		{
            m_binPath = value;
		}
	
	}

	/// <summary>
	/// Enthaelt JAVA-Dateien [HomePath]/java, die ueber Skripte ausgefuehrt werden
	/// </summary>
	public static String JavaPath
	{
		
                get
                { 
                    String javaDir = m_javaDir;
			        // Without an override, [HomePath]/java is created if missing, so a returned
			        // default is never null.
			        if (String.IsNullOrEmpty(javaDir)) {
				        String test = Path.Combine(HomePath, "java");
				        if (!Directory.Exists(test)) {
					        Directory.CreateDirectory(test);
				        }
				        javaDir = test;
			        }
			        return javaDir;
		
	                    }
		set
		{
            m_javaDir = value;
                }
	}
	
	/// <summary>
	/// Pfad zu operationsrelevanten Daten: [ConfigPath]/PropertyBags
	/// </summary>
	public static String PropertyBagsPath
	{
		
                get
                { 
                    String s = m_propertyBagsPath;
			        if (String.IsNullOrEmpty(s)) {
				        // This folder is nested under ConfigPath, so a ConfigPath override also
				        // moves it; both levels are created on demand.
				        String test = Path.Combine(ConfigPath, "PropertyBags");
				        if (!Directory.Exists(test)) {
					        Directory.CreateDirectory(test);
				        }
				        s = test;
			        }
			        return s;
		
	                    }
		set
		{
            m_propertyBagsPath = value;
                    }
		
	}

	/// <summary>
	/// Pfad zu den Abfragen: [ConfigPath]/Queries
	/// </summary>
	public static String QueriesPath
	{
		
                get
                { 
                    String s = m_queriesPath;
			        if (String.IsNullOrEmpty(s)) {
				        // Same pattern as PropertyBagsPath: the folder sits under ConfigPath and
				        // is created when missing.
				        String test = Path.Combine(ConfigPath, "Queries");
				        if (!Directory.Exists(test)) {
					        Directory.CreateDirectory(test);
				        }
				        s = test;
			        }
			        return s;
		
	                    }
		set
		{
			m_queriesPath = value;
                }
	}

	/// <summary>
	/// IndexAdapter Plugins: [HomePath]/ixPlugins
	/// </summary>
	public static String IXPluginsPath
	{
		
                get
                { 
                    String s = m_ixPluginsPath;
			        // As with BinPath, the default is returned only if the folder exists;
			        // otherwise the result is null.
			        if (String.IsNullOrEmpty(s)) {
				        String test = Path.Combine(HomePath, "ixPlugins");
				        if (Directory.Exists(test)) {
					        s = test;
				        }
			        }
			        return s;
		
	                }
		
		set
		{
            m_ixPluginsPath = value;
                    }
		}

        /// <summary>
        /// PowerShell Modules: [HomePath]/bin/powerShell/modules
        /// </summary>
	public static String PowerShellModulePath
	{
		
			get
			{ 
					String s = m_powerShellModulePath;
				if (String.IsNullOrEmpty(s)) {
					// The path is returned without checking or creating the folder, so callers
					// must handle a folder that may not exist.
					s = Path.Combine(HomePath, "bin", "powerShell", "modules");
				}
				return s;
		    }
		
			set
			{
				m_powerShellModulePath = value;
		    }
    }
	
	/// <summary>
	/// Hostname des lokalen Hostes. Die Eigenschaft kann auch fest gesetzt werden.
	/// </summary>
	public static String HostName
	{
		get
		{
			return m_hostName; 
		}
		set { m_hostName = value;  }
	}

	/// <summary>
	/// Basisverzeichnis der Anwendung
	/// </summary>
	public static String HomePath
	{	
		get
		{
			return m_homePath;
		}
		set
		{
            m_homePath = value;
		}
	}

	/// <summary>
	/// Name des JVM unter Windows, der als Vorgabepfad verwendet wird
	/// </summary>
	public static String JVMPath
	{
		get
		{
			return m_jvmPath;
		}
		set
		{
            m_jvmPath = value;
        }
	}

	/// <summary>
	/// Library-Path
	/// </summary>
	public static String LibPath
	{
		get {
			return m_libPath;
		}
		set
		{
            m_libPath = value;
        }
	}

	/// <summary>
	/// Name des Windows-Dienstes
	/// </summary>
	public static String ServiceName
	{
		get {
			return m_serviceName;
		}
		set {
            m_serviceName = value;
        }
	}

	/// <summary>
	/// Repository fuer Dateien: [HomePath]/repository
	/// </summary>
	public static String RepositoryPath
	{
		
                get
                { 
                    String s = m_repositoryPath;
			        if (String.IsNullOrEmpty(s)) {
				        String test = Path.Combine(HomePath, "repository");
				        // Created on demand, like JavaPath, so a returned default always exists as
				        // a directory.
				        if (!Directory.Exists(test)) {
					        Directory.CreateDirectory(test);
				        }
				        s = test;
			        }
			        return s;
		
	                    }
		set
		{
			m_repositoryPath = value;
		}
	}

	/// <summary>
	/// Verzeichnis mit Sidebar-Info: [Anwendungsverzeichnis]/../sideBar
	/// </summary>
	public static String SideBarPath
	{
		set
		{
            m_sideBarPath = value;
		}
		
		get
		{
			String sbp = m_sideBarPath;
			if (String.IsNullOrEmpty(sbp)) {
				String entryAssemblyPath = Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location);
				// The path goes one level above the entry assembly's folder: with the executable
				// in C:\App\bin, the first candidate is C:\App\sideBar.
				sbp = Path.Combine(Path.GetDirectoryName(entryAssemblyPath), "sideBar");
				if (!Directory.Exists(sbp)) {
					// This second name is returned whether or not that folder exists.
					sbp = Path.Combine(Path.GetDirectoryName(entryAssemblyPath), "ddiSideBar");
				}
			}
			return sbp;
		}
	}

	/// <summary>
	/// Verzeichnis mit Quellcode
	/// </summary>
	public static String SourcePath
	{
		
		get
		{
			String path = m_sourcePath;
			if (string.IsNullOrEmpty(m_sourcePath))
			{
				// Unlike most derived paths, this one accepts a null HomePath and then returns
				// null.
				if (!string.IsNullOrEmpty(HomePath))
					path = Path.Combine(HomePath, "src");
			}
			return path;
			}

		set
		{
			m_sourcePath = value;
		}
	}


	/// <summary>
	/// Pre/Productive
	/// </summary>
	public static String StageName
	{
		
                get{
			        String stageName = m_stageName;

			        // Lookup order: the explicit value, then the DDI.StageName setting from
			        // SysEnvironment, then the environment variable of that name, then a match
			        // against the host name, then the first known stage name.
			        if (String.IsNullOrEmpty(stageName)) {
				        SysEnvironment ddiEnvironment = SysEnvironment.GetInstance();
				        String propStageName = ddiEnvironment.GetString("DDI.StageName", null, false);
				        if (String.IsNullOrEmpty(propStageName))
					        propStageName = Environment.GetEnvironmentVariable("DDI.StageName");
				        if (!String.IsNullOrEmpty(propStageName)) {
					        stageName = propStageName;
				        }
				        else {
					        List<String> stageNames = SysEnvironment.GetInstance().GetStageNames();
                        foreach (String s in stageNames)
                        {
                            // A case-insensitive substring test: host "srv-prod01" with stage
                            // names ["Test", "Prod"] gives "Prod"; the first match in list order
                            // wins.
                            if (HostName.ToLower().Contains(s.ToLower()))
                            {
                                stageName = s;
                                break;
                            }
                        }
					        // If no stage name matches the host, the first one is used; an empty
					        // list leaves the result null.
					        if (String.IsNullOrEmpty(stageName)) {
						        if (stageNames.Count > 0) {
							        stageName = stageNames[0];
						        }
					        }
				        }
				}
				// The result is not cached in m_stageName, so each read repeats the whole lookup.
				return stageName;

            }
		set {
            m_stageName = value;
		}
	}

	/// <summary>
	/// Ueberwacht Service-Kontext
	/// </summary>
	public static ServiceStatusMonitor StatusMonitor
	{
		get {
			return m_statusMonitor;
		}
		set {
            m_statusMonitor = value;
		}
	}

        /// <summary>
        /// Verzeichnis mit Webanwendungen: [HomePath]/webApps
        /// </summary>
    public static string WebAppsPath
    {
        get {
            string s = m_webAppsPath;
            // As with BinPath, the default is returned only if [HomePath]/webApps exists;
            // otherwise the result is null.
            if (string.IsNullOrEmpty(s))
            {
                string test = Path.Combine(HomePath, "webApps");
                if (Directory.Exists(test))
                {
                    s = test;
                }
            }
            return s;
        }
        set
        {
            m_webAppsPath = value;
        }
    }
        #endregion

    }
}
