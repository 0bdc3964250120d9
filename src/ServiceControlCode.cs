/*
 * Service control commands written to XML as start, stop and restart; Restart's value equals Start
 * OR Stop.
 */
using System.Xml.Serialization;
using Belveza.ECM.Formats.Xml;

namespace Belveza.Ftp4Elo.Configuration
{
    public enum ServiceControlCode
    {        
        [XmlEnum("start")]
        Start = 0x01,

        [XmlEnum("stop")]
        Stop = 0x02,

        [XmlEnum("restart")]
        Restart = 0x03
    }
}
