/*
 * Abstract base for actions that work on files, adding an extension string, a list of file filters
 * and optional minimum and maximum depths. Fields are protected so subclasses can assign them
 * directly, which bypasses the change notifications that the properties raise.
 */
using System;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
    [Serializable]
    public abstract class FileBasedAction : Action
    {

        protected string m_extensions = string.Empty;
        protected FileFilterCollection m_filters = new FileFilterCollection();
        protected int? m_minDepth = null;
        protected int? m_maxDepth = null;

        [XmlElement("extensions")]
        public string Extensions
        {
            get { return m_extensions; }
            set
            {
                m_extensions = value;
                RaisePropertyChanged("Extensions");
            }
        }

        /// <summary>
        /// Assigning a new collection raises "Filters", but adding or removing entries in the
        /// existing list does not go through this setter.
        /// </summary>
        [XmlArray("filters")]
        [XmlArrayItem("filter")]
        public FileFilterCollection Filters
        {
            get { return m_filters; }
            set
            {
                m_filters = value;
                RaisePropertyChanged("Filters");
            }
        }

        /// <summary>
        /// Null depth values mean unset. Neither setter checks that MinDepth stays at or below
        /// MaxDepth.
        /// </summary>
        [XmlElement("maxdepth")]
        public int? MaxDepth
        {
            get { return m_maxDepth; }
            set
            {
                m_maxDepth = value;
                RaisePropertyChanged("MaxDepth");
            }
        }

        [XmlElement("mindepth")]
        public int? MinDepth
        {
            get { return m_minDepth; }
            set
            {
                m_minDepth = value;
                RaisePropertyChanged("MinDepth");
            }
        }



    }
}
