/*
 * Contract for objects exposing a readable and writable FileName string.
 */
namespace Belveza.Ftp4Elo.Configuration
{
    public interface IFileName
    {
        string FileName { get; set; }
    }
}
