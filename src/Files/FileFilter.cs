/*
 * One file filter: a file name pattern and FilterFlags, serialised as XML elements. Flags start as
 * None.
 */
using System;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
    [Serializable]
    public class FileFilter
    {
        protected string m_fileName = string.Empty;
        protected FilterFlags m_flags = FilterFlags.None;

        [XmlElement("filename")]
        public string FileName
        {
            get { return m_fileName; }
            set { m_fileName = value; }
        }

        [XmlElement("flags")]
        public FilterFlags Flags
        {
            get { return m_flags; }
            set { m_flags = value; }
        }
    }
}
