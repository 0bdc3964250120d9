/*
 * XML-mapped table definition made of a name and a list of column definitions, each written as a
 * <column> element inside <columns>. Setters report changes through the inherited
 * RaisePropertyChanged.
 */
using System.Xml.Serialization;
using System;

namespace Belveza.Ftp4Elo.Configuration
{
    [Serializable]
    public class TableDefinition : CloningBase<TableDefinition>
    {
        private string m_tableName;
        /// <summary>
        /// Starts empty, so columns can be added without assigning a collection, while the table
        /// name starts null.
        /// </summary>
        private ColumnDefinitionCollection m_columns = new ColumnDefinitionCollection();

        [XmlElement("tablename")]
        public string TableName
        {
            get
            {
                return this.m_tableName;
            }
            set
            {
                this.m_tableName = value;
                this.RaisePropertyChanged("TableName");
            }
        }

        [XmlArray("columns")]
        [XmlArrayItem("column")]
        public ColumnDefinitionCollection Columns
        {
            get
            {
                return this.m_columns;
            }
            set
            {
                this.m_columns = value;
                RaisePropertyChanged("Columns");
            }
        }
    }
}
