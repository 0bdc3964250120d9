/*
 * An empty class with only a parameterless constructor and no fields or properties.
 */
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration.Enterprise
{
    public class LocalizationTable
    {
        public LocalizationTable()
        {

        }
    }



}
