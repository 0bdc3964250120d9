/*
 * Error handling choice; NoAction is zero and Move follows with value 1.
 */
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
    public enum ErrorAction
    {
        NoAction=0,
        Move
    }
}
