/*
 * Groups the configuration of a data service: where its data lives, which data source and service
 * type it uses, two switches for using it, and collections of dictionary specifiers, parameters
 * and view definitions. Each property is written as a lowercase XML element or as a wrapped list,
 * so Parameters becomes a parameters element holding one parameter element per entry. Every setter
 * stores the value and then raises a change notification with the property name.
 */
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
    /// <summary>
    /// Data service settings
    /// </summary>
    [System.SerializableAttribute()]
    public class DataServiceSettings : CloningBase<DataServiceSettings>
    {
        /// <summary>
        /// Path containing the data
        /// </summary>
        [XmlElement("datapath")]
        public string DataPath
        {
            get
            {
                return m_dataPath;
            }
            set
            {
                m_dataPath = value;
                RaisePropertyChanged("DataPath");
            }
        }

        /// <summary>
        /// Gets or sets the datasource id.
        /// </summary>
        /// <value>The datasource id.</value>
        [XmlElement("datasourceid")]
        public string DataSourceID
        {
            get
            {
                return m_dataSourceId;
            }
            set
            {
                m_dataSourceId = value;
                RaisePropertyChanged("DataSourceID");
            }
        }

        /// <summary>
        /// Collection of dictionary specifiers
        /// </summary>
        [XmlArray("dictionaryspecifiers")]
        [XmlArrayItem("dictionaryspecifier")]
        public DictionarySpecifierCollection DictionarySpecifiers
        {
            get
            {
                return m_dictionarySpecifiers;
            }
            set
            {
                // Only replacing the whole collection notifies here; adding or removing items in
                // the current collection raises nothing from this class.
                m_dictionarySpecifiers = value;
                RaisePropertyChanged("DictionarySpecifiers");
            }
        }

        /// <summary>
        /// Collection of data service parameters
        /// </summary>
        [XmlArray("parameters")]
        [XmlArrayItem("parameter")]
        public ParameterCollection Parameters
        {
            get
            {
                return m_parameters;
            }
            set
            {
                m_parameters = value;
                RaisePropertyChanged("Parameters");
            }
        }


        [XmlElement("servicetype")]
        public DataServiceType ServiceType
        {
            get
            {
                return m_serviceType;
            }
            set
            {
                m_serviceType = value;
                RaisePropertyChanged("ServiceType");
            }
        }


        /// <summary>
        /// Use Data service to provide additional information
        /// </summary>
        [XmlElement("usedataservice")]
        public bool UseDataService
        {
            get
            {
                return m_useDataService;
            }
            set
            {
                // Set independently of UseDataServiceKeywording; this class does not tie the two
                // switches together.
                m_useDataService = value;
                RaisePropertyChanged("UseDataService");
            }
        }

        /// <summary>
        /// Use Data service to provide keywording information
        /// </summary>
        [XmlElement("usedataservicekeywording")]
        public bool UseDataServiceKeywording
        {
            get
            {
                return m_useDataServiceKeywording;
            }
            set
            {
                m_useDataServiceKeywording = value;
                RaisePropertyChanged("UseDataServiceKeywording");
            }
        }


        /// <summary>
        /// Collection of view definitions
        /// </summary>
        [XmlArray("viewdefinitions")]
        [XmlArrayItem("viewdefinition")]
        public ViewDefinitionCollection ViewDefinitions
        {
            get
            {
                return m_viewDefinitions;
            }
            set
            {
                m_viewDefinitions = value;
                RaisePropertyChanged("ViewDefinitions");
            }
        }

        /// <summary>
        /// Relative default path; a document without a datapath element keeps it.
        /// </summary>
        private string m_dataPath = "data";
        /// <summary>
        /// The three collections are created up front, so a new or freshly deserialised instance
        /// exposes empty lists rather than null.
        /// </summary>
        private DictionarySpecifierCollection m_dictionarySpecifiers = new DictionarySpecifierCollection();
        private ParameterCollection m_parameters = new ParameterCollection();
        /// <summary>
        /// UDS is the service type whenever the servicetype element is absent.
        /// </summary>
        private DataServiceType m_serviceType = DataServiceType.UDS;
        /// <summary>
        /// Both data service switches start off, so missing elements leave the service unused.
        /// </summary>
        private bool m_useDataService = false;
        private bool m_useDataServiceKeywording = false;
        private ViewDefinitionCollection m_viewDefinitions = new ViewDefinitionCollection();
        /// <summary>
        /// Starts as null, unlike m_dataPath, so readers must allow for a missing id.
        /// </summary>
        private string m_dataSourceId = null;
    }

}
