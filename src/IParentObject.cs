/*
 * Contract exposing a read-only Parent reference typed as plain object.
 */
namespace Belveza.Ftp4Elo.Configuration
{
    public interface IParentObject
    {
        object Parent { get; }
    }
}
