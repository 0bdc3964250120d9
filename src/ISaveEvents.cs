/*
 * Contract with an OnValidate method that returns a bool to its caller.
 */
namespace Belveza.Ftp4Elo.Configuration
{
    public interface ISaveEvents 
    {
        bool OnValidate();
    }
}
