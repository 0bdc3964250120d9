/*
 * Holds the connection settings for a mail download action: host, provider, account credentials,
 * the folder to read and the folder to move items to. Each setter stores its value and raises a
 * change notification through the base Action. All fields start as null, so an element missing
 * from the XML stays null after deserialization.
 */
using System;
using System.Xml.Serialization;

using Belveza.Forms.Attributes;

namespace Belveza.Ftp4Elo.Configuration {
	[Serializable]
	[JavaClassName("eu.belveza.ftp4elo.activeimport.mail.MailDownloadAction")]
	public class MailDownloadAction : Action {
		private string m_folderName							= null;
		private string m_hostName							= null;
		private string m_moveToFolderName							= null;
		private string m_password							= null;
		private string m_provider							= null;
		private string m_userName							= null;

		public MailDownloadAction() {
		}

		[XmlElement("foldername")]
		public string FolderName {
			set { m_folderName = value; RaisePropertyChanged("FolderName"); }
			get { return m_folderName; }
		}

		[XmlElement("hostname")]
		public string HostName {
			set { m_hostName = value; RaisePropertyChanged("HostName"); }
			get { return m_hostName; }
		}

		[XmlElement("movetofoldername")]
		public string MoveToFolderName {
			set { m_moveToFolderName = value; RaisePropertyChanged("MoveToFolderName"); }
			get { return m_moveToFolderName; }
		}

		[XmlElement("password")]
		public string Password {
			set { m_password = value; RaisePropertyChanged("Password"); }
			get { return m_password; }
		}

		[XmlElement("provider")]
		public string Provider {
			set { m_provider = value; RaisePropertyChanged("Provider"); }
			get { return m_provider; }
		}

		[XmlElement("username")]
		public string UserName {
			set { m_userName = value; RaisePropertyChanged("UserName"); }
			get { return m_userName; }
		}

		/// <summary>
		/// Returns the fixed caption for this action type, whatever its settings.
		/// </summary>
		public override string ToString() {
			return "POP3/IMAP download action";
		}
	}
}
