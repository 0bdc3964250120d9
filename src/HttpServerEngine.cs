/*
 * Web server engine choice with a single member, Tomcat10, at zero.
 */
namespace Belveza.Ftp4Elo.Configuration
{
    public enum HttpServerEngine
    {
        Tomcat10
    }
}
