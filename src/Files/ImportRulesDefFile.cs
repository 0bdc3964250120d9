/*
 * Holds one set of import rules, read from and written to XML with root element metaexport, or to
 * JSON for files ending in .json. Each instance has a GUID that names its data folder beside the
 * file; a freshly generated GUID is written back on load, so the folder name stays stable across
 * runs. Saving to a path backs up the old file first and records a change entry afterwards. The
 * rule collection keeps a back reference to this object through its Parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Belveza.Ftp4Elo.Configuration.Security;
using System.Xml.Serialization;
using System.Collections;
using System.ComponentModel;
using System.IO;
using Newtonsoft.Json;
using System.Windows.Forms;

namespace Belveza.Ftp4Elo.Configuration
{
	[Serializable()]
	[XmlRoot("metaexport")]
	public class ImportRulesDefFile : INotifyPropertyChanged
	{
		/*
		 *  declarations
		 */
		private String m_fileName = String.Empty;

		/// <summary>
		/// Created in the constructor with this object as owner; the ImportRules setter sets Parent
		/// again when the collection is replaced.
		/// </summary>
		private ImportRuleCollection m_importRules = null;

		[field: NonSerialized]
		public event EventHandler IsDirtyChanged;

		private bool m_isDirty = false;

		private Hashtable m_extendedProperties = new Hashtable();

		/// <summary>
		/// A new GUID for each instance; deserialization overwrites it when the file contains one.
		/// </summary>
		private Guid m_guid = Guid.NewGuid();

		/// <summary>
		/// Stays true until the Guid setter runs or the object is saved, which tells FromFile
		/// whether the GUID was generated rather than read.
		/// </summary>
		private bool m_isInitialGuid = true;
		private String m_namespace = null;

		/*
		 *  routines
		 */


		public ImportRulesDefFile()
		{
			m_importRules = new ImportRuleCollection(this);
		}

        public static ImportRulesDefFile[] FromDir(string dir)
        {
            List<ImportRulesDefFile> importRules = new List<ImportRulesDefFile>();
            // Only files directly in dir that match ImportRule-*.xml are loaded; a file that fails
            // to load aborts the whole call.
            string[] rules = Directory.GetFiles(dir, "ImportRule-*.xml");
            foreach (string rulefile in rules)
            {
                importRules.Add(ImportRulesDefFile.FromFile(rulefile));
            }
            return importRules.ToArray();
        }


		public static ImportRulesDefFile FromStream(Stream stm)
		{
			System.Xml.Serialization.XmlSerializer ser = new System.Xml.Serialization.XmlSerializer(typeof(ImportRulesDefFile));

			return (ImportRulesDefFile)ser.Deserialize(stm);
		}

		public static ImportRulesDefFile FromFile(String fileName)
		{
			ImportRulesDefFile instance = null;

			using (FileStream stm = new FileStream(fileName, FileMode.Open, FileAccess.Read))
			{
				// The extension is compared case-insensitively, so .JSON also selects JSON.
				if (String.Compare(Path.GetExtension(fileName), ".json", true) == 0)
					instance = JsonConvert.DeserializeObject<ImportRulesDefFile>(new StreamReader(stm, Encoding.UTF8).ReadToEnd());
				else instance = FromStream(stm);
				instance.m_fileName = fileName;
			}
			// A file without a stored GUID is rewritten at once so the generated one persists,
			// which also creates a backup and a change entry.
			if (instance.m_isInitialGuid)
			{
				instance.Save();
			}

			return instance;
		}

		
		public String GetDataDir()
		{
			// For example, a rules file in folder R gives R\Data\Rules_ followed by the GUID as 32
			// uppercase hex digits without dashes; the folder is created when missing.
			String path = Path.Combine(Path.Combine(Path.GetDirectoryName(m_fileName), "Data"), "Rules_" + m_guid.ToString().Replace("-","").ToUpper());

			if (!Directory.Exists(path)) Directory.CreateDirectory(path);

			return path;
		}

		public void Save()
		{
			Save(m_fileName);
		}

		public void Save(string fileName)
		{
            // The backup is taken before FileMode.Create truncates the target.
            ConfigFileSyncHelper.BackupFile(fileName);
            using (FileStream stm = new FileStream(fileName, FileMode.Create, FileAccess.Write))
    		{
    			SerializationType serType = SerializationType.XML;
                string ext = Path.GetExtension(fileName);
                if (String.Compare(ext, ".json", true) == 0) serType = SerializationType.JSON;
    
    			Save(stm,serType);
            }
            // The path is remembered only after writing succeeds, so later Save() calls use the
            // new file.
            m_fileName = fileName;
            ConfigFileSyncHelper.WriteChangeInfo(fileName, Environment.UserName);
        }

		/// <summary>
		/// In JSON mode, disposing the writer also closes stm; in XML mode the stream stays open
		/// for the caller.
		/// </summary>
		public void Save(Stream stm, SerializationType serType = SerializationType.XML)
        {
			if (serType == SerializationType.XML)
        	{
	        	System.Xml.Serialization.XmlSerializer ser = new XmlSerializer(typeof(ImportRulesDefFile));
        		ser.Serialize(stm, this);
        	}
        	else if (serType == SerializationType.JSON)
        	{
        		using (StreamWriter writer = new StreamWriter(stm, Encoding.UTF8))
				{
					string json = JsonConvert.SerializeObject(this);
					writer.Write(json);
				}
        	}
        	// After any save the GUID counts as persisted, so FromFile will not rewrite the file.
        	m_isInitialGuid = false;
        }

		public void SaveCopy(string fileName)
		{
			/*
			 *  Neue Methode f&uuml;r das Abspeichern einer Kopie der Importregel. 
			 *  Anders als bei Save() wird hier immer
			 *  im XML Format geschrieben.
			 */

			using(FileStream stm = new FileStream(fileName, FileMode.Create, FileAccess.Write)) 
			{
				Save(stm, SerializationType.XML);
			}
		}

		public void SaveCopy(Stream stm)
		{
			/*
			 *  Neue Methode f&uuml;r das Abspeichern einer Kopie der Importregel. 
			 *  Anders als bei Save() wird hier immer
			 *  im XML Format geschrieben.
			 */

			System.Xml.Serialization.XmlSerializer ser = new XmlSerializer(typeof(ImportRulesDefFile));
			ser.Serialize(stm, this);
		}

		/** Properties ************************/
		[XmlElement("namespace")]
		public string Namespace
		{
			get{ return m_namespace; }
			set
			{
				m_namespace = value;
				// Only Namespace raises PropertyChanged; the other setters do not.
				if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("Namespace"));
			}
		}

		[XmlIgnore()]
		public String FileName
		{
			get { return m_fileName; }
            set { m_fileName = value; }
		}


		/// <summary>
		/// XmlIgnore keeps this out of XML only; Json.NET does not honour that attribute, so JSON
		/// output still includes it.
		/// </summary>
		[XmlIgnore()]
		public Hashtable ExtendedProperties
		{
			get { return m_extendedProperties; }
			set { m_extendedProperties = value; }
		}

		[XmlElement("guid")]
		public Guid Guid
		{
			get { return m_guid; }
			set 
			{
				m_guid = value;
				m_isInitialGuid = false;
			}
		}


		[XmlIgnore()]
		public bool HasBusinessObjects
		{
			get
			{
				// Stops at the first rule that reports business objects; an empty collection gives
				// false.
				bool hasBO = false;
				foreach(ImportRule rule in m_importRules)
				{
					if (rule.HasBusinessObjects)
					{
						hasBO = true;
						break;
					}
				}
				return hasBO;
			}
		}

		[XmlElement("importrule")]
		public ImportRuleCollection ImportRules
		{
			get { return m_importRules; }
			set 
			{ 
				m_importRules = value;
				m_importRules.Parent = this;
			}
		}

		public bool IsDirty
		{
			get{ return m_isDirty; }
			set
			{
				m_isDirty = value;
				if (IsDirtyChanged != null) IsDirtyChanged(this, new EventArgs());
			}
		}
		#region INotifyPropertyChanged Member

		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;

		#endregion

		public override string ToString()
		{
			return FileName;
		}
	}
}
