/*
 * Downloader choices; Default is zero, followed by Graph and EWS.
 */
namespace Belveza.Ftp4Elo.Configuration
{
    public enum O365DownloaderType
    {
        Default, // Chose automatically
        Graph,
        EWS
    }
}
