/*
 * View column data types String, Decimal and Date, numbered 0 to 2.
 */
using System;

namespace Belveza.Ftp4Elo.Configuration
{
    public enum ViewColumnType
    {
        String,
        Decimal,
        Date
    }
}
