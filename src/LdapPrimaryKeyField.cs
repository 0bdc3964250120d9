/*
 * LDAP attribute choices, written to XML under the lowercase names mail, samaccountname and
 * userprincipalname.
 */
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
    public enum LdapPrimaryKeyField
    {
        [XmlEnum("mail")]
        Mail,
        [XmlEnum("samaccountname")]
        SamAccountName,
        [XmlEnum("userprincipalname")]
        UserPrincipalName
    }
}
