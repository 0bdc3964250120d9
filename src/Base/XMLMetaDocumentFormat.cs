/*
 * Holds one meta document descriptor for XML serialization: an id, a name, a type and an XSL file
 * name, each written as its own lower-case element. Every setter raises a property change under
 * the property's own name, so bound editors see each edit.
 */
using System;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
    /// <summary>
    /// A meta document descriptor, kept as &lt;id&gt;.xmdf in the MetaDescriptors folder.
    /// </summary>
    [Serializable]
    [XmlRoot("metadocumentformat")]
    public class XMLMetaDocumentFormat : XMLSerializableBase<XMLMetaDocumentFormat>
    {
        /// <summary>
        /// Each new descriptor gets a fresh Guid, which deserialization then replaces with the
        /// stored id through the Id setter.
        /// </summary>
        private Guid m_id = Guid.NewGuid();
        private string m_name = null;
        /// <summary>
        /// New descriptors start as the XML type.
        /// </summary>
        private MetaFileDescriptorType m_type = MetaFileDescriptorType.XML;
        private string m_xslFileName = null;

        [XmlElement("id")]
        public Guid Id
        {
            get { return m_id; }
            set { m_id = value; RaisePropertyChanged("Id"); }
        }

        [XmlElement("name")]
        public string Name
        {
            get { return m_name; }
            set { m_name = value; RaisePropertyChanged("Name"); }
        }

        [XmlElement("type")]
        public MetaFileDescriptorType Type
        {
            get { return m_type; }
            set { m_type = value; RaisePropertyChanged("Type"); }
        }

        [XmlElement("xslfilename")]
        public string XslFileName
        {
            get { return m_xslFileName; }
            set { m_xslFileName = value; RaisePropertyChanged("XslFileName"); }
        }
    }
}
