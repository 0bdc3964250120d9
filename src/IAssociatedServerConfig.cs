using Belveza.Ftp4Elo.Configuration;

namespace Belveza.Ftp4Elo.Configuration
{
    /// <summary>
    /// Provides access to configuration files that are not handled by wizard
    /// </summary>
    public interface IAssociatedServerConfig
    {
        /// <summary>
        /// Returns the server configuration associated with the implementer.
        /// </summary>
        ServerConfig GetServerConfig();
    }
}
