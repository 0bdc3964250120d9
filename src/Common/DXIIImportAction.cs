/*
 * Holds the settings of a DXII import step as plain auto-properties, each serialised to one
 * lowercase XML element; unlike the export action, setting a value raises no change notification.
 */
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
	[System.Serializable()]
	[JavaClassName("eu.belveza.ftp4elo.activeimport.dxii.DXIIImportAction")]
	public class DXIIImportAction : FileBasedAction
	{
		/// <summary>
		/// XmlSerializer needs this parameterless constructor; every setting starts at null or
		/// false.
		/// </summary>
		public DXIIImportAction()
		{
		}

		[XmlElement("importexportfile")]
		public bool ImportExportFile { get; set; }

		[XmlElement("importarcpath")]
		public string ImportArcPath { get; set; }

		[XmlElement("exchangedir")]
		public string ExchangeDir { get; set; }

		[XmlElement("movedir")]
		public string MoveDir { get; set; }

		[XmlElement("doneextension")]
		public string DoneExtension { get; set; }

		[XmlElement("errextension")]
		public string ErrExtension { get; set; }

		[XmlElement("watchextension")]
		public string WatchExtension { get; set; }

		public override string ToString()
		{
			return "DXII import action";
		}
	}
}
