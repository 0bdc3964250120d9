/*
 * Data service choices, with None as the zero default ahead of UDS, SAPIdxConnector and JDBC.
 */
namespace Belveza.Ftp4Elo.Configuration
{
    public enum DataServiceType
    {
        None,
        UDS,
        SAPIdxConnector,
        JDBC
    }
}
