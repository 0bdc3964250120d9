/*
 * Contract with one parameterless Save method that returns nothing.
 */
namespace Belveza.Ftp4Elo.Configuration
{
    public interface ISavable
    {
        void Save();
    }
}
