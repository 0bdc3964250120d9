/*
 * Holds the whole server configuration as one object graph that XmlSerializer reads from and
 * writes to a single XML file, with child collections and settings objects each pointing back to
 * it through ParentConfig. Loading goes through FromFile, which first rewrites legacy action class
 * names in the file on disk, then deserializes and clears the dirty flag. Save writes an optional
 * timestamped backup, one XML file per import directory, the main XML file and a dataSources.json
 * beside it. Scalar setters mark the object dirty and raise IsDirtyChanged, and the most recently
 * constructed instance is exposed through GetInstance.
 */
using Ionic.Zip;
using Newtonsoft.Json;
using Belveza.Ftp4Elo.Configuration.Monitoring;
using Belveza.Parsers.Expressions;
using Belveza.Security;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using System.Xml.Serialization;
using File = System.IO.File;

namespace Belveza.Ftp4Elo.Configuration
{
    /// <summary>
    /// The XmlInclude attributes let the serializer accept MailAlert and ServletContainerSource
    /// objects where a base type is declared.
    /// </summary>
    [Serializable]
    [XmlRoot( "configuration" )]
    [XmlInclude( typeof( MailAlert ) )]
    [XmlInclude(typeof(ServletContainerSource))]
    public class ServerConfig :  IDirty, ISavable
    {
        #region Variables
        /// <summary>
        /// Not serialized, because AutoBackup is XmlIgnore, so every loaded instance starts with
        /// backups off until code turns them on.
        /// </summary>
        protected bool m_autoBackup = false;
        protected BackupTargetCollection m_backupTargets = new BackupTargetCollection();
        protected DataSourceCollection m_dataSources = new DataSourceCollection();
        protected bool m_enableFTPServer = true;
        protected string m_fileName = string.Empty;
        protected string m_globalFileIgnoreList = null;
        protected ImportDirCollection m_importDirectories = new ImportDirCollection();
        protected LPRPortSettingsCollection m_lprPorts = new LPRPortSettingsCollection();
        protected HttpServerSettings m_httpServer = new HttpServerSettings();
        protected Belveza.Ftp4Elo.Configuration.Monitoring.Configuration m_monitoringConfig = new Belveza.Ftp4Elo.Configuration.Monitoring.Configuration();

        /// <summary>
        /// XmlSerializer keeps this constructor default whenever the XML has no port element.
        /// </summary>
        protected int m_port = 21;
        protected string m_passivePortRange = string.Empty;
        protected string m_passiveAddressExternal = string.Empty;
        protected RepositoryCollection m_repositories = new RepositoryCollection();
        protected string m_keystoreFile = null;
        protected string m_keystorePassword = null;
        protected GlobalSettings m_globalSettings = new GlobalSettings();
        protected bool m_requireSSL = false;
        /// <summary>
        /// Every constructor run overwrites this, including the one XmlSerializer makes during
        /// FromFile. GetInstance therefore returns the most recently created configuration.
        /// </summary>
        protected static ServerConfig m_singleton;
        protected bool m_isDirty = false;
        protected TaskItemCollection m_scheduledTasks = new TaskItemCollection();
        protected string m_userPartDelimiter = "@";
        protected XMLMetaDocumentFormatRegistry m_formatRegistry = null;
        protected Staging.StagingEnvironmentCollection m_stagingEnvironments = new Staging.StagingEnvironmentCollection();

        protected string m_udsInstallPath = null;
        protected string m_eloInstallPath = null;
        protected ServicePoolCollection m_servicePools = new ServicePoolCollection();
        protected SFTPServerSettings m_sftpServer = new SFTPServerSettings();
        /// <summary>
        /// Private cache that the ImportRules getter refills from disk; it is never part of the
        /// XML.
        /// </summary>
        private BindingList<ImportRule> m_importRules = new BindingList<ImportRule>();
        #endregion

        #region Initializer
        /// <summary>
        /// Points every child collection and settings object at this instance. The property setters
        /// repeat this wiring when a child is replaced, so ParentConfig stays correct whether
        /// deserialization fills the initial objects or assigns new ones.
        /// </summary>
        public ServerConfig()
        {
            m_importDirectories.ParentConfig = this;
            m_repositories.ParentConfig = this;
            m_dataSources.ParentConfig = this;
            m_backupTargets.ParentConfig = this;
            m_httpServer.ParentConfig = this;
            m_monitoringConfig.ParentConfig = this;
            m_scheduledTasks.ParentConfig = this;
            m_stagingEnvironments.ParentConfig = this;
            m_lprPorts.ParentConfig = this;
            m_globalSettings.ParentConfig = this;
            m_servicePools.ParentConfig = this;
            m_sftpServer.ParentConfig = this;
            // The registry needs the owning config. Its formats are loaded later, when FileName is
            // assigned.
            m_formatRegistry = new XMLMetaDocumentFormatRegistry(this);
            m_singleton = this;
        }

        public ServerConfig(string fileName) : this()
        {
            m_fileName = fileName;
        }
        #endregion

        #region Methods
        #region Loading/Saving
        /// <summary>
        /// Legacy class names are migrated in the file before it is opened, so the deserializer
        /// only sees the migrated names. FileName is set afterwards through the property rather
        /// than the field, which also refreshes FormatRegistry; the stream overload cannot do that
        /// because it has no path.
        /// </summary>
        public static ServerConfig FromFile(string fileName)
        {
            ServerConfig cfg = null;
            PreflightUpdateLegacyJavaClassNames(fileName);
            using (FileStream stm = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                cfg = FromFile(stm, Path.GetDirectoryName(fileName));
                cfg.FileName = fileName;
            } return cfg;

        }

        /// <summary>
        /// Returns true only when at least one //action/classname text was replaced, and only then
        /// touches the file: it makes a backup, saves with whitespace preserved, and then records
        /// change info. Lookup uses the trimmed text, so a node holding " a.Old " that maps to
        /// "b.New" becomes exactly "b.New". Names missing from the map, or mapped to themselves,
        /// are left alone. A null, blank or missing path, or an empty map, returns false without
        /// loading anything.
        /// </summary>
        public static bool PreflightUpdateLegacyJavaClassNames(string fileName)
        {
            if (string.IsNullOrWhiteSpace(fileName) || !File.Exists(fileName))
                return false;

            var classNameMap = ActionFactory.CollectLegacyJavaClassNames();
            if (classNameMap.Count == 0)
                return false;

            var doc = new XmlDocument();
            // Keeps the original layout, so the rewritten file differs only in the replaced class
            // names.
            doc.PreserveWhitespace = true;
            doc.Load(fileName);

            var classNameNodes = doc.SelectNodes("//action/classname");
            if (classNameNodes == null || classNameNodes.Count == 0)
                return false;

            var changed = false;
            foreach (XmlNode node in classNameNodes)
            {
                if (node == null || string.IsNullOrWhiteSpace(node.InnerText))
                    continue;

                var current = node.InnerText.Trim();
                if (!classNameMap.TryGetValue(current, out var migrated))
                    continue;

                if (string.Equals(current, migrated, StringComparison.Ordinal))
                    continue;

                node.InnerText = migrated;
                changed = true;
            }

            if (!changed)
                return false;

            ConfigFileSyncHelper.BackupFile(fileName);
            doc.Save(fileName);
            ConfigFileSyncHelper.WriteChangeInfo(fileName, Environment.UserName);
            return true;
        }



        /// <summary>
        /// Deserializes without touching the file system. Property setters that run during
        /// deserialization call SetDirty, so the flag is reset afterwards through the field, which
        /// does not raise IsDirtyChanged. Only the first LPR port entry is checked and dropped when
        /// empty; later empty entries are kept.
        /// </summary>
        public static ServerConfig FromFile(Stream stm, string fileDir = null)
        {
            XmlSerializer ser = new XmlSerializer(typeof(ServerConfig));

            ServerConfig cfg = (ServerConfig)ser.Deserialize(stm);

            if (cfg.LPRPorts.Count > 0)
            {
                if (cfg.LPRPorts[0].IsEmpty())
                {
                    cfg.LPRPorts.Remove(cfg.LPRPorts[0]);
                }
            }
            cfg.m_isDirty = false;

            return cfg;
        }

        /// <summary>
        /// Backup and import-job directories are derived only when FileName is set. The timestamped
        /// copy is made only when AutoBackup is on and the file already exists. Import jobs are
        /// written before the main file.
        /// </summary>
        public void Save()
        {
            string backupDir = null;
            string impJobDir = null;
            if (!String.IsNullOrEmpty(m_fileName))
            {
                backupDir = Path.Combine(Path.GetDirectoryName(m_fileName), "Backup");
                impJobDir = Path.Combine(Path.GetDirectoryName(m_fileName), "ImportJobs");
            }
            if (m_autoBackup && File.Exists(m_fileName))
            {
                
                string ext = Path.GetExtension(m_fileName);
                string backupName = Path.GetFileNameWithoutExtension(m_fileName);
                if (!Directory.Exists(backupDir)) Directory.CreateDirectory(backupDir);
                // For example, server.xml becomes Backup\server-yyyyMMddHHmmss.xml using the
                // current local time; two saves within the same second reuse that name.
                backupName = backupName + "-" + DateTime.Now.ToString("yyyyMMddHHmmss");
                backupName += ext;
                backupName = Path.Combine(backupDir, backupName);
                if (File.Exists(backupName))
                {
                    // Clearing the attributes first removes a read-only flag that would otherwise
                    // make File.Delete fail.
                    File.SetAttributes(backupName, FileAttributes.Normal);
                    File.Delete(backupName);
                }
                File.Copy( m_fileName, backupName, true);
            }

            if (!String.IsNullOrEmpty(impJobDir))
            {
                if (!Directory.Exists(impJobDir)) Directory.CreateDirectory(impJobDir);
                // Each file is named from the directory's Guid, not its alias, so renaming an
                // alias keeps the same job file; no job file is deleted here.
                foreach (ImportDir dir in m_importDirectories)
                {
                    string dirName = Path.Combine(impJobDir, dir.Id.ToString() + ".xml");
                    dir.Save(dirName);
                }
            }
            Save(m_fileName);
        }

        /// <summary>
        /// Backs up the existing file through ConfigFileSyncHelper before FileMode.Create truncates
        /// it. dataSources.json is written into the same directory while the XML stream is still
        /// open; a bare file name with no directory part skips it. Change info is recorded only
        /// after the stream is closed.
        /// </summary>
        public void Save(string fileName)
        {
            ConfigFileSyncHelper.BackupFile(fileName);
            using (FileStream stm = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.Read))
            {
                string dataDir = Path.GetDirectoryName(fileName);
                Save(stm);
                if (!String.IsNullOrEmpty(dataDir))
                {
                    string fNameDS = Path.Combine(dataDir, "dataSources.json");
                    DataSources.Save(fNameDS);
                }
            }
            ConfigFileSyncHelper.WriteChangeInfo(fileName, Environment.UserName);
        }



        public void Save(Stream stm)
        {
            XmlSerializer ser = new XmlSerializer(typeof(ServerConfig));
            ser.Serialize(stm, this);
            // Goes through the property, so IsDirtyChanged subscribers are told about the save.
            this.IsDirty = false;
        }


        /// <summary>
        /// Writes the same XML as Save, but makes no backup, no dataSources.json and no change
        /// info, and leaves the dirty flag as it is.
        /// </summary>
        public void SaveCopy(string fileName)
        {
            using(FileStream stm = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.Read))
            {
                SaveCopy(stm);
            }
        }


        public void SaveCopy(Stream stm)
        {
            XmlSerializer ser = new XmlSerializer(typeof(ServerConfig));
            ser.Serialize(stm, this);
        }


        #endregion

        #region Configuration Setters/Getters



        #endregion
        #endregion

        #region Properties

        [XmlIgnoreAttribute]
        public bool AutoBackup
        {
            get { return m_autoBackup; }
            set { m_autoBackup = value; }
        }

        [XmlArray("backuptargets")]
        [XmlArrayItem("backuptarget")]
        public BackupTargetCollection BackupTargets
        {
            get { return m_backupTargets; }
            // Replacing the collection re-points it to this instance but does not mark the config
            // dirty. DataSources, ImportDirectories, Repositories, ScheduledTasks and ServicePools
            // behave the same way.
            set { m_backupTargets = value; m_backupTargets.ParentConfig = this; }
        }

        [XmlArray("datasources")]
        [XmlArrayItem("datasource")]
        public DataSourceCollection DataSources
        {
            get { return m_dataSources; }
            set { m_dataSources = value; m_dataSources.ParentConfig = this; }
        }

        [XmlElement("eloinstallpath")]
        public string ELOInstallPath
        {
            get { return m_eloInstallPath; }
            set { m_eloInstallPath = value; SetDirty(); }
        }

        [XmlElement("ftpenabled")]
        public bool EnableFTPServer
        {
            get { return m_enableFTPServer; }
            set { m_enableFTPServer = value; SetDirty(); }
        }

        [XmlIgnore]
        public string FileName
        {
            get { return m_fileName; }
            // Every assignment reloads the FormatRegistry formats. FileName is not serialized, so
            // callers loading from a stream must set it themselves.
            set { m_fileName = value; m_formatRegistry.FillFormats(); }
        }
        [XmlIgnore]
        public XMLMetaDocumentFormatRegistry FormatRegistry
        {
            get { return m_formatRegistry; }
        }

        [XmlElement("globalfileignorelist")]
        public string GlobalFileIgnoreList
        {
            get { return m_globalFileIgnoreList; }
            set { m_globalFileIgnoreList = value; SetDirty(); }
        }


        [XmlArray("import")]
        [XmlArrayItem("importdir")]
        public ImportDirCollection ImportDirectories
        {
            get { return m_importDirectories; }
            set { m_importDirectories = value; value.ParentConfig = this; }
        }

        [XmlIgnore]
        public List<ImportDir> ImportDirectoriesSorted
        {
            // Builds a new list sorted by Alias on every read; changing that list does not change
            // ImportDirectories.
            get { List<ImportDir> retVal = new List<ImportDir>(); retVal.AddRange(this.ImportDirectories.OrderBy<ImportDir, string>(i => i.Alias)); return retVal; }
        }
        [XmlIgnore]
        public bool IsDirty
        {
            get { return m_isDirty; }
            // Raises IsDirtyChanged on every assignment, even when the value is unchanged.
            set { m_isDirty = value; if (IsDirtyChanged != null) IsDirtyChanged(this, new EventArgs()); }
        }

        /// <summary>
        /// XmlElement on a collection writes each port as a repeated lpr element with no wrapping
        /// element.
        /// </summary>
        [XmlElement("lpr")]
        public LPRPortSettingsCollection LPRPorts
        {
            get { return m_lprPorts; }
            set { m_lprPorts = value; m_lprPorts.ParentConfig = this; SetDirty(); }
        }

        [XmlElement("httpserver")]
        public HttpServerSettings HttpServer
        {
            get { return m_httpServer; }
            set { m_httpServer = value; m_httpServer.ParentConfig = this; SetDirty(); }
        }

        [XmlElement("monitoringconfig")]
        public Monitoring.Configuration MonitoringConfig
        {
            get { return m_monitoringConfig; }
            set { m_monitoringConfig = value; m_monitoringConfig.ParentConfig = this; SetDirty(); }
        }

        [XmlElement("keystorefile")]
        public string KeystoreFile
        {
            get { return m_keystoreFile; }
            set { m_keystoreFile = value; SetDirty(); }
        }

        [XmlIgnore]
        public string KeystorePassword
        {
            // The getter decrypts values that are recognised as encrypted and passes any other
            // value through. The setter encrypts plain text and keeps input that is already
            // encrypted. This property itself is not serialized; KeystorePasswordEncrypted carries
            // the value to XML.
            get { string retVal = string.Empty; if (Belveza.Security.Utils.IsEncrypted(m_keystorePassword)) retVal = Belveza.Security.Utils.DecryptPassword(m_keystorePassword); else retVal = m_keystorePassword; return retVal; }
            set { if (!Belveza.Security.Utils.IsEncrypted(value)) m_keystorePassword = Belveza.Security.Utils.EncryptPassword(value); else m_keystorePassword = value; SetDirty(); }
        }

        /// <summary>
        /// This is the XML form of the password. Its setter goes through KeystorePassword, so a
        /// plain-text value found in the file is encrypted on load and written back encrypted on
        /// the next save. It is hidden from property grids.
        /// </summary>
        [XmlElement("keystorepassword"), System.ComponentModel.Browsable(false)]
        public string KeystorePasswordEncrypted
        {
            get { return m_keystorePassword; }
            set { KeystorePassword = value; }
        }

        /// <summary>
        /// With no XmlElement attribute, XmlSerializer uses the property name GlobalSettings as the
        /// element name.
        /// </summary>
        public GlobalSettings GlobalSettings
        {
            get { return m_globalSettings; }
            set { m_globalSettings = value; value.ParentConfig = this; SetDirty(); }
        }

        [XmlElement("passiveports")]
        public string PassivePortRange
        {
            get { return m_passivePortRange; }
            set { m_passivePortRange = value; SetDirty(); }
        }

        [XmlElement("passiveaddressexternal")]
        public string PassiveAddressExternal
        {
            get { return m_passiveAddressExternal; }
            set { m_passiveAddressExternal = value; SetDirty(); }
        }

        [XmlElement("port")]
        public int Port
        {
            get { return m_port; }
            set { m_port = value; SetDirty(); }
        }

        /// <summary>
        /// The element name selects the concrete repository type; for example, a saprepository
        /// element is read as SAPRepository.
        /// </summary>
        [XmlArray("repositories")]
        [XmlArrayItem("repository", typeof(Repository))]
        [XmlArrayItem("saprepository", typeof(SAPRepository))]
        [XmlArrayItem("ngxrepository", typeof(NGXRepository))]
        [XmlArrayItem("sharepointrepository", typeof(SharePointRepository))]
        [XmlArrayItem("cmisrepository", typeof(CmisRepository))]
        [XmlArrayItem("o365repository", typeof(O365Repository))]
        public RepositoryCollection Repositories
        {
            get { return m_repositories; }
            set { m_repositories = value; value.ParentConfig = this; }
        }
        [XmlElement("requiressl")]
        public bool RequireSSL
        {
            get { return m_requireSSL; }
            set { m_requireSSL = value; SetDirty(); }
        }

        [XmlArray("scheduledtask")]
        [XmlArrayItem("taskitem")]
        public TaskItemCollection ScheduledTasks
        {
            get { return m_scheduledTasks; }
            set { m_scheduledTasks = value; m_scheduledTasks.ParentConfig = this; }
        }

        [XmlElement("sftpserver")]
        public SFTPServerSettings SFTPServerSettings
        {
            get { return m_sftpServer; }
            set { m_sftpServer = value; m_sftpServer.ParentConfig = this; SetDirty(); }
        }

        [XmlArray("servicepools")]
        [XmlArrayItem("servicepool")]
        public ServicePoolCollection ServicePools
        {
            get { return m_servicePools; }
            set { m_servicePools = value; m_servicePools.ParentConfig = this; }
        }

         
        [XmlArray("stagingenvironments")]
        [XmlArrayItem("stagingenvironment")]
        public Staging.StagingEnvironmentCollection StagingEnvironments
        {
            get { return m_stagingEnvironments; }
            set { m_stagingEnvironments = value; m_stagingEnvironments.ParentConfig = this; SetDirty(); }
        }

        [XmlElement("udsinstallpath")]
        public string UDSInstallPath
        {
            get { return m_udsInstallPath; }
            set { m_udsInstallPath = value; SetDirty(); }
        }

        [XmlElement("userpartdelimiter")]
        public string UserPartDelimiter
        {
            get { return m_userPartDelimiter; }
            set { m_userPartDelimiter = value; SetDirty(); }
        }
        #endregion

        #region Property Setters Getters

        /// <summary>
        /// Scalar setters call this. The flag then stays set until Save(Stream) clears it.
        /// </summary>
        public void SetDirty()
        {
            IsDirty = true;
        }

        #region Singleton
        /// <summary>
        /// Returns the last constructed instance, or null before any ServerConfig has been created.
        /// Clone does not replace it, because binary deserialization does not run constructors.
        /// </summary>
        public static ServerConfig GetInstance()
        {
            return m_singleton;
        } 
        #endregion
        #endregion
        #region Events

        /// <summary>
        /// The field-level NonSerialized keeps subscribers out of the binary copy that Clone makes.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler IsDirtyChanged;

        #endregion
        #region ensure
        /// <summary>
        /// Creates each missing import directory path. A failure on one entry is ignored so the
        /// remaining entries are still tried, and nothing reports which ones failed.
        /// </summary>
        public void EnsurePaths()
        {
            foreach (ImportDir d in ImportDirectories)
            {
                try
                {
                    if ( !Directory.Exists(d.Path))
                    {
                        Directory.CreateDirectory(d.Path);
                    }
                }
                catch (Exception) { };
            }
        }
        #endregion
        #region helper for observers
        /// <summary>
        /// The configured path wins. Only when it is null or empty is the installed location
        /// queried, and any failure there leaves the empty value in place.
        /// </summary>
        public string GetELOInstallPath()
        {
            string retVal = this.ELOInstallPath;
            if (String.IsNullOrEmpty(retVal)) {
                try
                {
                    retVal = EloUtils.GetELOInstallPath();
                }
                catch (Exception) { }
            }
            return retVal;
        }

        /// <summary>
        /// Keys are lower-cased paths and the comparer ignores case, so "C:\Logs" and "c:\logs"
        /// count once and the first spelling seen is kept. Sources are read in this order:
        /// configured LogFilePaths (taken as given), then the logger config file, then the logs
        /// folder under the install path if it exists.
        /// </summary>
        public string[] GetLogPaths()
        {
            var retVal = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
            if( GlobalSettings.LogFilePaths.Count > 0)
            {
                foreach(string p in GlobalSettings.LogFilePaths)
                {
                    if (!retVal.ContainsKey(p.ToLower())) retVal.Add(p.ToLower(), p);
                }
            }
            

            string fName = Ftp4EloGlobals.LoggerConfigFile;
            
            if (File.Exists(fName))
            {
                // The file name decides the parser. For logback.xml, the directory of each
                // appender file is added without an existence check; any other file is read as
                // log4j, and its single directory is added only if it exists.
                if (fName.EndsWith("logback.xml", StringComparison.CurrentCultureIgnoreCase)) {
                    var logFilePaths = Belveza.Diagnostics.Loggers.LogbackUtils.GetLoggerFilePaths(fName);
                    foreach (var kvp in logFilePaths)
                    {
                        string path = kvp.Value;
                        string dir = Path.GetDirectoryName(path);
                        if (!retVal.ContainsKey(dir.ToLower())) retVal.Add(dir.ToLower(), dir);
                    }
                }
                else
                {
                    string logfilePath = Belveza.Diagnostics.Loggers.Log4j.Log4jUtils.GetLogFilePath(fName);
                    if (!String.IsNullOrEmpty(logfilePath))
                    {
                        string logdir = Path.GetDirectoryName(logfilePath);
                        if (Directory.Exists(logdir))
                        {
                            if (!retVal.ContainsKey(logdir.ToLower())) retVal.Add(logdir.ToLower(), logdir);
                        }
                    }
                }
            }
            string eloPath = GetELOInstallPath();
            if(!string.IsNullOrEmpty(eloPath))
            {
                string localLogsPath = Path.Combine(eloPath, "logs");
                if( Directory.Exists(localLogsPath))
                {
                    if (!retVal.ContainsKey(localLogsPath.ToLower())) retVal.Add(localLogsPath.ToLower(), localLogsPath);
                }
            }

            return retVal.Values.ToArray();
        }

        /// <summary>
        /// Overwrites stored passwords on this instance, in place, with the given placeholder.
        /// Repository entries get Password; SAPRepository entries reached by the second branch get
        /// Password and HTTPPassword; any other repository type keeps its values.
        /// </summary>
        public void ClearPasswords(string dummyPassword = "password")
        {
            foreach(RepositoryBase r in this.Repositories)
            {
                if (r is Repository)
                {
                    ((Repository)r).Password = dummyPassword;
                }
                else if (r is SAPRepository)
                {
                    ((SAPRepository)r).Password = dummyPassword;
                    ((SAPRepository)r).HTTPPassword = dummyPassword;
                }

            }
        }


        #endregion
        #region Deep copy

        /// <summary>
        /// Makes a deep copy by a binary round trip through memory. Every object reachable from
        /// this instance must be marked Serializable, and IsDirtyChanged subscribers are not
        /// copied.
        /// </summary>
        public ServerConfig Clone()
        {
            ServerConfig retVal = null;
            using (var stream = new System.IO.MemoryStream())
            {
                var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                formatter.Serialize(stream, this);
                stream.Seek(0, System.IO.SeekOrigin.Begin);
                retVal = formatter.Deserialize(stream) as ServerConfig;
            }
            return retVal;
        }
        #endregion

        #region computed lists
        /// <summary>
        /// Gets the ImportRules.
        /// </summary>
        [XmlIgnoreAttribute]
        [JsonIgnore]
        public BindingList<ImportRule> ImportRules 
        {
            // Reloads from disk on every read: the list is cleared, then refilled from all
            // importrule*.xml files in the directory of FileName. Any exception ends loading
            // silently and returns whatever was read so far. Without a file name or an existing
            // directory, the previous contents are returned unchanged. The same BindingList
            // instance is always returned, so bindings stay attached.
            get 
            {
                try
                {
                    if (!string.IsNullOrEmpty(m_fileName))
                    {
                        string dir = Path.GetDirectoryName(m_fileName);
                        if (System.IO.Directory.Exists(dir))
                        {
                            string[] files = Directory.GetFiles(dir, "importrule*.xml");
                            m_importRules.Clear();
                            foreach (string f in files)
                            {
                                foreach (ImportRule rule in ImportRulesDefFile.FromFile(f).ImportRules) m_importRules.Add(rule);
                            }

                        }
                    }
                }
                catch (Exception) { }

                return m_importRules; 
            }
        }

        #endregion
        #region Copying

        /// <summary>
        /// Returns true only when srcName exists and dstName is not already taken. The copy gets a
        /// new Guid, so it is saved to its own ImportJobs file. With changePath, the path becomes a
        /// sibling folder named after the new alias, so D:\in\orders copied as orders2 becomes
        /// D:\in\orders2; an empty path stays empty.
        /// </summary>
        public bool CopyImportDir(string srcName, string dstName, bool changePath = false)
        {
            bool retVal = false;
            ImportDir src = this.ImportDirectories.GetByAliasName(srcName);
            ImportDir dst = this.ImportDirectories.GetByAliasName(dstName);
            if (src != null)
            {
                if (dst == null)
                {
                    ImportDir newDir = src.Clone() as ImportDir;
                    newDir.Alias = dstName;
                    newDir.Id = Guid.NewGuid();
                    ImportDirectories.Add(newDir);
                    if (changePath)
                    {
                        if (!string.IsNullOrEmpty(newDir.Path))
                        {
                            string dir = Path.GetDirectoryName(newDir.Path);
                            dir = Path.Combine(dir, newDir.Alias);
                            newDir.Path = dir;
                        }
                    }
                    retVal = true;
                }
            }

            return retVal;
        }

        #endregion
    }
}
