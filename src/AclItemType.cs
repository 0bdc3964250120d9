/*
 * Lists three ACL item kinds, MustExist, User and Group, numbered 0 to 2.
 */
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
    public enum AclItemType
    {
        MustExist,
        User,
        Group
    }
}
