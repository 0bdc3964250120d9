/*
 * Describes a staging group with a name, a description, a GUID id and a list of environment
 * variables. Each property is serialized to XML and raises a property-changed notification on
 * every set. The variables serialize as an "environments" array of "environment" items.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.ComponentModel;
using Belveza.Ftp4Elo.Configuration.Security;

namespace Belveza.Ftp4Elo.Configuration.Staging
{
    [Serializable()]
    public class StagingGroup : CloningBase<StagingGroup>
    {
        protected string m_description = null;
        protected string m_name = null;
        /// <summary>
        /// Every new instance gets a fresh GUID; deserialization overwrites it through the setter
        /// when the XML has an id element.
        /// </summary>
        protected Guid m_id = Guid.NewGuid();
        /// <summary>
        /// The list exists from construction, so Environments is not null unless it is explicitly
        /// set to null.
        /// </summary>
        protected StagingEnvironmentVariableCollection m_variables = new StagingEnvironmentVariableCollection();

        [XmlElement("name")]
        public string Name
        {
            get { return m_name; }
            set
            {
                m_name = value;
                RaisePropertyChanged("Name");
            }
        }

        [XmlElement("description")]
        public string Description
        {
            get { return m_description; }
            set
            {
                m_description = value;
                RaisePropertyChanged("Description");
            }
        }

        [XmlElement("id")]
        public Guid Id
        {
            get { return m_id; }
            set
            {
                m_id = value;
                RaisePropertyChanged("Id");
            }
        }

        [XmlArray("environments")]
        [XmlArrayItem("environment")]
        public StagingEnvironmentVariableCollection Environments
        {
            get { return m_variables; }
            set
            {
                m_variables = value;
                RaisePropertyChanged("Environments");
            }
        }
    }
}
