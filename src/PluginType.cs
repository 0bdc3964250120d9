/*
 * Plugin kinds; Executable is the only member, at zero.
 */
namespace Belveza.Ftp4Elo.Configuration
{
    public enum PluginType
    {
        Executable
    }
}
