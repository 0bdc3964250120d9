/*
 * Settings for a PDF-to-TIFF conversion action built on FileBasedAction. It adds only the path to
 * the GhostScript binaries, which defaults to an empty string.
 */
using System;
using System.Xml.Serialization;

using Belveza.Forms.Attributes;

namespace Belveza.Ftp4Elo.Configuration {
	[Serializable]
	[JavaClassName("eu.belveza.ftp4elo.activeimport.PDF2TIFAction")]
	public class PDF2TIFAction : FileBasedAction {

		private string m_gsBinPath = string.Empty;

		public PDF2TIFAction() : base() {
		}

		[XmlElement("gsbinpath")]
		public string GSBinPath {
			set {
				m_gsBinPath = value;
			}
			get {
				return(m_gsBinPath);
			}
		}
		
		public override string ToString() {
			return "PDF to TIFF Converter (GhostScript)";
		}
	}
}
