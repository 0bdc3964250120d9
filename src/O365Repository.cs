/*
 * Repository type that adds nothing to the settings it inherits from RepositoryBase.
 */
using System.Xml.Serialization;
using Belveza.Forms.Attributes;
using Belveza.Ftp4Elo.Configuration.Security;

namespace Belveza.Ftp4Elo.Configuration {
    [System.Serializable]
    public class O365Repository : RepositoryBase {
    }
}
