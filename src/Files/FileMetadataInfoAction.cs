/*
 * Holds the settings of a file metadata action: a target directory and an extended-information
 * switch. It registers under the same Java class name that its constructor stores.
 */
using System;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
    [Serializable]
    [JavaClassName("eu.belveza.ftp4elo.activeimport.file.FileMetadataInfoAction")]
    public class FileMetadataInfoAction : FileBasedAction
    {
        private bool m_extractExtendedInfo = false;
        private string m_targetDir = null;
        public FileMetadataInfoAction()
            : base()
        {
            // Must match the JavaClassName attribute, because ActionFactory looks the class up by
            // that string.
            m_className = "eu.belveza.ftp4elo.activeimport.file.FileMetadataInfoAction";
        }

        [XmlElement("extractextendedinfo")]
        public bool ExtractExtendedInfo
        {
            get { return m_extractExtendedInfo; }
            set
            {
                m_extractExtendedInfo = value;
                RaisePropertyChanged("ExtractExtendedInfo");
            }
        }

        [XmlElement("targetdir")]
        public string TargetDir
        {
            get { return m_targetDir; }
            set
            {
                m_targetDir = value;
                RaisePropertyChanged("TargetDir");
            }
        }
        /// <summary>
        /// Returns a fixed label for every instance.
        /// </summary>
        public override string ToString()
        {
            return "File meta info to XML action";
        }
    }
}
