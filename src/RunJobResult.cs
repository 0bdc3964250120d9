/*
 * Job run outcomes with explicit numeric values ranging from 200 to 503.
 */
namespace Belveza.Ftp4Elo.Configuration
{
    public enum RunJobResult
    {
        OK = 200,
        AlreadyRunning = 302,
        Disabled= 503,
        UnknownJob=404,
        Error=500
    }
}
