/*
 * Validity check kinds numbered from 1, RegEx first, through String at 5.
 */
using System;

namespace Belveza.Ftp4Elo.Configuration
{
    public enum ValidityCheckType
    {
        RegEx = 1,
        Integer,
        Date,
        Decimal,
        String
    }
}
