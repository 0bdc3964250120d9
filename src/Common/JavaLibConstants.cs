/*
 * Static names of the main jar and of Java classes; CLASS_INI_CONVERT_ACTION holds the same string
 * that INIConvertAction stores. The fields are mutable statics, and instances carry no state.
 */
namespace Belveza.Ftp4Elo.Configuration
{
    public class JavaLibConstants
    {
        public static string MAIN_JAR_FILE = "belveza-ftp4elo.jar";
        public static string CLASS_XML_IMPORT_ACTION = "eu.belveza.ftp4elo.activeimport.xml.XMLImportAction";
        public static string CLASS_META_FILE_CONVERTER = "eu.belveza.ftp4elo.activeimport.xml.convert.MetaFormatToXmlConverter";
        public static string CLASS_INI_CONVERT_ACTION = "eu.belveza.ftp4elo.activeimport.ini.INIConvertAction";

        public JavaLibConstants()
        {

        }
    }
}
