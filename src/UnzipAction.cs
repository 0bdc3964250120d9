/*
 * Holds the settings of an unzip action as XML elements, and the JavaClassName attribute names the
 * Java class it maps to. Each property setter stores its field and then raises a change
 * notification under the property's own name, so bound editors see every change.
 */
using System;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
    [Serializable, JavaClassName("eu.belveza.ftp4elo.activeimport.UnzipAction")]
    public class UnzipAction : FileBasedAction {
        #region member variables

        /// <summary>
        /// Fields default to null strings and false flags, so an element missing from the XML
        /// leaves the setting unset.
        /// </summary>
        protected string m_archiveDir = null;
        protected string m_archiveSubDir = null;
        protected bool m_createDirectories = false;
        protected string m_extensions = null;
        protected string m_outputDir = null;
        protected string m_password = null;
        protected bool m_writeSignalFiles = false;
        protected bool m_recursive = false;
        #endregion


        #region properties

        [XmlElement("archivedir")]
        public String ArchiveDir {
          get { return m_archiveDir; }
          // The notification follows the assignment, so handlers read the new value.
          set { m_archiveDir = value;
            RaisePropertyChanged("ArchiveDir"); }
        }
        [XmlElement("archivesubdir")]
        public String ArchiveSubDir {
          get { return m_archiveSubDir; }
          set { m_archiveSubDir = value;
            RaisePropertyChanged("ArchiveSubDir"); }
        }
        [XmlElement("createdirectories")]
        public Boolean CreateDirectories {
          get { return m_createDirectories; }
          set { m_createDirectories = value;
            RaisePropertyChanged("CreateDirectories"); }
        }

        [XmlElement("outputdir")]
        public String OutputDir {
          get { return m_outputDir; }
          set { m_outputDir = value;
            RaisePropertyChanged("OutputDir"); }
        }
        [XmlElement("password")]
        public String Password {
          get { return m_password; }
          set { m_password = value;
            RaisePropertyChanged("Password"); }
        }
        /// <summary>
        /// Serialized as "recursive"; like the other flags, it only carries configuration and is
        /// not acted on here.
        /// </summary>
        [XmlElement("recursive")]
        public Boolean Recursive {
          get { return m_recursive; }
          set { m_recursive = value;
            RaisePropertyChanged("Recursive"); }
        }
        [XmlElement("writesignalfiles")]
        public Boolean WriteSignalFiles {
          get { return m_writeSignalFiles; }
          set { m_writeSignalFiles = value;
            RaisePropertyChanged("WriteSignalFiles"); }
        }
        #endregion
        /// <summary>
        /// Human readable action name
        /// </summary>
        public override string ToString() {
            // Returns fixed text whatever the settings are.
            return "Unzip files action";
        }
    }
}
