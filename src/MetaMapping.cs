/*
 * XML model of one mapping with condition, caption, source and destination attributes, and a
 * bindable list of mappings. The setters only store values and raise no change notification.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;

namespace Belveza.Ftp4Elo.Configuration {
	[Serializable]
	[XmlRoot("mapping")]
	public class MetaMapping {
		/// <summary>
		/// Fields start as empty strings, so attributes missing from the XML read back as empty
		/// rather than null.
		/// </summary>
		private string m_condition			= string.Empty;
		private string m_source				= string.Empty;
		private string m_destination		= string.Empty;
		private string m_caption			= string.Empty;

		[XmlAttribute("condition")]
		public string Condition {
			set { m_condition = value; }
			get { return m_condition; }
		}

		[XmlAttribute("caption")]
		public string Caption {
			set {
				m_caption = value;
			}
			get { return(m_caption); }
		}

		[XmlAttribute("dst")]
		public string Destination {
			set { m_destination = value; }
			get { return m_destination;}
		}
		
		[XmlAttribute("src")]
		public string Source {
			set { m_source = value; }
			get { return m_source; }
		}
	}

	[Serializable]
	public class MetaMappingCollection : BindingList<MetaMapping> {
		[XmlIgnore]
		public ImportRule ParentRule {
			get;
			set;
		}
	}
}
