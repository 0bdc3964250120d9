/*
 * File-based configuration action that stores a fixed Java class name and shows a fixed label when
 * converted to text.
 */
using System.Xml.Serialization;
using System;

namespace Belveza.Ftp4Elo.Configuration {
    [Serializable]
    [JavaClassName("eu.belveza.ftp4elo.activeimport.swl.SWLImportAction")]
    public class SWLImportAction : FileBasedAction {
        public SWLImportAction()
            : base() {
            // Kept identical to the JavaClassName attribute value on the class.
            this.m_className = "eu.belveza.ftp4elo.activeimport.swl.SWLImportAction";
        }

        public override string ToString() {
            return "SWL Importer";
        }
    }
}
