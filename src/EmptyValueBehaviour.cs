using System.Data.OleDb;
using System.Data.Odbc;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
    /// <summary>
    /// Allow is the default (0), so empty values are processed unless Omit is chosen.
    /// </summary>
    public enum EmptyValueBehaviour
    {
        /// <summary>
        /// Process empty/null values. This will set the property to an empty value (empty string, zero or null time span)
        /// </summary>
        Allow,
        /// <summary>
        /// Omit the empty value. Do not set the property if it's null.
        /// </summary>
        Omit
    }
}
