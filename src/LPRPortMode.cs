/*
 * Two port modes, Raw at zero and LPR at one.
 */
namespace Belveza.Ftp4Elo.Configuration
{
    public enum LPRPortMode
    {
        Raw,
        LPR
    }
}
