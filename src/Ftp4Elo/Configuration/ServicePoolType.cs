using System.Xml.Serialization;
using Belveza.ECM.Formats.Xml;

namespace Belveza.Ftp4Elo.Configuration
{
    public enum ServicePoolType
    {
        ApacheTomcat=0,
        GenericWindowsService=1,
        PowerShellASHost=2
    }
}
