/*
 * Document type schema choices; Auto is the zero default, followed by General, EloGeneration1 and
 * EloGeneration2.
 */
namespace Belveza.Ftp4Elo.Configuration
{
    public enum DocTypeSchema
    {
        Auto,
        General,
        EloGeneration1,
        EloGeneration2
    }
}
