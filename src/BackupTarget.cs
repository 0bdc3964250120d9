/*
 * Describes one backup destination: alias, enabled flag, server URL, user name, key pair bytes and
 * two secrets. The password and key passphrase are stored encrypted. Their plain properties
 * decrypt on read and encrypt on write, and the Encrypted twins expose the stored form to XML.
 * Each target carries a Guid that BackupTargetMapping refers to through BackupTargetId.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

using Belveza.Security;
using Belveza.Utils;

namespace Belveza.Ftp4Elo.Configuration
{
	[Serializable()]
	public class BackupTarget : CloningBase<BackupTarget>
	{
		private string m_alias = null;
		private bool m_enabled = true;
		private string m_serverURL = null;
		private string m_userName = null;
		private string m_password = null;
		private byte[] m_privateKey = null;
		private byte[] m_publicKey = null;
        private string m_privateKeyPassphrase = null;
		/// <summary>
		/// A new target gets a fresh id. Deserialization overwrites it with the stored one, so
		/// mappings keep pointing at the same target.
		/// </summary>
		private Guid m_id = Guid.NewGuid();

		[XmlElement("alias")]
		public string Alias
		{
			get
			{
				return m_alias;
			}
			set
			{
				m_alias = value;
				RaisePropertyChanged("Alias");
			}
		}

		[XmlElement("enabled")]
		public bool Enabled
		{
			get
			{
				return m_enabled;
			}
			set
			{
				m_enabled = value;
				RaisePropertyChanged("Enabled");
			}
		}

		[XmlElement("id")]
		public Guid Id
		{
			get
			{
				return m_id;
			}
			set
			{
				m_id = value;
				RaisePropertyChanged("Id");
			}
		}

		[XmlElement("serverurl")]
		public string ServerURL
		{
			get
			{
				return m_serverURL;
			}
			set
			{
				m_serverURL = value;
				RaisePropertyChanged("ServerURL");
			}
		}

		[XmlIgnore]
		public string Password
		{
			get
			{
                string result = string.Empty;
                // Stored values that are not recognised as encrypted are returned unchanged.
                if (Belveza.Security.Utils.IsEncrypted(m_password)) result = Belveza.Security.Utils.DecryptPassword(m_password);
				else result = m_password;
				return result;
			}
			set
			{
				// Values already recognised as encrypted are stored as given, so assigning the
				// stored form back does not encrypt it twice.
				if (!Belveza.Security.Utils.IsEncrypted(value)) m_password = Belveza.Security.Utils.EncryptPassword(value);
				else m_password = value;
			}
		}

		[XmlElement("password"), System.ComponentModel.Browsable(false)]
		public string PasswordEncrypted
		{
			get { return m_password; }
			// Routes through Password, so a plain-text value read from XML is encrypted on load
			// and an encrypted one is kept as it is.
			set { Password = value; }
		}

        [XmlIgnore]
        public string PrivateKeyPassphrase
        {
            get
            {
                string result = string.Empty;
                if (Belveza.Security.Utils.IsEncrypted(m_privateKeyPassphrase)) result = Belveza.Security.Utils.DecryptPassword(m_privateKeyPassphrase);
                else result = m_privateKeyPassphrase;
                return result;
            }
            set
            {
                // A null passphrase stays null instead of reaching the encryption helper, meaning
                // no passphrase is set.
                if (value == null)
                {
                    m_privateKeyPassphrase = null;
                }
                else
                {
                    if (!Belveza.Security.Utils.IsEncrypted(value)) m_privateKeyPassphrase = Belveza.Security.Utils.EncryptPassword(value);
                    else m_privateKeyPassphrase = value;
                }
            }
        }

        [XmlElement("privatekeypassphrase"), System.ComponentModel.Browsable(false)]
        public string PrivateKeyPassphraseEncrypted
        {
            get { return m_privateKeyPassphrase; }
            set { PrivateKeyPassphrase = value; }
        }
        
		[XmlElement("username")]
		public string UserName
		{
			get
			{
				return m_userName;
			}
			set
			{
				m_userName = value;
				RaisePropertyChanged("UserName");
			}
		}

		/// <summary>
		/// XmlSerializer writes the key bytes as base64 text.
		/// </summary>
		[XmlElement("privatekey")]
		public byte[] PrivateKey
		{
			get
			{
				return m_privateKey;
			}
			set
			{
				m_privateKey = value;
				RaisePropertyChanged("PrivateKey");
			}
		}

		[XmlElement("publickey")]
		public byte[] PublicKey
		{
			get
			{
				return m_publicKey;
			}
			set
			{
				m_publicKey = value;
				RaisePropertyChanged("PublicKey");
			}
		}


	}
}
