/*
 * Holds an import rule simulation file history and a list of XML simulation files, persisted to
 * their own XML file. When Parent is an ImportRule, simulation files are copied into that rule's
 * data directory and resolved against it. Parent is not serialized, so after loading a caller has
 * to set it before GetFullPath or the copying in Save can work.
 */
using Newtonsoft.Json;
using Belveza.Ftp4Elo.Configuration;
using Belveza.Parsers.Expressions;
using System;
using System.IO;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
    [Serializable]
    [XmlRoot("configcache")]
    public class ServerConfigCache
    {
        #region Variables

        /// <summary>
        /// Each construction, including one made by XmlSerializer, replaces the instance that
        /// GetInstance returns.
        /// </summary>
        protected static ServerConfigCache m_singleton;
        protected string m_fileName = string.Empty;
        protected SimpleDic m_importRuleSimFileHistory = new SimpleDic();
        protected object m_parent = null;
        protected XMLSimulationFileCollection m_xmlSimulationFiles = null;
        #endregion

        #region Initializer
        public ServerConfigCache() : this(string.Empty) { }
        public ServerConfigCache(string fileName)
        {
            m_singleton = this;
            m_fileName = fileName;
            m_xmlSimulationFiles = new XMLSimulationFileCollection(this);
        }
        #endregion

        #region Methods

        #region File I/O

        /// <summary>
        /// Any exception while opening or parsing yields an empty cache bound to fileName, so a
        /// later Save creates the file at that path.
        /// </summary>
        public static ServerConfigCache FromFile(string fileName)
        {
            ServerConfigCache cfg = null;
            try
            {
                using (FileStream stm = File.OpenRead(fileName))
                {
                    cfg = FromStream(stm);
                    cfg.m_fileName = fileName;
                }
            }
            catch (Exception) { cfg = new ServerConfigCache(fileName); }
            return cfg;
        }
        /// <summary>
        /// Leaves FileName empty and Parent null; FromFile sets the file name afterwards.
        /// </summary>
        public static ServerConfigCache FromStream(Stream stm)
        {
            XmlSerializer ser = new XmlSerializer(typeof(ServerConfigCache));
            return (ServerConfigCache)ser.Deserialize(stm);
        }
        #endregion
        #region Setters/Getters
        public static ServerConfigCache GetInstance()
        {
            return m_singleton;

        }
        #endregion
        #region Save

        public void Save()
        {
            Save( m_fileName);
        }

        public void Save(string fileName)
        {
            using (FileStream stm = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                Save(stm);
            }
        }

        /// <summary>
        /// Combines the stored LocalFileName with the parent rule's data directory. It works only
        /// with an ImportRule parent and throws InvalidOperationException otherwise.
        /// </summary>
        public string GetFullPath( XMLSimulationFile simFile )
        {
            if( Parent is ImportRule)
            {
                string retVal = simFile.LocalFileName;
                string fileDir = ((ImportRule)Parent).GetDataDir();
                retVal = Path.Combine(fileDir, retVal);
                return retVal;
            }
            else { throw new InvalidOperationException(); }
        }

        /// <summary>
        /// For example, a new file C:\tmp\sample.xml whose Guid is g is copied, overwriting any
        /// existing file, to the data directory as g.xml, and LocalFileName becomes g.xml.
        /// IsNewFile is cleared so later saves do not copy it again. Without an ImportRule parent
        /// nothing is copied.
        /// </summary>
        public void Save(Stream stm)
        {
            /* new simulation files are copied into the data directory
             * under a GUID based local file name before serializing
             */
            if( Parent is ImportRule)
            {
                string fileDir = ((ImportRule)Parent).GetDataDir();
                foreach(XMLSimulationFile simFile in XMLSimulationFiles)
                {
                    if(simFile.IsNewFile)
                    {
                        string realFileNameTarget = Path.Combine(fileDir, simFile.Guid.ToString() + Path.GetExtension(simFile.FileName));
                        File.Copy(simFile.FileName, realFileNameTarget, true);
                        simFile.IsNewFile = false;
                        simFile.LocalFileName = Path.GetFileName(realFileNameTarget);
                    }
                }
            }

            
            XmlSerializer ser = new XmlSerializer(typeof(ServerConfigCache));
            ser.Serialize(stm, this);
        }
        #endregion
        #endregion
        #region Properties
        [XmlIgnore]
        public string FileName
        {
            get { return m_fileName; }
            set { m_fileName = value; }
        }
        [XmlArray("importrulesimfilehistory")]
        [XmlArrayItem("entry")]
        public SimpleDic ImportRuleSimFileHistory
        {
            get { return m_importRuleSimFileHistory; }
            set { m_importRuleSimFileHistory = value; }
        }
        [XmlIgnore]
        public object Parent
        {
            get { return m_parent; }
            set { m_parent = value; }
        }

        [XmlArray("xmlsimulationfiles")]
        [XmlArrayItem("xmlsimulationfile")]
        public XMLSimulationFileCollection XMLSimulationFiles
        {
            get { return m_xmlSimulationFiles; }
            // A null value is stored as it is, with no parent link.
            set { m_xmlSimulationFiles = value; if (value != null) value.Parent = this; }
        }
        #endregion
    }
}
