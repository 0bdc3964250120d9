/*
 * Contract exposing one method, GetMD5, that returns a string.
 */
namespace Belveza.Ftp4Elo.Configuration
{
    public interface ICloningBase
    {
        string GetMD5();
    }
}
