/*
 * Defines a document type: an id, a name, a package name, a schema and its property definitions.
 * The definition and its DocTypePropertyCollection point at each other, so each DocTypeProperty
 * reads the schema through its ParentDocType to choose which of its three type fields
 * PropertyTypeValue uses. Changing the schema walks the properties so bound views refresh their
 * type values.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace Belveza.Ftp4Elo.Configuration
{
    /// <summary>
    /// DocTypeDefinitions are equivalent to eloDocTypes. They contain lists of DocTypeProperties that match Eloproperties and contain the type in eloserver.
    /// </summary>
    [System.SerializableAttribute()]

    public class DocTypeDefinition : CloningBase<DocTypeDefinition>
    {
        public DocTypeDefinition()
        {
            // Creating the collection with this as parent means properties added later already
            // know their document type.
            m_properties = new DocTypePropertyCollection(this);
        }

        /// <summary>
        /// Each new instance gets a fresh GUID string; a deserialised id then overwrites it.
        /// </summary>
        private string m_id = Guid.NewGuid().ToString();
        [XmlElement("id")]
        public string Id
        {
            get
            {
                return m_id;
            }
            set
            {
                m_id = value;
                RaisePropertyChanged("Id");
            }
        }

        private string m_name;
        [XmlElement("name")]
        public string Name
        {
            get
            {
                return m_name;
            }
            set
            {
                m_name = value;
                RaisePropertyChanged("Name");
            }
        }

        private string m_packageName;
        [XmlElement("packagename")]
        public string PackageName
        {
            get
            {
                return m_packageName;
            }
            set
            {
                m_packageName = value; 
                RaisePropertyChanged("PackageName");
            }
        }

        private DocTypeSchema m_schema = DocTypeSchema.General;
        [XmlElement("schema")]
        public DocTypeSchema DocTypeSchema
        {
	        get
	        {
                return m_schema;
	        }
	        set
	        {
                m_schema = value;
                RaisePropertyChanged("DocTypeSchema");
                // Schema is derived from DocTypeSchema, so its listeners are told too.
                RaisePropertyChanged("Schema");

            //force the property types to be recalculated
                if (m_properties != null)
                {
                    // Assigning PropertyTypeValue to itself reads and writes the type field picked
                    // by the new schema, raising that field's and PropertyTypeValue's
                    // notifications; switching to EloGeneration1 re-sets EloGen1PropertyType,
                    // while Auto falls back to GeneralPropertyType.
                    foreach (DocTypeProperty d in from i in m_properties where i != null select i)
                    {
                        d.PropertyTypeValue = d.PropertyTypeValue;
                    }
                }
	        }
        }

	    
        [XmlIgnore]
        [JsonIgnore]
	    public string Schema
        {
            get { return DocTypeSchema.ToString(); }
        }

        [XmlIgnore]
        [JsonIgnore]
	    public int DocTypeSchemaValue
        {
            get { return (int)DocTypeSchema; }
            // Goes through DocTypeSchema so the refresh above also runs; the int is cast without
            // any range check.
            set { DocTypeSchema = (DocTypeSchema) value; }
        }

        private DocTypePropertyCollection m_properties;
        [XmlArray("properties")]
        [XmlArrayItem("property")]
        public DocTypePropertyCollection Properties
        {
            get
            {
                return m_properties;
            }
            set
            {
                // A null assignment becomes an empty collection, and setting Parent then points
                // every existing item at this definition.
                m_properties = value ?? new DocTypePropertyCollection();
                m_properties.Parent = this;
                RaisePropertyChanged("Properties");
            }
        }


    }
}
