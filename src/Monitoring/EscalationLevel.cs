/*
 * Severity scale from OK at 0 to Fatal at 3, with ConfigError far below at -1000.
 */
namespace Belveza.Ftp4Elo.Configuration.Monitoring
{
    public enum EscalationLevel
    {
        ConfigError = -1000,
        OK = 0,
        Warn = 1,
        Error = 2,
        Fatal = 3
    }
}
