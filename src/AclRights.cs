/*
 * Bit flags for access rights; each right is its own power of two, so rights combine with OR, and
 * NONE is zero.
 */
using System;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
    [Flags]
    public enum AclRights
    {
        NONE = 0,
        READ=1,
        WRITE=2,
        EDIT=4,
        DELETE=8,
        LIST=16
}
}
