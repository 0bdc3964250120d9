/*
 * One automation rule with a document mask, a parent folder id and an error folder id. All three
 * are strings that start as null and are stored as XML elements, and each setter raises a change
 * notification.
 */
using System;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
	[Serializable()]
	public class AutomationRule : CloningBase<AutomationRule>
	{
		private string m_docMask = null;
		private string m_parentFolderId = null;
		private string m_errorFolderId = null;

		[XmlElement("docmask")]
		public string DocMask
		{
			get
			{
				return m_docMask;
			}
			set
			{
				m_docMask = value;
				RaisePropertyChanged("DocMask");
			}
		}

		[XmlElement("parentfolderid")]
		public string ParentFolderId
		{
			get
			{
				return m_parentFolderId;
			}
			set
			{
				m_parentFolderId = value;
				RaisePropertyChanged("ParentFolderId");
			}
		}

		[XmlElement("errorfolderid")]
		public string ErrorFolderId
		{
			get
			{
				return m_errorFolderId;
			}
			set
			{
				m_errorFolderId = value;
				RaisePropertyChanged("ErrorFolderId");
			}
		}
	}
}
