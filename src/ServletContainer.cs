/*
 * Connection settings for a servlet container: user name, password and endpoint URL, each
 * serialized as an XML element and raising a change notification when set.
 */
using System;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
	[Serializable()]
	public class ServletContainer:CloningBase<ServletContainer>
	{
		private string m_userName = null;
		private string m_password = null;
		private string m_endpointURL = null;
		[XmlElement("username")]
		public string UserName
		{
			get { return m_userName; }
			set { m_userName = value; RaisePropertyChanged("UserName");}
		}

		[XmlElement("password")]
		public string Password
		{
			get { return m_password; }
			set { m_password = value; RaisePropertyChanged("Password");}
		}

		[XmlElement("endpointurl")]
		public string EndpointURL
		{
			get { return m_endpointURL; }
			set { m_endpointURL = value; RaisePropertyChanged("EndpointURL");}
		}
	}
}
