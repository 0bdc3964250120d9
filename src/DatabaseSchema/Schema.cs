/*
 * Loads a database schema of tables and SQL type names from XML with XmlSerializer and can merge
 * another schema into itself. FromFile opens the file and passes the stream to FromStream, and
 * FromReader does the same for text input. OverwriteWith replaces the whole type list, replaces
 * tables that match by name and appends tables that are new.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

namespace Belveza.Ftp4Elo.Configuration.DatabaseSchema
{
    [XmlRoot("schema")]
    public class Schema
    {
        /// <summary>
        /// Both lists start empty, so a schema built in code still has collections for
        /// OverwriteWith to search and append to.
        /// </summary>
        public Schema()
        {
            Tables = new TableCollection();
            SQLTypes = new SQLTypeCollection();
        }

        [XmlArray("tables")]
        [XmlArrayItem("table")]
        public TableCollection Tables { get; set; }

        [XmlArray("sqltypes")]
        [XmlArrayItem("sqltype")]
        public SQLTypeCollection SQLTypes { get; set; }

        

        public static Schema FromStream(Stream stm)
        {
            XmlSerializer xs = new XmlSerializer(typeof(Schema));
            // Malformed XML or an unexpected root element makes Deserialize throw
            // InvalidOperationException.
            return xs.Deserialize(stm) as Schema;
        }

        public static Schema FromReader(TextReader reader)
        {
            XmlSerializer xs = new XmlSerializer(typeof(Schema));
            return xs.Deserialize(reader) as Schema;
        }

        public static Schema FromFile(string fileName)
        {
            // The using block disposes the file stream once deserialization returns, and also when
            // it throws.
            using (FileStream fs = File.OpenRead(fileName))
            {
                return FromStream(fs);
            }
        }

        public void OverwriteWith(Schema otherSchema)
        {
            // A non-empty incoming type list replaces the current one outright, so both schemas
            // then reference the same collection object; an empty or null list leaves the current
            // types alone.
            if(otherSchema.SQLTypes != null && otherSchema.SQLTypes.Count > 0)
            {
                this.SQLTypes = otherSchema.SQLTypes;
            }

            if(otherSchema.Tables != null && otherSchema.Tables.Count > 0)
            {
                foreach(Table otherTable in otherSchema.Tables)
                {
                    // Matching ignores case: an incoming "Orders" removes an existing "ORDERS",
                    // and the incoming table is appended, so replaced tables move to the end. If
                    // otherSchema lists one name twice, the second entry replaces the first.
                    Table existing = this.Tables.GetByName(otherTable.Name);
                    if (existing != null)
                    {
                        this.Tables.Remove(existing);
                    }
                    this.Tables.Add(otherTable);
                }
            }
        }
    }
}
