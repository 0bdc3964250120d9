/*
 * Named and described group of simulation properties with an object identifier, mapped to XML
 * elements. Each setter stores its value and then reports the change through the inherited
 * RaisePropertyChanged. The properties collection starts empty, so a bag can be filled with
 * SimulationPropertyCollection.Set without first assigning a collection.
 */
using System.Xml.Serialization;
using System;

namespace Belveza.Ftp4Elo.Configuration
{
    [Serializable]
    public class SimulationPropertyBag : IDObjectBase
    {
        private string m_description = null;
        private string m_name = null;
        /// <summary>
        /// Kept as plain text; no format is checked here.
        /// </summary>
        private string m_objectId = null;
        private SimulationPropertyCollection m_properties = new SimulationPropertyCollection();

        #region Properties
        [XmlElement("description")]
        public string Description
        {
            get
            {
                return this.m_description;
            }
            set
            {
                this.m_description = value;
                this.RaisePropertyChanged("Description");
            }
        }

        [XmlElement("name")]
        public string Name
        {
            get
            {
                return this.m_name;
            }
            set
            {
                this.m_name = value;
                this.RaisePropertyChanged("Name");
            }
        }

        [XmlElement("objectid")]
        public string ObjectId
        {
            get
            {
                return this.m_objectId;
            }
            set
            {
                this.m_objectId = value;
                this.RaisePropertyChanged("ObjectId");
            }
        }

        /// <summary>
        /// XmlElement on a collection writes each item as its own &lt;properties&gt; element
        /// directly inside the bag, with no wrapping element.
        /// </summary>
        [XmlElement("properties")]
        public SimulationPropertyCollection Properties
        {
            get
            {
                return this.m_properties;
            }
            set
            {
                this.m_properties = value;
                this.RaisePropertyChanged("Properties");
            }
        }
        #endregion
    }
}
