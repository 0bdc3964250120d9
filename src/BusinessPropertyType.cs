/*
 * Business property value types, numbered explicitly from Integer at 2 through StringList at 6.
 */
using System;

namespace Belveza.Ftp4Elo.Configuration
{
    public enum BusinessPropertyType
    {
        Integer=2,
        Date=3,
        Decimal=4,
        String=5,
        StringList=6
    }
}
