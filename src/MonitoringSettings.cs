/*
 * Holds settings for monitoring by mail: an enabled flag, receiver and sender addresses, and SMTP
 * account data. Each setter stores the value, raises a change notification and, when ParentConfig
 * is set, marks that configuration dirty. ParentConfig is excluded from XML, so dirty tracking
 * starts only after the owner assigns it.
 */
using Belveza.Forms.Attributes;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration {
	[System.Serializable]
	public class MonitoringSettings : CloningBase<MonitoringSettings> {
		private bool m_enabled						= false;
		private ServerConfig m_parentConfig			= null;
		/// <summary>
		/// Null until set, so code that reads it must handle a missing receiver list.
		/// </summary>
		private string[] m_receiverAddresses		= null;
		private string m_senderAddress				= null;
		private string m_smtpServer					= null;
		private string m_smtpUserName				= null;
		private string m_smtpPassword				= null;
		/// <summary>
		/// The SMTP port defaults to 25 when the XML has no smtpport element.
		/// </summary>
		private int m_smtpPort						= 25;

		[XmlIgnore]
		public ServerConfig ParentConfig {
			get { return m_parentConfig; }
			set { m_parentConfig = value; }
		}

		[XmlElement("enabled")]
		public bool Enabled {
			set { m_enabled = value; RaisePropertyChanged("Enabled"); if (m_parentConfig != null) m_parentConfig.SetDirty(); }
			get { return m_enabled; }
		}

		[XmlArray("receiveraddresses")]
		[XmlArrayItem("receiveraddress")]
		public string[] ReceiverAddresses {
			// Only assigning a new array notifies and marks dirty. Changing an element of the
			// current array in place does neither.
			set { m_receiverAddresses = value; RaisePropertyChanged("ReceiverAddresses"); if (m_parentConfig != null) m_parentConfig.SetDirty(); }
			get { return m_receiverAddresses; }
		}

		[XmlElement("senderaddress")]
		public string SenderAddress {
			set { m_senderAddress = value; RaisePropertyChanged("SenderAddress"); if (m_parentConfig != null) m_parentConfig.SetDirty(); }
			get { return m_senderAddress; }
		}

		[XmlElement("smtpport")]
		public int SmtpPort {
			set { m_smtpPort = value; RaisePropertyChanged("SmtpPort"); if (m_parentConfig != null) m_parentConfig.SetDirty(); }
			get { return m_smtpPort; }
		}

		[XmlElement("smtpusername")]
		public string SmtpUserName {
			set { m_smtpUserName = value; RaisePropertyChanged("SmtpUserName"); if (m_parentConfig != null) m_parentConfig.SetDirty(); }
			get { return m_smtpUserName; }
		}

		[XmlElement("smtppassword")]
		public string SmtpPassword {
			set { m_smtpPassword = value; RaisePropertyChanged("SmtpPassword"); if (m_parentConfig != null) m_parentConfig.SetDirty(); }
			get { return m_smtpPassword; }
		}
	}
}
