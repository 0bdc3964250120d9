/*
 * A serializable SQL type entry that holds only a lowercase name element, with a BindingList
 * collection of such entries.
 */
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration.DatabaseSchema
{
    public class SQLType
    {
        [XmlElement("name")]
        public string Name { get; set; }
    }

    public class SQLTypeCollection : BindingList<SQLType>
    {
    }
}
