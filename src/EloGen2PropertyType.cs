using System;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
    /// <summary>
    /// Types of ELO properties in a generation 2 repository.
    /// </summary>
    public enum EloGen2PropertyType
    {
        /// <summary>
        /// Single line text or numeric.
        /// </summary>
        Text,
        /// <summary>
        /// Multi line text.
        /// </summary>
        LongText,
        /// <summary>
        /// Email adress.
        /// </summary>
        Email,
        /// <summary>
        /// Date
        /// </summary>
        Date,
        /// <summary>
        /// Date and Time
        /// </summary>
        DateWithTime,
        /// <summary>
        /// 64 Bit Integer number
        /// </summary>
        Integer,
        /// <summary>
        /// 64 Bit Decimal number
        /// </summary>
        Decimal,
        /// <summary>
        /// Hyperlink address (starting with HTTP:// or HTTPS://)
        /// </summary>
        Hyperlink
    }


}
