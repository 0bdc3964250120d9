/*
 * Holds the SFTP server section of the configuration: an enable flag, a port and a master
 * password. Each setter raises PropertyChanged and then marks the parent ServerConfig dirty when
 * one is attached. The password is kept encrypted in memory and in XML. MasterPassword reads and
 * writes plain text, while MasterPasswordEncrypted is the serialized form and passes values back
 * through MasterPassword.
 */
using System.ComponentModel;
using Belveza.Security;

namespace Belveza.Ftp4Elo.Configuration
{
	[System.Serializable]
	public class SFTPServerSettings:INotifyPropertyChanged
	{

		/// <summary>
		/// This field is not serialized, so after XML loading it stays null until assigned, and
		/// changes are not reported as dirty until then.
		/// </summary>
		private ServerConfig m_parentConfig= null;

		[System.Xml.Serialization.XmlIgnore]
		public ServerConfig ParentConfig
		{
			get { return m_parentConfig; }
			set { m_parentConfig = value; }
		}

		private bool? m_enabled = null;
		[System.Xml.Serialization.XmlElement("enabled")]
		public bool? Enabled
		{
			set { 
				m_enabled = value;
				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("Enabled"));
				if (m_parentConfig != null)
					m_parentConfig.SetDirty();
			}
			get { return m_enabled; }
		}

		private int? m_port = null;
		[System.Xml.Serialization.XmlElement("port")]
		public int? Port
		{
			set { 
				m_port = value;
				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("Port"));
				if (m_parentConfig != null)
					m_parentConfig.SetDirty();
			}
			get { return m_port; }
		}

		private string m_masterPassword = null;
		[System.Xml.Serialization.XmlIgnore]
		public string MasterPassword
		{
			set 
			{
				// Values that already test as encrypted are stored unchanged, so ciphertext loaded
				// from XML is not encrypted a second time.
				if (!Belveza.Security.Utils.IsEncrypted(value))
					m_masterPassword = Belveza.Security.Utils.EncryptPassword(value);
				else m_masterPassword = value;
				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("MasterPassword"));
				if (m_parentConfig != null)
					m_parentConfig.SetDirty();
			}
			get 
			{
				string result = string.Empty;
				if(Belveza.Security.Utils.IsEncrypted(m_masterPassword))
					result= Belveza.Security.Utils.DecryptPassword(m_masterPassword);
				else result= m_masterPassword;
				return result;
			}
		}

		[System.Xml.Serialization.XmlElement("masterpassword"), Browsable(false)]
		public string MasterPasswordEncrypted
		{
			get { return m_masterPassword; }
			set { MasterPassword = value; }
		}

		[field: System.NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;



	}
}
