/*
 * Holds the settings of a polling import action that extends XMLImportAction and is stored as XML,
 * with one XML element per property. The settings name a source type, either a JDBC data source
 * with an inline or named query or an HTTP endpoint with an optional credential, plus a record
 * path, id and bookmark columns, a bookmark file with a starting value, and preview limits. Every
 * setter stores the value first and then raises a change notification that carries the property
 * name, so listeners that read the property see the new value. The class only holds values; other
 * code reads and acts on them.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using Belveza.Ftp4Elo.Configuration.Security;

namespace Belveza.Ftp4Elo.Configuration
{
    /// <summary>
    /// The JavaClassName attribute ties this type to the Java class name it gives, and Serializable
    /// plus the XmlElement names set the stored layout, so renaming an element breaks existing
    /// configuration files.
    /// </summary>
    [Serializable]
    [JavaClassName("eu.belveza.ftp4elo.activeimport.database.DataPollerAction")]
    public class DataPollerAction : XMLImportAction
    {
        /// <summary>
        /// Chooses which of the source groups below applies; this class does not clear or check the
        /// properties of the group that is not chosen.
        /// </summary>
        [XmlElement("sourcetype")]
        public DataPollerSourceType SourceType
        {
            get { return this.m_sourceType; }
            set
            {
                // The field is assigned before the notification is raised so handlers that read
                // SourceType get the new value; every setter below keeps this order.
                this.m_sourceType = value;
                this.RaisePropertyChanged("SourceType");
            }
        }

        /// <summary>
        /// Stores the name of a DataSource reference as a string, not the object, so the editor
        /// attribute resolves it against DataSource entries.
        /// </summary>
        [XmlElement("datasource")]
        [Belveza.Forms.Attributes.DataEditorAttribute(ReferenceType = typeof(DataSource), NullText = "[Select JDBC data source]")]
        public string DataSource
        {
            get { return this.m_dataSource; }
            set
            {
                this.m_dataSource = value;
                this.RaisePropertyChanged("DataSource");
            }
        }

        [XmlElement("query")]
        [Belveza.Forms.Attributes.DataEditor(EditorType = Belveza.Forms.Attributes.EditorType.TextBox, AcceptsTab = true)]
        [Description("JDBC SELECT query. Use {DateStart} where the persisted bookmark should be inserted.")]
        public string Query
        {
            get { return this.m_query; }
            set
            {
                this.m_query = value;
                this.RaisePropertyChanged("Query");
            }
        }

        /// <summary>
        /// Only the name of a query file is kept; the editor lists entries through
        /// DataQueryDataSource but also accepts free text, so the name may match no existing query.
        /// </summary>
        [XmlElement("queryname")]
        [Belveza.Forms.Attributes.DataEditorAttribute(DataSource = typeof(Belveza.Ftp4Elo.Configuration.EditorDataSources.DataQueryDataSource), EnableTextEdit = true, NullText = "[Select configured data query]")]
        [Description("Configured query from the Data Queries view. Inline Query takes precedence when populated.")]
        public string QueryName
        {
            get { return this.m_queryName; }
            set
            {
                this.m_queryName = value;
                this.RaisePropertyChanged("QueryName");
            }
        }

        [XmlElement("endpoint")]
        [Description("HTTP endpoint URL. {DateStart} is replaced with the current bookmark.")]
        public string Endpoint
        {
            get { return this.m_endpoint; }
            set
            {
                this.m_endpoint = value;
                this.RaisePropertyChanged("Endpoint");
            }
        }

        /// <summary>
        /// Stores a reference name to a UserCredential entry, not the user name or password.
        /// </summary>
        [XmlElement("credential")]
        [Belveza.Forms.Attributes.DataEditorAttribute(ReferenceType = typeof(UserCredential), NullText = "[No authentication]")]
        [Description("User credential used for HTTP Basic authentication.")]
        public string Credential
        {
            get { return this.m_credential; }
            set
            {
                this.m_credential = value;
                this.RaisePropertyChanged("Credential");
            }
        }

        [XmlElement("recordpath")]
        [Description("Optional JSON dotted property path or XML record element name.")]
        public string RecordPath
        {
            get { return this.m_recordPath; }
            set
            {
                this.m_recordPath = value;
                this.RaisePropertyChanged("RecordPath");
            }
        }

        /// <summary>
        /// Column or property that identifies a record; stored as free text and not checked here.
        /// </summary>
        [XmlElement("idcolumn")]
        public string IdColumn
        {
            get { return this.m_idColumn; }
            set
            {
                this.m_idColumn = value;
                this.RaisePropertyChanged("IdColumn");
            }
        }

        [XmlElement("bookmarkcolumn")]
        [Description("Column/property whose maximum successfully processed value becomes the next watermark.")]
        public string BookmarkColumn
        {
            get { return this.m_bookmarkColumn; }
            set
            {
                this.m_bookmarkColumn = value;
                this.RaisePropertyChanged("BookmarkColumn");
            }
        }

        [XmlElement("bookmarkfile")]
        public string BookmarkFile
        {
            get { return this.m_bookmarkFile; }
            set
            {
                this.m_bookmarkFile = value;
                this.RaisePropertyChanged("BookmarkFile");
            }
        }

        /// <summary>
        /// Kept as text and not parsed here, so a malformed value is stored unchanged until
        /// something else reads it.
        /// </summary>
        [XmlElement("initialdatestart")]
        public string InitialDateStart
        {
            get { return this.m_initialDateStart; }
            set
            {
                this.m_initialDateStart = value;
                this.RaisePropertyChanged("InitialDateStart");
            }
        }

        [XmlElement("previewtop")]
        [Description("Number of JDBC rows loaded as import-rule preview property bags. -1 loads all rows; 0 disables preview.")]
        public int PreviewTop
        {
            get { return this.m_previewTop; }
            set
            {
                // Values below -1 are clamped, so -5 is stored as -1 (all rows), while 0 (preview
                // off) and positive counts are stored unchanged.
                this.m_previewTop = value < -1 ? -1 : value;
                this.RaisePropertyChanged("PreviewTop");
            }
        }

        [XmlElement("previewwhere")]
        [Description("Optional SQL condition used only while loading preview records, for example: ID in (1,2,3,4).")]
        public string PreviewWhere
        {
            get { return this.m_previewWhere; }
            set
            {
                this.m_previewWhere = value;
                this.RaisePropertyChanged("PreviewWhere");
            }
        }

        /// <summary>
        /// Returns a fixed label whatever the settings are, so lists show every instance under the
        /// same text.
        /// </summary>
        public override string ToString() => "Data query / poller";

        private DataPollerSourceType m_sourceType;
        private string m_dataSource;
        private string m_query;
        private string m_queryName;
        private string m_endpoint;
        private string m_credential;
        private string m_recordPath;
        private string m_idColumn;
        private string m_bookmarkColumn;
        private string m_bookmarkFile;
        /// <summary>
        /// Start value used when no bookmark has been stored yet, kept as a sortable date-time
        /// string.
        /// </summary>
        private string m_initialDateStart = "1970-01-01T00:00:00";
        /// <summary>
        /// A new action previews one row unless PreviewTop is changed.
        /// </summary>
        private int m_previewTop = 1;
        private string m_previewWhere;
    }
}
