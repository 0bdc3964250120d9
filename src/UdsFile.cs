using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using Belveza.Forms;
using Belveza.IO;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
    /// <summary>
    /// Represents a Uds configuration file.
    /// Such a file contains multiple data sources
    /// </summary>
    [XmlRoot("config")]
    public class UdsConfigFile
    {
        /// <summary>
        /// The definition version of the config file
        /// </summary>
        [XmlAttribute("version")]
        public string Version
        {
            get;
            set;
        }

        /// <summary>
        /// The datasources
        /// </summary>
        [XmlArray("datasources"), XmlArrayItem("datasource")]
        public List<UdsDataSource> DataSources
        {
            // DataSources has no initializer, so it is null after deserialization when the
            // datasources element is absent.
            get;
            set;
        }

        /// <summary>
        /// Create UdsConfigFile instance from file
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static UdsConfigFile FromFile(string fileName)
        {
            // A missing file raises FileNotFoundException carrying the path. A present but
            // malformed file surfaces the XmlSerializer exception from FromStream.
            if (File.Exists(fileName))
            {
                using (FileStream fStm = File.OpenRead(fileName))
                {
                    UdsConfigFile configFile = UdsConfigFile.FromStream(fStm);
                    // Only instances loaded through FromFile remember their path; FromStream
                    // leaves m_fileName null.
                    configFile.m_fileName = fileName;
                    return configFile;
                }
            }
            else
            {
                throw new FileNotFoundException(fileName);
            }
        }

        /// <summary>
        /// Create UdsConfigFile instance from stream
        /// </summary>
        /// <param name="stm"></param>
        /// <returns></returns>
        public static UdsConfigFile FromStream(Stream stm)
        {
            XmlSerializer ser = new XmlSerializer(typeof(UdsConfigFile));
            return (UdsConfigFile)ser.Deserialize(stm);
        }
        private string m_fileName = null;
    }

    /// <summary>
    /// A datasource of a Uds configuration file
    /// </summary>
    public class UdsDataSource
    {
        /// <summary>
        /// Initialisation without parameters
        /// </summary>
        public UdsDataSource()
        {
            // Lists start empty, so a datasource without fields or options elements, or one built
            // in code, does not expose null collections by default.
            Options = new List<UdsOption>();
            Fields = new List<UdsField>();
        }

        /// <summary>
        /// The name of the data source
        /// </summary>
        [XmlAttribute("name")]
        public string Name
        {
            get;
            set;
        }


        /// <summary>
        /// The id of the data source
        /// </summary>
        [XmlAttribute("id")]
        public string Id
        {
            get;
            set;
        }

        /// <summary>
        /// The Sql statement of the data source
        /// </summary>
        [XmlElement("sql")]
        public string Sql
        {
            get;
            set;
        }

        /// <summary>
        /// The data source fields
        /// </summary>
        [XmlArray("fields"), XmlArrayItem("field")]
        public List<UdsField> Fields
        {
            get;
            set;
        }

        /// <summary>
        /// The data source options
        /// </summary>
        [XmlArray("options"), XmlArrayItem("option")]
        public List<UdsOption> Options
        {
            get;
            set;
        }

        /// <summary>
        /// Returns the data source name
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Returns null when the name attribute is absent.
            return Name;
        }
    }

    /// <summary>
    /// Represents a field in a datasource
    /// </summary>
    public class UdsField
    {
        /// <summary>
        /// The caption of the field
        /// </summary>
        [XmlAttribute("caption")]
        public string Caption
        {
            get;
            set;
        }

        /// <summary>
        /// The name of the field
        /// </summary>
        [XmlAttribute("name")]
        public string Name
        {
            get;
            set;
        }


        /// <summary>
        /// The select expression of the field
        /// </summary>
        [XmlAttribute("select")]
        public string Select
        {
            get;
            set;
        }

        /// <summary>
        /// The ordering of the field
        /// </summary>
        [XmlAttribute("order")]
        public string Order
        {
            get;
            set;
        }

        /// <summary>
        /// The where clause of the field
        /// </summary>
        [XmlAttribute("where")]
        public string Where
        {
            get;
            set;
        }
    }

    public class UdsOption
    {
        /// <summary>
        /// The name of the option
        /// </summary>
        [XmlAttribute("name")]
        public string Name
        {
            get;
            set;
        }


        /// <summary>
        /// The value of the option
        /// </summary>
        [XmlAttribute("value")]
        public string Value
        {
            get;
            set;
        }
    }

    public static class UdsUtils
    {
        public static string GetUdsPath()
        {
            string result = GetUdsServicePath();
            if (!string.IsNullOrEmpty(result))
            {
                // ImagePath points at the service executable, so going up twice gives the install
                // root. For example, C:\Uds\bin\host.exe becomes C:\Uds.
                result = Path.GetDirectoryName(Path.GetDirectoryName(result));
            }
            return result;
        }

        public static string GetUdsVersion()
        {
            // Stays null when the service is not registered, the ini file is absent, or the uds4
            // section lookup yields null.
            string uds4path = GetUdsPath();
            string result = null;
            if (!string.IsNullOrEmpty(uds4path))
            {
                string iniFile = Path.Combine(uds4path, "uds4config.ini");
                if (File.Exists(iniFile))
                {
                    var inf = INIFile.Load(iniFile);
                    var ini = inf.Sections["uds4"];
                    if (ini != null)
                        result = ini.GetString("version");
                }
            }
            return result;
        }


        public static string GetUdsServicePath()
        {
            string result = null;
            // Reads the Windows service entry under HKLM. OpenSubKey yields null when the service
            // is not installed, and the method then returns null.
            string procRunKeyName = @"SYSTEM\CurrentControlSet\Services\Uds4 WinServiceHost";
            using (Microsoft.Win32.RegistryKey procRunKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(procRunKeyName))
            {
                if (procRunKey != null)
                {
                    // Convert.ToString turns a missing value into an empty string, so callers must
                    // test for empty as well as null.
                    result = Convert.ToString(procRunKey.GetValue("ImagePath"));
                    if (!string.IsNullOrEmpty(result))
                    {
                        // ImagePath is quoted when the path contains spaces; the quotes are
                        // removed so the Path methods accept it.
                        result = result.Replace("\"", string.Empty);
                    }
                }
            }
            return result;
        }
    }
}
