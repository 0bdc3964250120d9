/*
 * Repository settings with an endpoint URL and a token, tagged with the type "NGX".
 */
using System;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration {

	[Serializable]
	[XmlRoot("ngxrepository")]
	public class NGXRepository : RepositoryBase {
		private string m_endpointUrl;
		private string m_token;

		public NGXRepository() {
			m_type = "NGX";
		}

		[XmlElement("endpointurl")]
		public override string EndPointURL {
			set { m_endpointUrl = value; RaisePropertyChanged("EndPointURL"); }
			get { return m_endpointUrl; }
		}

		[XmlIgnore]
		public string Token {
			// Values already recognized as encrypted are stored as given, and anything else is
			// encrypted first. The getter decrypts, so callers of Token see plain text.
			set {
				if (Belveza.Security.Utils.IsEncrypted(value))
					m_token = value;
				else
					m_token = Belveza.Security.Utils.EncryptPassword(value);
				RaisePropertyChanged("Token");
			}
			get {
				if (Belveza.Security.Utils.IsEncrypted(m_token))
					return(Belveza.Security.Utils.DecryptPassword(m_token));
				return(m_token);
			}
		}

		/// <summary>
		/// Serializes the stored form. Loading goes through Token, so a plain value in the XML is
		/// encrypted as it is read.
		/// </summary>
		[XmlElement("token"), System.ComponentModel.Browsable(false)]
		public string TokenEncrypted {
			get { return m_token; }
			set { Token = value; }
		}
	}
}
