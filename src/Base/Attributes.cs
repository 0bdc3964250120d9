/*
 * Loads, saves and tracks XML-serialized configuration objects. XMLMetaDocumentFormatRegistry
 * keeps a bindable list of document formats that mirrors a "MetaDescriptors" folder beside the
 * server config file. Adding a format to the list writes it to that folder, while FillFormats
 * rebuilds the list from the .xmdf files there plus any .xsl file that no descriptor references,
 * with list events suppressed so the reload writes nothing back. XMLSerializableBase<T> supplies
 * XmlSerializer-based loading and saving through files and streams. XMLSimulationFile entries live
 * in a collection that keeps each item's Parent pointing at itself.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
    [Serializable]
    public class XMLMetaDocumentFormatRegistry
    {
        #region Variables

        /// <summary>
        /// Both outside code and FillFormats add to this list; an ItemAdded event saves the new
        /// item to disk unless m_freezeEvents is set.
        /// </summary>
        private BindingList<XMLMetaDocumentFormat> m_formats = new BindingList<XMLMetaDocumentFormat> ();
		private ServerConfig m_serverConfig = null;
		/// <summary>
		/// True only while FillFormats runs, so that formats read from disk are not saved straight
		/// back.
		/// </summary>
		private bool m_freezeEvents = false;
		#endregion
		#region Constructor
		public XMLMetaDocumentFormatRegistry(ServerConfig serverConfig)
		{
			m_serverConfig = serverConfig;
			// Because the handler is attached here, every Add made through Formats after
			// construction persists the format.
			m_formats.ListChanged += m_formats_ListChanged;
		}
		#endregion
		#region Methods
		/// <summary>
		/// Resolves the folder from the directory of the server config file and creates it on first
		/// use. For example, a config at C:\cfg\server.xml gives C:\cfg\MetaDescriptors. It depends
		/// on m_serverConfig.FileName being set.
		/// </summary>
		private string getConfigDir()
		{
			string dir = Path.Combine (Path.GetDirectoryName (m_serverConfig.FileName), "MetaDescriptors");
			if (!Directory.Exists (dir)) {
				Directory.CreateDirectory (dir);
			}
			return dir;
		}
		#endregion
		#region Events

		/// <summary>
		/// Only additions are persisted. Removing or editing an item in the list leaves its file on
		/// disk as it is.
		/// </summary>
		private void m_formats_ListChanged (object sender, ListChangedEventArgs e)
		{
			if (m_freezeEvents)
				return;
			if (e.ListChangedType == ListChangedType.ItemAdded) {
				// Save it
				XMLMetaDocumentFormat format = this.m_formats [e.NewIndex];
				string dir = getConfigDir ();

				// The file is named after the format's Id, so two formats with the same Id write
				// to the same .xmdf file and the later one replaces the earlier.
				string fileName = Path.Combine (dir, format.Id.ToString () + ".xmdf");
				format.Save (fileName);
			}
		}
        #endregion

        #region METHODS
				internal void FillFormats ()
				{
					// Events are frozen before Clear and Add so that neither the reset nor the
					// reload triggers the save handler.
					m_freezeEvents = true;
					this.Formats.Clear ();
					if (!string.IsNullOrEmpty (this.m_serverConfig.FileName)) {
						string dir = getConfigDir ();

						// Holds the lower-cased names of XSL files that a loaded descriptor
						// already references, so that those files are not listed a second time as
						// bare XSL formats.
						System.Collections.Generic.List<string> ignoreXsl = new System.Collections.Generic.List<string> ();
						if (Directory.Exists (dir)) {
							var files = Directory.GetFiles (dir, "*.xmdf");
							foreach (var file in files) {
								// A descriptor file that fails to load is skipped silently, and
								// the remaining files are still read.
								try {
									var format = XMLMetaDocumentFormat.FromFile (file);
									this.Formats.Add (format);
									if (!string.IsNullOrEmpty (format.XslFileName)) {
										ignoreXsl.Add (format.XslFileName.ToLower ());
									}
								} catch (Exception) {
	
								}
							}
						}
					
					// fill xsl file formats	
					var xslFiles = Directory.GetFiles (dir, "*.xsl");
					// Each .xsl file becomes a format of type XSL whose Name and XslFileName are
					// the bare file name. For example, if a descriptor references "Invoice.XSL",
					// the file invoice.xsl matches after lower-casing and is skipped.
					foreach (var xslFile in xslFiles) {
							var item = new XMLMetaDocumentFormat ();
							var name = Path.GetFileName (xslFile);
							if (ignoreXsl.Contains (name.ToLower ())) {
								continue;
							}
							item.Name = Path.GetFileName (xslFile);
							item.Type = MetaFileDescriptorType.XSL;
							item.XslFileName = Path.GetFileName (xslFile);
							this.Formats.Add (item);
						}
					}
					
					// Events resume only after the list is rebuilt, so later Add calls through
					// Formats save again.
					m_freezeEvents = false;
				}
		#endregion
		#region Properties

		public BindingList<XMLMetaDocumentFormat> Formats {
            get {
                return m_formats;
            }
        }
        #endregion
    }

    [Serializable]
    public abstract class XMLSerializableBase<T> : CloningBase<XMLSerializableBase<T>>, Belveza.Ftp4Elo.Configuration.IFileName
    {
        #region Variables
        protected string m_fileName = null;
        #endregion

        #region PROPERTIES
        /// <summary>
        /// The filename of this instance
        /// </summary>
        [XmlIgnore]
        public string FileName
        {
            get { return m_fileName; }
            set { m_fileName = value; }
        }
        #endregion

        #region METHODS
        /// <summary>
        /// The file is opened read-only and shared for reading. After deserializing, the path is
        /// recorded through an IFileName cast, so T has to implement IFileName, and the
        /// deserializer has to return an object.
        /// </summary>
        public static T FromFile(string fileName)
        {
            T res = default(T);

            using (FileStream fstm = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                res = XMLSerializableBase<T>.FromStream(fstm);

                ((IFileName)res).FileName = fileName;
            }

            return res;
        }

        public static T FromStream(Stream stm)
        {
            // A new XmlSerializer for T is built on every call. The stream is read from its
            // current position.
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
            return (T)serializer.Deserialize(stm);
        }

        /// <summary>
        /// Records the path as this instance's FileName before writing, and File.Create truncates
        /// any existing file.
        /// </summary>
        virtual public void Save(string fileName)
        {
          
                using (FileStream fstm = System.IO.File.Create(fileName))
            {
                this.m_fileName = fileName;
                Save(fstm);
            }

        }

        virtual public void Save(Stream stm)
        {
            // Serializes this instance under typeof(T), so the object has to be an instance of T.
            XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
            serializer.Serialize(stm, this);
        }

        /// <summary>
        /// Writes a copy to another file while leaving FileName unchanged, unlike Save(string).
        /// </summary>
        public void SaveAs(String fileName)
        {
            using (FileStream fstm = System.IO.File.Create(fileName))
            {
                Save(fstm);
            }
        }
        #endregion
    }

    [Serializable]
    [System.Xml.Serialization.XmlRoot("xmlsimfile")]
    public class XMLSimulationFile
    {
        #region PROPERTIES
        string m_caption = string.Empty;

        [XmlElement("caption")]
        public string Caption
        {
            get { return m_caption; }
            set { m_caption = value; }
        }

        string m_fileName = string.Empty;

        [XmlElement("filename")]
        public string FileName
        {
            get { return m_fileName; }
            set { m_fileName = value; }
        }

        string m_localFileName = string.Empty;

        [XmlElement("localfilename")]
        public string LocalFileName
        {
            get { return m_localFileName; }
            set { m_localFileName = value; }
        }

        /// <summary>
        /// Every new instance starts with a fresh Guid. Deserialization replaces it when the XML
        /// has a guid element.
        /// </summary>
        Guid m_guid = Guid.NewGuid();

        [XmlElement("isnewfile")]
        public bool IsNewFile
        {
            get { return m_isNewFile; }
            set { m_isNewFile = value; }
        }

        bool m_isNewFile = true;

        [XmlElement("guid")]
        public Guid Guid
        {
            get { return m_guid; }
            set { m_guid = value; }
        }

        string m_xslStylesheet = string.Empty;

        /// <summary>
        /// This field is not serialized. XMLSimulationFileCollection sets it when an item is
        /// inserted or replaced.
        /// </summary>
        private XMLSimulationFileCollection m_parent = null;

		/// <summary>
		/// The parent object instance
		/// </summary>
		[XmlIgnore()]
        public XMLSimulationFileCollection Parent
        {
            get { return m_parent; }
            set { m_parent = value; }
        }

        [XmlElement("xslstylesheet")]
        public string XslStylesheet
        {
            get { return m_xslStylesheet; }
            set { m_xslStylesheet = value; }
        }
        #endregion

        /// <summary>
        /// Convert to a simple string representation.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // For example, caption "Orders" with file name C:\in\a.xml gives "Orders (a.xml)".
            // With an empty caption the result is just "a.xml".
            string displayItem = Path.GetFileName(m_fileName);
            if (!string.IsNullOrEmpty(m_caption))
            {
                displayItem = m_caption + " (" + displayItem + ")";
            }
            return displayItem;
        }
    }

    [Serializable]
    public class XMLSimulationFileCollection : BindingList<XMLSimulationFile>
    {
        #region PROPERTIES
        private ServerConfigCache m_parent = null;

		/// <summary>
		/// The parent object instance
		/// </summary>
		[XmlIgnore()]
        public ServerConfigCache Parent
        {
            get { return m_parent; }
            set { m_parent = value; }
        }
		#endregion

		#region CONSTRUCTOR
		public XMLSimulationFileCollection()
        {
		}
        public XMLSimulationFileCollection(ServerConfigCache cache)
        {
            m_parent = cache;
        }
        #endregion
        #region METHODS
        /// <summary>
        /// Retrieve the item from the list with the given fileName.
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public XMLSimulationFile GetByFileName(string fileName)
        {
            XMLSimulationFile res = null;

            // This is a linear scan that compares the whole path case-insensitively. It returns
            // the first match, or null if no item matches.
            foreach (XMLSimulationFile item in this.Items)
            {
                if (string.Compare(item.FileName, fileName, true) == 0)
                {
                    res = item;
                    break;
                }
            }

            return res;
        }


        public XMLSimulationFile GetByGuid(Guid guid)
        {
            XMLSimulationFile res = null;
            foreach (XMLSimulationFile item in this.Items)
            {
                // Guid.CompareTo returns 0 only for equal values. The first equal item is
                // returned, or null if there is none.
                if (item.Guid.CompareTo(guid) == 0)
                {
                    res = item;
                    break;
                }
            }
            return res;
        }

        public XMLSimulationFile GetByGuid(String guid)
        {
            // new Guid throws when the string is not a well-formed Guid, so this overload throws
            // rather than returning null.
            return GetByGuid(new Guid(guid));
        }

        /// <summary>
        /// Sets Parent early on an object that an AddingNew handler supplies for AddNew. InsertItem
        /// sets it again when the object is actually added.
        /// </summary>
        protected override void OnAddingNew(AddingNewEventArgs e)
        {
            base.OnAddingNew(e);
            if (e.NewObject is XMLSimulationFile file) file.Parent = this;
        }

        protected override void InsertItem(int index, XMLSimulationFile item)
        {
            // Add and Insert both pass through here, so every inserted item points back to this
            // collection.
            base.InsertItem(index, item);
            item.Parent = this;
        }

        protected override void SetItem(int index, XMLSimulationFile item)
        {
            // Only the incoming item is updated. The item it replaces keeps its old Parent
            // reference.
            base.SetItem(index, item);
            item.Parent = this;
        }
        #endregion
    }
}
