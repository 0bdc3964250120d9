/*
 * Describes a staging environment with a name, a description and a predefined flag, each
 * serialized as a lowercase XML element. Every setter raises a property-changed notification with
 * the property's name, even when the value does not change. StagingEnvironmentCollection is a
 * plain list of these that carries a ServerConfig reference.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Belveza.Ftp4Elo.Configuration.Staging
{
    [Serializable()]
    public class StagingEnvironment : CloningBase<StagingEnvironment>
    {
        private string m_name = null;
        private string m_description = null;
        private bool m_isPredefined = false;

        [XmlElement("ispredefined")]
        public bool IsPredefined
        {
            get { return m_isPredefined; }
            set
            {
                m_isPredefined = value;
                RaisePropertyChanged("IsPredefined");
            }
        }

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
    }

    [Serializable()]
    public class StagingEnvironmentCollection : List<StagingEnvironment>
    {
        /// <summary>
        /// The list never assigns ParentConfig itself.
        /// </summary>
        public ServerConfig ParentConfig { get; set; }
    }
}
