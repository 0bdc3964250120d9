/*
 * Primary key handling choices, with NewDocVersion as the zero default.
 */
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
    public enum PrimaryKeyBehaviour
    {
        NewDocVersion,
        ThrowErrorIfExists,
        ThrowErrorIfMissing,
        DeleteMetaDocument
    }
}
