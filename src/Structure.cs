/*
 * Ordered list of Element objects that reads and writes itself as a <structure> element with one
 * <element> child per item. ReadXml copies each <element> subtree into a new document and
 * deserializes it with one shared serializer rooted at "element". WriteXml serializes each item
 * with that same serializer, then copies its attributes, except prefixed namespace declarations,
 * and its content under a new <element> tag. Because both directions use the one static
 * serializer, the element name and Element's own XML mapping must agree.
 */
using System.Xml.Serialization;
using System.Xml;
using System.ComponentModel;
using System;
using System.IO;

namespace Belveza.Ftp4Elo.Configuration
{
    [Serializable]
    [XmlRoot("structure")]
    public class Structure : BindingList<Element>, IXmlSerializable
    {
        // serializers built with a root attribute are not cached by the framework
        private static readonly XmlSerializer m_elementSerializer = new XmlSerializer(typeof(Element), new XmlRootAttribute("element"));

        #region IXmlSerializable Members

        System.Xml.Schema.XmlSchema IXmlSerializable.GetSchema()
        {
            return null;
        }

        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            // An empty <structure/> has no end tag to consume, so it is skipped and the list is
            // left unchanged.
            if (reader.IsEmptyElement) { reader.Skip(); return; }
            // Depth of the <structure> start tag; the reader comes back to this depth at the
            // closing tag, which ends the loop.
            int depth = reader.Depth;
            while (reader.Read())
            {
                // Matches by local name only, so a prefixed element with that local name is taken
                // as well.
                if (reader.LocalName.CompareTo("element") == 0)
                {
                    XmlDocument doc = new XmlDocument();
                    // ReadSubtree limits the load to this one <element> and its descendants.
                    XmlReader read = reader.ReadSubtree();

                    doc.Load(read);

                    XmlNode node = doc.FirstChild;
                    // The copy is saved and reloaded so the item can be selected by name from a
                    // new document and handed to the serializer through an XmlNodeReader.
                    using (MemoryStream strm = new MemoryStream())
                    {
                        doc.Save(strm);
                        strm.Position = 0;

                        XmlDocument d = new XmlDocument();
                        d.Load(strm);
                        XmlElement elem = (XmlElement)d.SelectSingleNode("element");
                        Element e = (Element)m_elementSerializer.Deserialize(new XmlNodeReader(elem));
                        Items.Add(e);
                    }
                }
                // Stops once the reader is back at the depth of <structure>, that is, on its end
                // tag.
                if (depth == reader.Depth)
                {
                    break;
                }
            }
            // Consumes the </structure> end tag and leaves the reader after it for the caller.
            reader.ReadEndElement();
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            // Each item is serialized into its own in-memory document, and then its parts are
            // copied under a new <element> tag on the outer writer.
            XmlSerializer ser = m_elementSerializer;
            foreach (Element elem in Items)
            {
                using (MemoryStream strm = new MemoryStream())
                {
                    ser.Serialize(strm, elem);
                    strm.Position = 0;

                    XmlDocument d = new XmlDocument();
                    d.Load(strm);

                    writer.WriteStartElement("element");
                    // Drops prefixed namespace declarations such as xmlns:xsi that XmlSerializer
                    // adds to a standalone document; all other attributes are copied as they are.
                    foreach (XmlAttribute attr in d.DocumentElement.Attributes) if (attr.Prefix != "xmlns") attr.WriteTo(writer);
                    // Copies only the child nodes, because the start tag was already written
                    // above.
                    d.SelectSingleNode("element").WriteContentTo(writer);
                    writer.WriteEndElement();
                }
            }
        }

        #endregion
    }
}
