/*
 * Configuration action with no settings of its own: its constructor writes the Java class name
 * into the inherited m_className field, and ToString gives a display label.
 */
using System;

namespace Belveza.Ftp4Elo.Configuration
{
    [Serializable]
    [JavaClassName("eu.belveza.ftp4elo.activeimport.esw.ESWConvertAction")]
    public class ESWConvertAction : Belveza.Ftp4Elo.Configuration.FileBasedAction
    {

        public ESWConvertAction()
            : base()
        {
            m_className = "eu.belveza.ftp4elo.activeimport.esw.ESWConvertAction";
        }

        public override string ToString()
        {
            return "ESW to XML Converter";
        }
    }
}
