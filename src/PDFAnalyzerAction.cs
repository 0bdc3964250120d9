/*
 * Settings for a PDF analysis action built on FileBasedAction. It holds switches for clipping and
 * unclipping pages, exporting text files and metadata, and UsePDFABMode, plus an output directory
 * and a pattern file. Each setter stores the value and raises a change notification named after
 * the property. The boolean switches default to false and the two paths to null.
 */
using System;
using System.Xml.Serialization;
using Belveza.Forms.Attributes;

namespace Belveza.Ftp4Elo.Configuration {
	[Serializable]
	[JavaClassName("eu.belveza.ftp4elo.activeimport.PDFAnalyzerAction")]
	public class PDFAnalyzerAction : FileBasedAction {

		private bool m_clipPages					= false;
		private bool m_exportTextFiles				= false;
		private bool m_exportMetadata				= false;
		private string m_outputDir					= null;
		private string m_patternFile				= null;
		private bool m_usePDFABMode					= false;
		private bool m_unclipPages					= false;

		public PDFAnalyzerAction() : base() {
		}
		
		[XmlElement("clippages")]
		public bool ClipPages {
			set {
				m_clipPages = value;
				RaisePropertyChanged("ClipPages");
			}
			get {
				return(m_clipPages);
			}
		}
		
		[XmlElement("unclippages")]
		public bool UnclipPages {
			set {
				m_unclipPages = value;
				RaisePropertyChanged("UnclipPages");
			}
			get {
				return(m_unclipPages);
			}
		}

		[XmlElement("exporttextfiles")]
		public bool ExportTextFiles {
			set {
				m_exportTextFiles = value;
				RaisePropertyChanged("ExportTextFiles");
			}
			get {
				return(m_exportTextFiles);
			}
		}

		[XmlElement("exportmetadata")]
		public bool ExportMetadata {
			set {
				m_exportMetadata = value;
				RaisePropertyChanged("ExportMetadata");
			}
			get {
				return(m_exportMetadata);
			}
		}

		/// <summary>
		/// Null unless set, so an action loaded without an outputdir element has no output
		/// directory.
		/// </summary>
		[XmlElement("outputdir")]
		public string OutputDir {
			set {
				m_outputDir = value;
				RaisePropertyChanged("OutputDir");
			}
			get {
				return(m_outputDir);
			}
		}

		[XmlElement("patternfile")]
		public string PatternFile {
			set {
				m_patternFile = value;
				RaisePropertyChanged("PatternFile");
			}
			get {
				return(m_patternFile);
			}
		}

		[XmlElement("usepdfabmode")]
		public bool UsePDFABMode {
			set {
				m_usePDFABMode = value;
				RaisePropertyChanged("UsePDFABMode");
			}
			get {
				return(m_usePDFABMode);
			}
		}
		
		public override string ToString() {
			return "PDF Analyzer action";
		}
	}
}
