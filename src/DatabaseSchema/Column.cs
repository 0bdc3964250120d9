/*
 * An XML-serializable description of a database column, with its name, precision, ordinal position
 * and type written as lowercase child elements. ColumnCollection holds these columns as a
 * BindingList, which raises ListChanged when items are added or removed.
 */
using System;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration.DatabaseSchema
{
    public class Column
    {
        [XmlElement("name")]
        public string Name { get; set; }

        [XmlElement("precision")]
        public int Precision { get; set; }

        [XmlElement("ordinalposition")]
        public int OrdinalPosition { get; set; }

        [XmlElement("type")]
        public string Type { get; set; }
    }

    public class ColumnCollection : BindingList<Column>
    {

    }
}
