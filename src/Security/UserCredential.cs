/*
 * Holds a named user name and password for the credential store. It has a fresh Guid string as id,
 * and the password is kept encrypted in the field.
 */
using Belveza.Forms.Attributes;

namespace Belveza.Ftp4Elo.Configuration.Security
{
    /// <summary>
    /// A user name and password, e.g. for HTTP Basic authentication. The password is held encrypted in memory;
    /// the getter decrypts it, so credentials.json holds it in clear text.
    /// </summary>
    [System.Serializable]
    public class UserCredential : CloningBase<UserCredential>
    {
        private string m_id;
        private string m_name;
        private string m_userName;
        private string m_password;

        public UserCredential()
        {
            m_id = System.Guid.NewGuid().ToString();
        }

        [DataEditor(ReadOnly = true)]
        public string Id
        {
            get { return m_id; }
            set { m_id = value; RaisePropertyChanged("Id"); }
        }

        [DataCell]
        public string Name
        {
            get { return m_name; }
            set { m_name = value; RaisePropertyChanged("Name"); }
        }

        [DataCell]
        public string UserName
        {
            get { return m_userName; }
            set { m_userName = value; RaisePropertyChanged("UserName"); }
        }

        public string Password
        {
            // Decrypts only after IsEncrypted agrees, so a clear-text value in the field comes
            // back unchanged.
            get { return Belveza.Security.Utils.IsEncrypted(m_password) ? Belveza.Security.Utils.DecryptPassword(m_password) : m_password; }
            // Null and empty are stored as given, and an already encrypted string is not encrypted
            // a second time.
            set { m_password = string.IsNullOrEmpty(value) || Belveza.Security.Utils.IsEncrypted(value) ? value : Belveza.Security.Utils.EncryptPassword(value); RaisePropertyChanged("Password"); }
        }

        public override string ToString()
        {
            // Falls back to the id when no name is set.
            return string.IsNullOrEmpty(m_name) ? m_id : m_name;
        }
    }
}
