/*
 * Holds the configuration of a single import rule as properties that serialize to XML and JSON,
 * and their setters raise a property-changed notification under the property's name. The
 * constructor builds one business object registry that both business object collections share, and
 * it points the meta mappings back at the rule. Parent is assigned by ImportRuleCollection and
 * leads through the definition file to a per-rule data directory. GetConfigCache lazily loads a
 * simulation configuration cache from that directory. SetLastModified, which OnValidate also runs,
 * stamps the user and time and increments Version. InsertSAPMetaMappings fills in default SAP
 * destination mappings without overwriting existing sources.
 */
namespace Belveza.Ftp4Elo.Configuration
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Serialization;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Xml.Serialization;

    /// <summary>
    /// State lives in the private fields below, and the public properties wrap them. A few setters
    /// normalize or cascade the value. The field initializers supply the defaults that a newly
    /// constructed rule keeps, and that a deserialized rule keeps for any element missing from its
    /// input.
    /// </summary>
    [Serializable]
    public class ImportRule : CloningBase<ImportRule>, ISaveEvents, IParentObject
    {
        private string m_attFileName = string.Empty;
        private string m_globalName = null;
        private bool m_autoMapMetaFields = false;
        private bool m_autoMapMapFields = false;
        private AutomationRuleCollection m_automationRules = new AutomationRuleCollection();
        /// <summary>
        /// Left null here and created in the constructor, because the registry takes this rule as
        /// its argument and a field initializer cannot reference this.
        /// </summary>
        private BusinessObjectRegistry m_businessRegistry = null;
        private Nullable<Guid> m_businessObjectMappingID = null;
        /// <summary>
        /// Also assigned in the constructor, wrapped around the shared registry.
        /// </summary>
        private BusinessObjectCollection m_businessObjects = null;
        private BusinessObjectMappingCollection m_businessObjectMappings = null;
        private DocTypeDefinitionCollection m_docTypes = new DocTypeDefinitionCollection();
        private bool m_createLinks = false;
        private string m_displayName = string.Empty;
        private DataServiceSettings m_dataServiceSettings = new DataServiceSettings();
        /// <summary>
        /// Expiry, like the values in m_xdate and m_idate, is held as a string rather than a
        /// DateTime and is never parsed in this class.
        /// </summary>
        private string m_expiryDate = string.Empty;
        private string m_matchField = string.Empty;
        private string m_xdate = string.Empty;
        private string m_primaryKey = string.Empty;
        /// <summary>
        /// New rules default to NewDocVersion until PrimaryKeyBehaviour is set.
        /// </summary>
        private PrimaryKeyBehaviour m_primaryKeyBehaviour = PrimaryKeyBehaviour.NewDocVersion;
        private string m_docType = string.Empty;
        /// <summary>
        /// Starts null, unlike m_docType, which starts empty, so checks on the pair need
        /// string.IsNullOrEmpty.
        /// </summary>
        private string m_docTypeGUID = null;
        private bool m_calcMD5 = false;
        private CSVDataImport m_csvDataImport = null;
        /// <summary>
        /// Target of the CSVDataImport setter, which writes into index 0 of this list.
        /// </summary>
        private CSVDataImportCollection m_csvDataImportList = new CSVDataImportCollection();
        private string m_eloAutoIndex = null;
        /// <summary>
        /// Generated per instance. GetDataDir derives the rule's directory name from it, so it must
        /// stay stable for the rule to find its earlier files.
        /// </summary>
        private Guid m_guid = Guid.NewGuid();
        private bool m_isFolder = false;
        private string m_memo = string.Empty;
        private MetaMappingCollection m_metaMappings = new MetaMappingCollection();
        /// <summary>
        /// A second MetaMappingCollection for map data; unlike m_metaMappings, it gets no
        /// ParentRule in the constructor or in its setter.
        /// </summary>
        private MetaMappingCollection m_mapDataMappings = new MetaMappingCollection();
        /// <summary>
        /// Default to the construction time and the current OS user; SetLastModified refreshes
        /// both.
        /// </summary>
        private DateTime m_modifiedOn = DateTime.Now;
        private string m_modifiedBy = Environment.UserName;
        private string m_objectType = null;
        /// <summary>
        /// Back-reference to the owning collection. It is kept out of binary serialization here and
        /// out of XML and JSON by the attributes on Parent. ImportRuleCollection sets it on every
        /// insert or replace.
        /// </summary>
        [NonSerialized]
        private ImportRuleCollection m_parent = null;
        private string m_previewFileName = string.Empty;
        private bool m_previewAsDocVersion = false;
        private string m_previewFileRequired = null;
        private StructureCollection m_structures = new StructureCollection();
        private StructureTree m_structureTree = new StructureTree();
        private string m_shortName = string.Empty;
        private string m_sigFileName = string.Empty;
        private bool m_strictTypeCheck = false;
        /// <summary>
        /// Defaults to StructureTree, matching the m_structureTree instance created above.
        /// </summary>
        private StructuresMode m_structuresMode = StructuresMode.StructureTree;
        private bool m_transportACL = false;
        private VariableCollection m_variables = new VariableCollection();
        private WorkflowActionCollection m_workflowActions = new WorkflowActionCollection();
        /// <summary>
        /// Filled on the first GetConfigCache call and reused afterwards.
        /// </summary>
        private ServerConfigCache m_configCache = null;
        private string m_docFileName = string.Empty;
        private string m_summary = null;
        private UserScriptCollection m_userScripts = new UserScriptCollection();
        private string m_versionComment = null;
        private string m_versionNumber = null;
        /// <summary>
        /// Generated per instance like m_guid, but it plays no part in the data directory path.
        /// </summary>
        private Guid m_ruleVersionGuid = Guid.NewGuid();
        private ValidityCheckCollection m_validityChecks = new ValidityCheckCollection();
        private SimulationPropertyBagCollection m_simulationPropBags = new SimulationPropertyBagCollection();
        private string m_simulationPropertyBagId = null;
        private string m_idate = null;
        private string m_errFileName = null;
        private string m_documentation = null;
        private string m_testRecommendations = null;
        private bool m_moveLinkedObjects = false;
        private RESTServiceProfileCollection m_restServices = new RESTServiceProfileCollection();
        /// <summary>
        /// Starts at 1; SetLastModified increments it on each call.
        /// </summary>
        private long m_version = 1;
        private SAPConnectionInfo m_sapConnection = new SAPConnectionInfo();
        private string m_childDocType = null;
        private string m_childDocTypeGUID = null;
        private string m_spaceGUID = null;
        private string m_businessSolutionName = null;
        private string m_eloFormName = null;
        /// <summary>
        /// Never null, because both this initializer and the ActionDefinitionButtons setter supply
        /// an instance.
        /// </summary>
        private ActionDefinitionButtonCollection m_actionDefinitionButtons = new ActionDefinitionButtonCollection();


        /// <summary>
        /// Creates the registry before the two business object collections because each takes it in
        /// its constructor, so they share one registry bound to this rule. The meta mappings
        /// receive ParentRule here because the field initializer that built them cannot pass this.
        /// </summary>
        public ImportRule()
        {
            this.m_businessRegistry = new BusinessObjectRegistry(this);
            this.m_businessObjects = new BusinessObjectCollection(this.m_businessRegistry);
            this.m_businessObjectMappings = new BusinessObjectMappingCollection(this.m_businessRegistry);
            this.m_metaMappings.ParentRule = this;
        }

        /// <summary>
        /// Returns this rule's working directory under the definition file's data directory,
        /// creating it when missing. It reads Parent.Parent, so the rule must sit in an
        /// ImportRuleCollection that has an ImportRulesDefFile, or it throws
        /// NullReferenceException.
        /// </summary>
        public string GetDataDir()
        {
            var dir = Parent.Parent.GetDataDir();
            // The folder name is Rule_ plus the Guid without hyphens, in upper case. For example,
            // 0a1b2c3d-4e5f-... gives Rule_0A1B2C3D4E5F..., so the name depends only on Guid and
            // not on any display name.
            dir = Path.Combine(dir, "Rule_" + Guid.ToString().Replace("-", "").ToUpper());
            // Creating the directory only when it is absent lets repeated calls return the same
            // path without error.
            if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
            return dir;
        }
        /// <summary>
        /// Returns one ServerConfigCache per rule instance, loaded on the first call from
        /// simfiles.xml in the rule's data directory. That first call therefore carries
        /// GetDataDir's requirement of a parent collection and file.
        /// </summary>
        public ServerConfigCache GetConfigCache()
        {
            if (m_configCache == null)
            {
                // GetDataDir also creates the directory, so the cache's FileName points into a
                // folder that exists at this point.
                var dir = GetDataDir();
                var confFile = Path.Combine(dir, "simfiles.xml");
                ServerConfigCache cache = null;

                // An existing file is read as is. Otherwise a new empty cache gets FileName set to
                // the path the file would have, so it knows its location before the file exists.
                if (File.Exists(confFile))
                {
                    cache = ServerConfigCache.FromFile(confFile);
                }
                else
                {
                    cache = new ServerConfigCache();
                    cache.FileName = confFile;
                }
                m_configCache = cache;
                // Both branches end with the back-reference set. Later calls skip this block and
                // return the same object, even if simfiles.xml changes on disk or Guid is
                // reassigned.
                m_configCache.Parent = this;
            }
            return m_configCache;
        }
        /// <summary>
        /// The plain properties from here on store the value and then call RaisePropertyChanged
        /// with their own name. They do not compare against the old value, so assigning an equal
        /// value still notifies.
        /// </summary>
        [XmlElement("attfilename")]
        public string AttFileName
        {
            get { return m_attFileName; }
            set
            {
                m_attFileName = value;
                RaisePropertyChanged("AttFileName");
            }
        }
        [XmlElement("automapmetafields")]
        public bool AutoMapMetaFields
        {
            get { return m_autoMapMetaFields; }
            set
            {
                m_autoMapMetaFields = value;
                RaisePropertyChanged("AutoMapMetaFields");
            }
        }
        [XmlElement("automapmapfields")]
        public bool AutoMapMapFields
        {
            get { return m_autoMapMapFields; }
            set
            {
                m_autoMapMapFields = value;
                RaisePropertyChanged("AutoMapMapFields");
            }
        }
        [XmlElement("businesssolutionname")]
        public string BusinessSolutionName
        {
            get { return m_businessSolutionName; }
            set
            {
                m_businessSolutionName = value;
                RaisePropertyChanged("BusinessSolutionName");
            }
        }
        [XmlElement("errfilename")]
        public string ErrFileName
        {
            get { return m_errFileName; }
            set
            {
                m_errFileName = value;
                RaisePropertyChanged("ErrFileName");
            }
        }
        [XmlElement("eloformname")]
        public string EloFormName
        {
            get { return m_eloFormName; }
            set
            {
                m_eloFormName = value;
                RaisePropertyChanged("EloFormName");
            }
        }
        [XmlElement("globalname")]
        public string GlobalName
        {
            get { return m_globalName; }
            set
            {
                m_globalName = value;
                RaisePropertyChanged("GlobalName");
            }
        }
        [XmlArray("automationrules")]
        [XmlArrayItem("automationrule")]
        public AutomationRuleCollection AutomationRules
        {
            get { return m_automationRules; }
            set
            {
                m_automationRules = value;
                RaisePropertyChanged("AutomationRules");
            }
        }

        [XmlArray("actiondefinitionbuttons"), XmlArrayItem("button")]
        public ActionDefinitionButtonCollection ActionDefinitionButtons
        {
            get { return m_actionDefinitionButtons; }
            set
            {
                // Unlike most collection setters here, null is replaced by an empty collection, so
                // readers never see a null ActionDefinitionButtons.
                m_actionDefinitionButtons = value ?? new ActionDefinitionButtonCollection();
                RaisePropertyChanged("ActionDefinitionButtons");
            }
        }
        [XmlArray("businessobjects")]
        [XmlArrayItem("businessobject")]
        public BusinessObjectCollection BusinessObjects
        {
            get { return m_businessObjects; }
            set
            {
                // Only the collection is replaced; BusinessObjectRegistry keeps returning the
                // registry built in the constructor.
                m_businessObjects = value;
                RaisePropertyChanged("BusinessObjects");
            }
        }

        [XmlArray("businessobjectmappings")]
        [XmlArrayItem("businessobjectmapping")]
        public BusinessObjectMappingCollection BusinessObjectMappings
        {
            get { return m_businessObjectMappings; }
            set
            {
                m_businessObjectMappings = value;
                RaisePropertyChanged("BusinessObjectMappings");
            }
        }
        [XmlArray("doctypes")]
        [XmlArrayItem("doctype")]
        public DocTypeDefinitionCollection DocTypes
        {
            get { return m_docTypes; }
            set
            {
                // Null is coerced to an empty collection, as for ActionDefinitionButtons.
                m_docTypes = value ?? new DocTypeDefinitionCollection();
                RaisePropertyChanged("DocTypes");
            }
        }

        /// <summary>
        /// Ignored by XML and JSON; the constructor creates it for every rule, including rules
        /// built by the deserializers.
        /// </summary>
        [XmlIgnore]
        [JsonIgnore]
        public BusinessObjectRegistry BusinessObjectRegistry
        {
            get { return m_businessRegistry; }
        }
        /// <summary>
        /// Nullable, so a rule with no mapping selected reports null instead of a Guid value.
        /// </summary>
        [XmlElement("businessobjectmappingid")]
        public Nullable<Guid> BusinessObjectMappingID
        {
            get { return m_businessObjectMappingID; }
            set
            {
                m_businessObjectMappingID = value;
                RaisePropertyChanged("BusinessObjectMappingID");
            }
        }
        [XmlElement("calcmd5")]
        public bool CalcMD5
        {
            get { return m_calcMD5; }
            set
            {
                m_calcMD5 = value;
                RaisePropertyChanged("CalcMD5");
            }
        }

        [XmlElement("createlinks")]
        public bool CreateLinks
        {
            get { return m_createLinks; }
            set
            {
                m_createLinks = value;
                RaisePropertyChanged("CreateLinks");
            }
        }
        [XmlElement("csvdataimport")]
        public CSVDataImport CSVDataImport
        {
            get { return m_csvDataImport; }
            set {
                // A null value is ignored and raises no notification. Otherwise the value replaces
                // the first entry of CSVDataImportList, or becomes its only entry when the list is
                // empty; for example, a list of two imports keeps its second entry.
                if (value != null)
                {
                    if (m_csvDataImportList.Count > 0)
                        m_csvDataImportList[0] = value; else
                        m_csvDataImportList.Add(value);
                    RaisePropertyChanged("CSVDataImport");
                }
            }
        }
        [XmlArray("csvdataimportlist")]
        [XmlArrayItem("csvdataimport")]
        public CSVDataImportCollection CSVDataImportList
        {
            get { return m_csvDataImportList; }
            set
            {
                // Stored as given, including null. The CSVDataImport setter reads this list's
                // Count, so it then throws NullReferenceException for a non-null value.
                m_csvDataImportList = value;
                RaisePropertyChanged("CSVDataImportList");
            }
        }
        [XmlElement("dataservicesettings")]
        public DataServiceSettings DataServiceSettings
        {
            get { return m_dataServiceSettings; }
            set
            {
                m_dataServiceSettings = value;
                RaisePropertyChanged("DataServiceSettings");
            }
        }

        [XmlElement("displayname")]
        public string DisplayName
        {
            get { return m_displayName; }
            set
            {
                m_displayName = value;
                RaisePropertyChanged("DisplayName");
            }
        }
        [XmlElement("docfilename")]
        public string DocFileName
        {
            get { return m_docFileName; }
            set
            {
                m_docFileName = value;
                RaisePropertyChanged("DocFileName");
            }
        }
        [XmlElement("htmldocumentation")]
        public string HtmlDocumentation
        {
            get { return m_documentation; }
            set
            {
                m_documentation = value;
                RaisePropertyChanged("HtmlDocumentation");
            }
        }
        [XmlElement("testrecommendations")]
        public string TestRecommendations
        {
            get { return m_testRecommendations; }
            set
            {
                m_testRecommendations = value;
                RaisePropertyChanged("TestRecommendations");
            }
        }

        [XmlElement("childdoctype")]
        public string ChildDocType
        {
            get { return m_childDocType; }
            set
            {
                m_childDocType = value;
                RaisePropertyChanged("ChildDocType");
            }
        }
        [XmlElement("childdoctypeguid")]
        public string ChildDocTypeGUID
        {
            get { return m_childDocTypeGUID; }
            set
            {
                m_childDocTypeGUID = value;
                RaisePropertyChanged("ChildDocTypeGUID");
            }
        }
        [XmlElement("doctype")]
        public string DocType
        {
            get { return m_docType; }
            set
            {
                m_docType = value;
                RaisePropertyChanged("DocType");
            }
        }
        [XmlElement("doctypeguid")]
        public string DocTypeGUID
        {
            get { return m_docTypeGUID; }
            set
            {
                m_docTypeGUID = value;
                RaisePropertyChanged("DocTypeGUID");
            }
        }
        [XmlElement("eloautoindex")]
        public string ELOAutoIndex
        {
            get { return m_eloAutoIndex; }
            set
            {
                m_eloAutoIndex = value;
                RaisePropertyChanged("ELOAutoIndex");
            }
        }

        [XmlElement("expirydate")]
        public string ExpiryDate
        {
            get { return m_expiryDate; }
            set
            {
                m_expiryDate = value;
                RaisePropertyChanged("ExpiryDate");
            }
        }
        /// <summary>
        /// Reassigning changes the directory GetDataDir returns, but a config cache that is already
        /// loaded keeps its old file name.
        /// </summary>
        [XmlElement("guid")]
        public Guid Guid
        {
            get { return m_guid; }
            set
            {
                m_guid = value;
                RaisePropertyChanged("Guid");
            }
        }
        [XmlElement("isfolder")]
        public bool IsFolder
        {
            get { return m_isFolder; }
            set
            {
                m_isFolder = value;
                RaisePropertyChanged("IsFolder");
            }
        }
        [XmlElement("matchfield")]
        public string MatchField
        {
            get { return m_matchField; }
            set
            {
                m_matchField = value;
                RaisePropertyChanged("MatchField");
            }
        }
        [XmlElement("memo")]
        public string Memo
        {
            get { return m_memo; }
            set
            {
                m_memo = value;
                // Line endings are converted only when the text has LF but no CR anywhere. For
                // example, "a\nb" becomes "a\r\nb", while "a\r\nb\nc" stays unchanged because a CR
                // is present.
                if (!string.IsNullOrEmpty(m_memo))
                {
                    if (m_memo.Contains("\n") && !m_memo.Contains("\r"))
                    {
                        m_memo = m_memo.Replace("\n", "\r\n");
                    }
                }
                // The notification fires after conversion, so listeners read the CRLF form.
                RaisePropertyChanged("Memo");
            }
        }
        [XmlElement("modifiedon")]
        public DateTime ModifiedOn
        {
            get { return m_modifiedOn; }
            set
            {
                m_modifiedOn = value;
                RaisePropertyChanged("ModifiedOn");
            }
        }

        [XmlElement("modifiedby")]
        public string ModifiedBy
        {
            get { return m_modifiedBy; }
            set
            {
                m_modifiedBy = value;
                RaisePropertyChanged("ModifiedBy");
            }
        }
        [XmlArray("mapdatamappings")]
        [XmlArrayItem("mapping")]
        public MetaMappingCollection MapDataMappings
        {
            get { return m_mapDataMappings; }
            set
            {
                m_mapDataMappings = value;
                RaisePropertyChanged("MapDataMappings");
            }
        }
        [XmlArray("metamappings")]
        [XmlArrayItem("mapping")]
        public MetaMappingCollection MetaMappings
        {
            get { return m_metaMappings; }
            set
            {
                m_metaMappings = value;
                RaisePropertyChanged("MetaMappings");
                // ParentRule is assigned after the notification, so MetaMappings handlers see the
                // new collection before its ParentRule points here. A null collection is stored
                // without it.
                if (value != null) value.ParentRule = this;
            }
        }

        /// <summary>
        /// Adds default SAP meta mappings keyed by destination field name. A missing destination
        /// gets a new mapping with the default source. An existing mapping keeps its source and
        /// only has its destination rewritten to the key's spelling, so repeated calls neither
        /// duplicate nor overwrite entries.
        /// </summary>
        public void InsertSAPMetaMappings(string barcodeNr=null,
            string repository ="4X",
            string arObject=null,
            string sapAlVer ="0046")
        {
            // Keys compare ignoring case, and the values are stored verbatim as mapping sources.
            Dictionary<string, string> defaultMappings = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
            defaultMappings["SAPPRCH"] = "'rucd'";
            // Wraps the version in single quotes, so the default 0046 becomes '0046'.
            defaultMappings["SAPALVER"] = "'" + sapAlVer + "'";
            // A barcode field name such as BC yields {BC}; without one, a fixed Concat expression
            // is used.
            if (!string.IsNullOrEmpty(barcodeNr))
                defaultMappings["SAPBARC"] = "{" + barcodeNr + "}";
            else
                defaultMappings["SAPBARC"] = "Concat('?', 'BARCODE')";
            // AR_OBJECT is added only when an object name is passed.
            if (!string.IsNullOrEmpty(arObject))
                defaultMappings["AR_OBJECT"] = "{" + arObject + "}";
            // Repository 4X yields Concat('4X', '/ELO', CreateGUID(), '/data'); null or empty
            // leaves SAPPATH out.
            if (!string.IsNullOrEmpty(repository))
                defaultMappings["SAPPATH"] = "Concat('"+ repository + "', '/ELO', CreateGUID(), '/data')";

            defaultMappings["SAPCONT"] = "Concat('application/pdf')";
            defaultMappings["SAPELODATA"] = "GetFileSize({$DocFileName.FullPath})";

            defaultMappings["SAPCRDATE"] = "ToString(Now(), 'yyyyMMdd HHmmss')";
            defaultMappings["SAPMODATE"] = "ToString(Now(), 'yyyyMMdd HHmmss')";
            defaultMappings["SAPFILEN"] = "GetFileName({$DocFileName})";
            
            // Eight destinations are always present, and AR_OBJECT and SAPPATH can raise that to
            // ten, so the default arguments alone give nine.
            foreach (var entry in defaultMappings)
            {
                // Matching ignores case, as the dictionary does. SingleOrDefault throws
                // InvalidOperationException when two existing mappings share a destination that
                // differs only in case, and it fails on a null MetaMappings.
                var mapping = MetaMappings.SingleOrDefault(i => string.Compare(i.Destination, entry.Key, true) == 0);
                if (mapping == null)
                {
                    // Only new mappings receive the default source; for example, SAPCRDATE gets
                    // the Now() formatting expression.
                    mapping = new MetaMapping() { Destination = entry.Key };
                    MetaMappings.Add(mapping);
                    mapping.Source = entry.Value;
                } else
                {
                    // An existing sapcrdate mapping becomes SAPCRDATE and keeps whatever source it
                    // had.
                    mapping.Destination = entry.Key;
                }
            }
        }
        [XmlElement("movelinkedobjects")]
        public bool MoveLinkedObjects
        {
            get { return m_moveLinkedObjects; }
            set
            {
                m_moveLinkedObjects = value;
                RaisePropertyChanged("MoveLinkedObjects");
            }
        }
        [XmlElement("objecttype")]
        public string ObjectType
        {
            get { return m_objectType; }
            set
            {
                m_objectType = value;
                RaisePropertyChanged("ObjectType");
            }
        }
        /// <summary>
        /// Ignored by XML and JSON, so a rule loaded by either has no parent until an
        /// ImportRuleCollection inserts it. GetDataDir and GetConfigCache need it to be set.
        /// </summary>
        [XmlIgnore]
        [JsonIgnore]
        public ImportRuleCollection Parent
        {
            get { return m_parent; }
            set
            {
                m_parent = value;
                RaisePropertyChanged("Parent");
            }
        }
        [XmlElement("previewfilerequired")]
        public string PreviewFileRequired
        {
            get { return m_previewFileRequired; }
            set
            {
                m_previewFileRequired = value;
                RaisePropertyChanged("PreviewFileRequired");
            }
        }
        [XmlElement("previewfilename")]
        public string PreviewFileName
        {
            get { return m_previewFileName; }
            set
            {
                m_previewFileName = value;
                RaisePropertyChanged("PreviewFileName");
            }
        }

        [XmlElement("previewasdocversion")]
        public bool PreviewAsDocVersion
        {
            get { return m_previewAsDocVersion; }
            set
            {
                m_previewAsDocVersion = value;
                RaisePropertyChanged("PreviewAsDocVersion");
            }
        }
        [XmlElement("primarykey")]
        public string PrimaryKey
        {
            get { return m_primaryKey; }
            set
            {
                m_primaryKey = value;
                RaisePropertyChanged("PrimaryKey");
            }
        }
        [XmlElement("primarykeybehaviour")]
        public PrimaryKeyBehaviour PrimaryKeyBehaviour
        {
            get { return m_primaryKeyBehaviour; }
            set
            {
                m_primaryKeyBehaviour = value;
                RaisePropertyChanged("PrimaryKeyBehaviour");
            }
        }

        [XmlArray("restservices")]
        [XmlArrayItem("restservice")]
        public RESTServiceProfileCollection RESTServices
        {
            get { return m_restServices; }
            set
            {
                m_restServices = value;
                RaisePropertyChanged("RESTServices");
            }
        }


        [XmlElement("ruleversionguid")]
        public Guid RuleVersionGuid
        {
            get { return m_ruleVersionGuid; }
            set
            {
                m_ruleVersionGuid = value;
                RaisePropertyChanged("RuleVersionGuid");
            }
        }
        [XmlElement("sapconnection")]
        public SAPConnectionInfo SAPConnection
        {
            get { return m_sapConnection; }
            set
            {
                m_sapConnection = value;
                RaisePropertyChanged("SAPConnection");
            }
        }
        [XmlElement("shortname")]
        public string ShortName
        {
            get { return m_shortName; }
            set
            {
                m_shortName = value;
                RaisePropertyChanged("ShortName");
            }
        }
        [XmlElement("sigfilename")]
        public string SigFileName
        {
            get { return m_sigFileName; }
            set
            {
                m_sigFileName = value;
                RaisePropertyChanged("SigFileName");
            }
        }
        [XmlElement("simulationpropertybagid")]
        public string SimulationPropertyBagId
        {
            get { return m_simulationPropertyBagId; }
            set
            {
                m_simulationPropertyBagId = value;
                RaisePropertyChanged("SimulationPropertyBagId");
            }
        }
        [XmlElement("spaceguid")]
        public string SpaceGUID
        {
            get { return m_spaceGUID; }
            set
            {
                m_spaceGUID = value;
                RaisePropertyChanged("SpaceGUID");
            }
        }
        [XmlArray("structures")]
        [XmlArrayItem("structure")]
        public StructureCollection Structures
        {
            get { return m_structures; }
            set
            {
                m_structures = value;
                RaisePropertyChanged("Structures");
            }
        }
        [XmlElement("stricttypecheck")]
        public bool StrictTypeCheck
        {
            get { return m_strictTypeCheck; }
            set
            {
                m_strictTypeCheck = value;
                RaisePropertyChanged("StrictTypeCheck");
            }
        }
        [XmlElement("structuresmode")]
        public StructuresMode StructuresMode
        {
            get { return m_structuresMode; }
            set
            {
                m_structuresMode = value;
                RaisePropertyChanged("StructuresMode");
            }
        }

        [XmlArray("simulationpropertybags")]
        [XmlArrayItem("propertybag")]
        public SimulationPropertyBagCollection SimulationPropertyBags
        {
            get { return m_simulationPropBags; }
            set
            {
                m_simulationPropBags = value;
                RaisePropertyChanged("SimulationPropertyBags");
            }
        }
        [XmlArray("structuretree")]
        [XmlArrayItem("element")]
        public StructureTree StructureTree
        {
            get { return m_structureTree; }
            set
            {
                m_structureTree = value;
                RaisePropertyChanged("StructureTree");
            }
        }
        [XmlElement("summary")]
        public string Summary
        {
            get { return m_summary; }
            set
            {
                m_summary = value;
                RaisePropertyChanged("Summary");
            }
        }
        [XmlArray("userscripts")]
        [XmlArrayItem("userscript")]
        public UserScriptCollection UserScripts
        {
            get { return m_userScripts; }
            set
            {
                m_userScripts = value;
                RaisePropertyChanged("UserScripts");
            }
        }

        [XmlArray("variables")]
        [XmlArrayItem("variable")]
        public VariableCollection Variables
        {
            get { return m_variables; }
            set
            {
                m_variables = value;
                RaisePropertyChanged("Variables");
            }
        }
        [XmlArray("validitychecks")]
        [XmlArrayItem("validitycheck")]
        public ValidityCheckCollection ValidityChecks
        {
            get { return m_validityChecks; }
            set
            {
                m_validityChecks = value;
                RaisePropertyChanged("ValidityChecks");
            }
        }
        [XmlArray("workflowactions")]
        [XmlArrayItem("workflowaction")]
        public WorkflowActionCollection WorkflowActions
        {
            get { return m_workflowActions; }
            set
            {
                m_workflowActions = value;
                RaisePropertyChanged("WorkflowActions");
            }
        }

        [XmlElement("transportacl")]
        public bool TransportACL
        {
            get { return m_transportACL; }
            set
            {
                m_transportACL = value;
                RaisePropertyChanged("TransportACL");
            }
        }

        [XmlElement("versioncomment")]
        public string VersionComment
        {
            get { return m_versionComment; }
            set
            {
                m_versionComment = value;
                RaisePropertyChanged("VersionComment");
            }
        }
        [XmlElement("versionnumber")]
        public string VersionNumber
        {
            get { return m_versionNumber; }
            set
            {
                m_versionNumber = value;
                RaisePropertyChanged("VersionNumber");
            }
        }
        [XmlElement("idate")]
        public string IDate
        {
            get { return m_idate; }
            set
            {
                m_idate = value;
                RaisePropertyChanged("IDate");
            }
        }

        /// <summary>
        /// DontSerialize
        /// </summary>
        [XmlIgnore]
        public bool HasBusinessObjects
        {
            // A null collection counts as none; HasBusinessLogic makes the same test through the
            // BusinessObjects property.
            get
            {
                if (m_businessObjects != null)
                    return m_businessObjects.Count > 0;
                return false;
            }
        }
        /// <summary>
        /// Restored from the stored element on XML load and then increased by SetLastModified.
        /// </summary>
        [XmlElement("version")]
        public long Version
        {
            get { return m_version; }
            set
            {
                m_version = value;
                RaisePropertyChanged("Version");
            }
        }
        [XmlElement("xdate")]
        public string XDate
        {
            get { return m_xdate; }
            set
            {
                m_xdate = value;
                RaisePropertyChanged("XDate");
            }
        }
        /// <summary>
        /// The clone receives the same parent reference so that GetDataDir resolves for it,
        /// although only the source rule is an item of that collection.
        /// </summary>
        protected override object OnClone()
        {
            var result = base.OnClone();
            ((ImportRule)result).Parent = this.m_parent;
            return result;
        }

        /// <summary>
        /// Stamps the current OS user and local time and increments Version, for example from 3 to
        /// 4. Each value goes through its setter, so listeners get three notifications.
        /// </summary>
        public void SetLastModified()
        {
            ModifiedBy = Environment.UserName;
            ModifiedOn = DateTime.Now;
            Version++;
        }
        /// <summary>
        /// Always returns true. Its only effect is SetLastModified, so every validation counts as a
        /// modification and raises Version.
        /// </summary>
        public bool OnValidate()
        {
            SetLastModified();
            return true;
        }

        /// <summary>
        /// Explicit implementation that exposes the owning collection to callers holding the rule
        /// as IParentObject.
        /// </summary>
        object IParentObject.Parent
        {
            get { return this.Parent; }
        }

        /// <summary>
        /// Null and empty GlobalName both count as absent.
        /// </summary>
        public bool HasGlobalName { get => !string.IsNullOrEmpty(GlobalName); }
        public bool HasBusinessLogic { get => BusinessObjects != null && BusinessObjects.Count > 0; }

        /// <summary>
        /// Uses the same JsonHelper settings as ToJson. Deserialization runs the parameterless
        /// constructor, so the registry is wired, but Parent stays null.
        /// </summary>
        public static ImportRule FromJson(string json)
        {
            var s = JsonHelper.GetSettings(false, true);
            return JsonConvert.DeserializeObject<ImportRule>(json, s);
        }
        /// <summary>
        /// Parent and BusinessObjectRegistry carry JsonIgnore, so the output holds no
        /// back-reference to the collection or the registry.
        /// </summary>
        public string ToJson()
        {
            var s = JsonHelper.GetSettings(false, true);
            return JsonConvert.SerializeObject(this, s);
        }
    }

}
