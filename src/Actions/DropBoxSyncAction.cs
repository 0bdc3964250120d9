/*
 * Serializable settings for a Dropbox synchronization action, mapped to lowercase XML elements and
 * tagged with a Java class name. Everything except the access token and sync data source starts
 * with a default.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;

namespace Belveza.Ftp4Elo.Configuration
{
	[Serializable]
	[JavaClassName("eu.belveza.ftp4elo.activeimport.dropbox.DropBoxSyncAction")]
	public class DropBoxSyncAction : Belveza.Ftp4Elo.Configuration.Action
	{
		[XmlElement("accesstoken")]
		public string AccessToken { get; set; }

		/// <summary>
		/// Each new instance gets a fresh GUID. When a stored action is deserialized, the saved
		/// element overwrites it, and the GUID only stays if the element is absent.
		/// </summary>
		[XmlElement("assignmentid")]
		public string AssignmentId { get; set; } = Guid.NewGuid().ToString();

		[XmlElement("direction")]
		public DropBoxSyncDirection Direction { get; set; } = DropBoxSyncDirection.DropBoxToELO;

		[XmlElement("endpointtype")]
		public DropBoxSyncEndpoint EndpointType { get; set; } = DropBoxSyncEndpoint.ELO;

		[XmlElement("dropboxpath")]
		public string DropBoxPath { get; set; } = "";

		/// <summary>
		/// Defaults to folder id "1" and syncs from Dropbox into ELO using the sync database,
		/// unless the stored configuration overrides these.
		/// </summary>
		[XmlElement("elofolderid")]
		public string EloFolderId { get; set; } = "1";

		[XmlElement("usesyncdatabase")]
		public bool UseSyncDatabase { get; set; } = true;

		[XmlElement("syncdatasource")]
		public string SyncDataSource { get; set; }

		public override string ToString() => "Dropbox synchronization";
	}
}
