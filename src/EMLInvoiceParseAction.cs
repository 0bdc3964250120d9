/*
 * Configuration action holding one setting, createpreviewfiles, which is stored as an XML element
 * and defaults to true; setting it raises a change notice named CreatePreviewFiles.
 */
using System;

namespace Belveza.Ftp4Elo.Configuration
{
    [Serializable]
    [JavaClassName("eu.belveza.ftp4elo.activeimport.eml.invoice.EMLInvoiceParseAction")]
    public class EMLInvoiceParseAction : Belveza.Ftp4Elo.Configuration.FileBasedAction
    {

        [System.Xml.Serialization.XmlElement("createpreviewfiles")]
        public bool CreatePreviewFiles
        {
            get
            {
                return m_createPreviewFiles;
            }
            set
            {
                m_createPreviewFiles = value;
                this.RaisePropertyChanged("CreatePreviewFiles");
            }
        }

        public override string ToString()
        {
            return "EML Invoice parse action";
        }

        /// <summary>
        /// Starts as true, so XML without a createpreviewfiles element leaves preview creation on.
        /// </summary>
        bool m_createPreviewFiles = true;
    }
}
