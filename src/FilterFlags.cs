/*
 * Bit flags with lowercase XmlEnum names; RunAction and RunSubActions can be combined, and
 * XmlSerializer writes a combination as space-separated names.
 */
using System;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
    [Flags()]
    public enum FilterFlags
    {
        [XmlEnum("none")]
        None = 0,
        [XmlEnum("runaction")]
        RunAction = 1,
        [XmlEnum("runsubactions")]
        RunSubActions = 2
    }
}
