/*
 * Configuration entry for the INI-to-XML conversion action; it stores a Java class name in the
 * inherited m_className and shows a fixed display label.
 */
using System;

namespace Belveza.Ftp4Elo.Configuration
{
    [Serializable()]
	[JavaClassName("eu.belveza.ftp4elo.activeimport.ini.INIConvertAction")]
    public class INIConvertAction : FileBasedAction
    {
		public INIConvertAction() 
		{
			m_className = "eu.belveza.ftp4elo.activeimport.ini.INIConvertAction"; 
		} 

		public override string ToString()
		{
			return "INI to XML Converter";
		}
    }
}
