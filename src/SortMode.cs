/*
 * Sort orders with explicit values 0 to 6; each Inverse member directly follows its forward
 * counterpart.
 */
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
    public enum SortMode
    {
        Manual = 0,
        Alpha = 1,
        AlphaInverse = 2,
        InsertDate = 3,
        InsertDateInverse = 4,
        ExternalDate = 5,
        ExternalDateInverse = 6
    }
}
