/*
 * Serializable kinds of generic action property, numbered by declaration order from String at 0
 * through Grid at 12.
 */
using System;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
    [Serializable]
    public enum GenericActionPropertyType
    {
        String,
        Integer,
        Decimal,
        Directory,
        Expression,
        Password,
        File,
        Boolean,
        Memo,
        Script,
        Button,
        LookupEdit,
			Grid
    }
}
