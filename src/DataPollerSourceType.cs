namespace Belveza.Ftp4Elo.Configuration
{
    /// <summary>
    /// Specifies the type of source for data polling.
    /// </summary>
    public enum DataPollerSourceType
    {
        /// <summary>
        /// The data source is a JDBC (Java Database Connectivity) connection.
        /// </summary>
        JDBC, 
        /// <summary>
        /// The data source is an HTTP/HTTPS connection.
        /// </summary>
        HTTP
    }
}
