/*
 * Action holding the list of SharePoint synchronization assignments, linked to a Java class by its
 * JavaClassName attribute.
 */
using System;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
	[Serializable]
	[JavaClassName("eu.belveza.ftp4elo.activeimport.sharepoint.SharePointSyncAction")]
	public class SharePointSyncAction : Action
	{
		private SharePointSyncAssignmentCollection m_assignments = new SharePointSyncAssignmentCollection();

		[XmlArray("assignments")]
		[XmlArrayItem("assignment")]
		public SharePointSyncAssignmentCollection Assignments
		{
			get { return m_assignments; }
			set
			{
				// Assigning null stores an empty collection instead.
				m_assignments = value ?? new SharePointSyncAssignmentCollection();
				RaisePropertyChanged("Assignments");
			}
		}

		public override string ToString()
		{
			return "SharePoint synchronization";
		}
	}
}
