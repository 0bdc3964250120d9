/*
 * Describes one mapping from a source field to a destination field, with an optional length, SQL
 * type and primary-key flag, stored as XML attributes of a "fieldmapping" element. Unlike the
 * action classes, it raises no change notifications. The string values default to empty rather
 * than null.
 */
using System;
using System.Drawing.Design;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
    [Serializable]
    [XmlRoot("fieldmapping")]
    public class FieldMapping
    {
        private string m_source = string.Empty;
        private string m_destination = string.Empty;
        /// <summary>
        /// Length is a string, not a number, so any text is accepted and passed through unchanged.
        /// </summary>
        private string m_length = string.Empty;
        private string m_sqlType = string.Empty;
        private bool m_primaryKey = false;

        [XmlAttribute("src")]
        public string Source
        {
            get { return m_source; }
            set { m_source = value; }
        }

        [XmlAttribute("dst")]
        public string Destination
        {
            get { return m_destination; }
            set { m_destination = value; }
        }

        [XmlAttribute("length")]
        public string Length
        {
            get { return m_length; }
            set { m_length = value; }
        }

        [XmlAttribute("sqltype")]
        public string SqlType
        {
            get { return m_sqlType; }
            set { m_sqlType = value; }
        }

        [XmlAttribute("primarykey")]
        public bool PrimaryKey
        {
            get { return m_primaryKey; }
            set { m_primaryKey = value; }
        }

    }
}
