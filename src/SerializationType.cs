/*
 * Serialization formats: XML at zero and JSON at one.
 */
namespace Belveza.Ftp4Elo.Configuration
{
    public enum SerializationType
    {
        XML,
        JSON
    }
}
