/*
 * Repository settings for a SharePoint site, storing the site URL and a credential id in XML and
 * displayed by its alias name.
 */
using System;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
	[Serializable]
	[XmlRoot("sharepointrepository")]
	public class SharePointRepository : RepositoryBase
	{
		private string m_siteUrl = String.Empty;
		private string m_credentialId = String.Empty;

		public SharePointRepository()
		{
			// Every new instance sets the inherited m_type to "SharePoint".
			m_type = "SharePoint";
		}

		[XmlElement("siteurl")]
		public string SiteUrl
		{
			get { return m_siteUrl; }
			set { m_siteUrl = value; RaisePropertyChanged("SiteUrl"); }
		}

		[XmlElement("credentialid")]
		public string CredentialId
		{
			get { return m_credentialId; }
			set { m_credentialId = value; RaisePropertyChanged("CredentialId"); }
		}

		/// <summary>
		/// Maps the base EndPointURL onto SiteUrl, and XmlIgnore keeps the URL from being written
		/// to XML twice.
		/// </summary>
		[XmlIgnore]
		public override string EndPointURL
		{
			get { return SiteUrl; }
			set { SiteUrl = value; }
		}

		public override string ToString()
		{
			return AliasName;
		}
	}
}
