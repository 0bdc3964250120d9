/*
 * A serializable table entry identified only by its name, with a BindingList collection whose
 * GetByName returns the first case-insensitive match, or null if none matches.
 */
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration.DatabaseSchema
{
    public class Table
    {
        [XmlElement("name")]
        public string Name { get; set; }
    }

    public class TableCollection : BindingList<Table>
    {
        public Table GetByName(string name)
        {
            Table result = null;
            foreach(Table item in this)
            {
                // Compare with ignoreCase uses the current culture, and two null names compare
                // equal, so GetByName(null) returns the first table with no name.
                if(string.Compare(item.Name, name, true) == 0)
                {
                    result = item;
                    break;
                }
            }

            return result;
        }
    }
}
