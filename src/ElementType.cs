/*
 * Serializable element kinds with explicit values; Invalid is zero, so an unset value reads as
 * Invalid.
 */
using System;
using System.Xml.Serialization;
using Belveza.ECM.Formats.Xml;

namespace Belveza.Ftp4Elo.Configuration
{
    [Serializable]
    public enum ElementType
    {        
        Invalid = 0,
        Folder = 1,
        Document = 2,
        Reference = 3,
        Root = 4
    }
}
