/*
 * Describes one dictionary lookup as a table name plus the field holding entry names and the field
 * holding values, with each setter raising a change notification under its property name.
 */
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
    /// <summary>
    /// Specifies a dictionary data specification.
    /// </summary>
    [System.SerializableAttribute()]
    public class DictionarySpecifier : CloningBase<DictionarySpecifier>
    {
        /// <summary>
        /// Table name
        /// </summary>
        [XmlElement("tablename")]
        public string TableName
        {
            get
            {
                return m_tableName;
            }
            set
            {
                m_tableName = value;
                RaisePropertyChanged("TableName");
            }
        }

        /// <summary>
        /// The value field.
        /// </summary>
        [XmlElement("valuefield")]
        public string ValueField
        {
            get
            {
                return m_valueField;
            }
            set
            {
                m_valueField = value;
                RaisePropertyChanged("ValueField");
            }
        }


        [XmlElement("namefield")]
        public string NameField
        {
            get
            {
                return m_nameField;
            }
            set
            {
                m_nameField = value;
                RaisePropertyChanged("NameField");
            }
        }


        /// <summary>
        /// Concatenation turns null parts into empty text: table Countries, name field Code and
        /// value field Label give "Countries[Code:=&gt;Label]", while a fresh instance gives
        /// "[:=&gt;]".
        /// </summary>
        public override string ToString()
        {
            return TableName + "[" + NameField + ":=>" + ValueField + "]";
        }

        /// <summary>
        /// All three start null, so a new specifier names no table or fields.
        /// </summary>
        private string m_tableName = null;
        private string m_valueField = null;
        private string m_nameField = null;
    }
}
