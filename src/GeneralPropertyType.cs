using System;

namespace Belveza.Ftp4Elo.Configuration
{
    public enum GeneralPropertyType
    {
        /// <summary>
        /// Will attempt to detect the value type based on DocMask string formatString in LotusScript Mapping.
        /// </summary>
        Auto = 0,
        /// <summary>
        /// The members after Auto number from 1 upward in declaration order.
        /// </summary>
        Integer,
        Date,
        Decimal,
        String,
        StringList,
        Email,
        Hyperlink,
        DateWithTime
    }
}
