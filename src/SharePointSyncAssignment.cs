/*
 * One synchronization mapping from a source folder to a SharePoint target site, list and folder,
 * with a direction and a credential id. The id is serialized as an XML attribute and every other
 * field as an element, and each setter raises a change notification.
 */
using System;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
	[Serializable]
	public class SharePointSyncAssignment : CloningBase<SharePointSyncAssignment>
	{
		/// <summary>
		/// Every new assignment gets a fresh GUID in hyphenated "D" form, 32 hex digits in groups
		/// of 8-4-4-4-12. Loading from XML replaces it with the stored id attribute.
		/// </summary>
		private string m_id = System.Guid.NewGuid().ToString("D");
		/// <summary>
		/// New assignments default to Publish.
		/// </summary>
		private SharePointSyncDirection m_direction = SharePointSyncDirection.Publish;
		/// <summary>
		/// The source folder id defaults to the string "1" until set.
		/// </summary>
		private string m_sourceFolderId = "1";
		private string m_credentialId;
		/// <summary>
		/// The target site and list are each kept as an id, a name and a URL. None of these has a
		/// default, so they stay null until set.
		/// </summary>
		private string m_targetSiteId;
		private string m_targetSiteName;
		private string m_targetSiteUrl;
		private string m_targetListId;
		private string m_targetListName;
		private string m_targetListUrl;
		private string m_targetFolderId;

		[XmlAttribute("id")]
		public string Id
		{
			get { return m_id; }
			set { m_id = value; RaisePropertyChanged("Id"); }
		}

		[XmlElement("direction")]
		public SharePointSyncDirection Direction
		{
			get { return m_direction; }
			set { m_direction = value; RaisePropertyChanged("Direction"); }
		}

		[XmlElement("sourcefolderid")]
		public string SourceFolderId
		{
			get { return m_sourceFolderId; }
			set { m_sourceFolderId = value; RaisePropertyChanged("SourceFolderId"); }
		}

		[XmlElement("credentialid")]
		public string CredentialId
		{
			get { return m_credentialId; }
			set { m_credentialId = value; RaisePropertyChanged("CredentialId"); }
		}

		[XmlElement("targetsiteid")]
		public string TargetSiteId
		{
			get { return m_targetSiteId; }
			set { m_targetSiteId = value; RaisePropertyChanged("TargetSiteId"); }
		}

		[XmlElement("targetsitename")]
		public string TargetSiteName
		{
			get { return m_targetSiteName; }
			set { m_targetSiteName = value; RaisePropertyChanged("TargetSiteName"); }
		}

		[XmlElement("targetsiteurl")]
		public string TargetSiteUrl
		{
			get { return m_targetSiteUrl; }
			set { m_targetSiteUrl = value; RaisePropertyChanged("TargetSiteUrl"); }
		}

		[XmlElement("targetlistid")]
		public string TargetListId
		{
			get { return m_targetListId; }
			set { m_targetListId = value; RaisePropertyChanged("TargetListId"); }
		}

		[XmlElement("targetlistname")]
		public string TargetListName
		{
			get { return m_targetListName; }
			set { m_targetListName = value; RaisePropertyChanged("TargetListName"); }
		}

		[XmlElement("targetlisturl")]
		public string TargetListUrl
		{
			get { return m_targetListUrl; }
			set { m_targetListUrl = value; RaisePropertyChanged("TargetListUrl"); }
		}

		[XmlElement("targetfolderid")]
		public string TargetFolderId
		{
			get { return m_targetFolderId; }
			set { m_targetFolderId = value; RaisePropertyChanged("TargetFolderId"); }
		}
	}
}
