/*
 * Holds one button definition that is read from and written to XML: an action file, band and
 * button keys, names and ids, an icon file or inline SVG bytes, a creation workflow name and
 * per-culture name overrides. Every setter stores the value and then raises a change notification
 * carrying the property's name, so bound views see each edit.
 */
using System;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
	[Serializable()]
	public class ActionDefinitionButton : IDObjectBase
	{
		#region instance variables

		private string m_actionFileName = string.Empty;
		private string m_bandKey = string.Empty;
		private string m_bandName = string.Empty;
		private string m_buttonId = string.Empty;
		private string m_buttonKey = string.Empty;
		private string m_buttonName = string.Empty;
		private string m_iconFileName = string.Empty;
		/// <summary>
		/// Starts as an empty collection rather than null. The Localizations setter replaces a null
		/// assignment with a new empty collection, so callers can enumerate it without a null
		/// check.
		/// </summary>
		ActionDefinitionButtonLocalizationCollection m_localizations = new ActionDefinitionButtonLocalizationCollection();
		byte[] m_svgData = null;
		/// <summary>
		/// Unlike the other string fields this one starts as null, so an unset value stays distinct
		/// from an empty one.
		/// </summary>
		string m_creationWorkflowName = null;
		#endregion

		
		[XmlElement("actionfilename")]
		public string ActionFileName
		{
			get
			{
				return m_actionFileName;
			}
			set
			{
				m_actionFileName = value;
				RaisePropertyChanged("ActionFileName");
			}
		}

        [XmlElement("creationworkflowname")]
        public string CreationWorkflowName
        {
            get
            {
                return m_creationWorkflowName;
            }
            set
            {
                m_creationWorkflowName = value;
                RaisePropertyChanged("CreationWorkflowName");
            }
        }


		[XmlElement("bandkey")]
		public string BandKey
		{
			get
			{
				return m_bandKey;
			}
			set
			{
				m_bandKey = value;
				RaisePropertyChanged("BandKey");
			}
		}

		[XmlElement("bandname")]
		public string BandName
		{
			get
			{
				return m_bandName;
			}
			set
			{
				m_bandName = value;
				RaisePropertyChanged("BandName");
			}
		}

		[XmlElement("buttonid")]
		public string ButtonId
		{
			get
			{
				return m_buttonId;
			}
			set
			{
				m_buttonId = value;
				RaisePropertyChanged("ButtonId");
			}
		}

		[XmlElement("buttonkey")]
		public string ButtonKey
		{
			get
			{
				return m_buttonKey;
			}
			set
			{
				m_buttonKey = value;
				RaisePropertyChanged("ButtonKey");
			}
		}

		[XmlElement("buttonname")]
		public string ButtonName
		{
			get
			{
				return m_buttonName;
			}
			set
			{
				m_buttonName = value;
				RaisePropertyChanged("ButtonName");
			}
		}

		[XmlElement("iconfilename")]
		public string IconFileName
		{
			get
			{
				return m_iconFileName;
			}
			set
			{
				m_iconFileName = value;
				RaisePropertyChanged("IconFileName");
			}
		}

		[XmlArray("localizations")]
		[XmlArrayItem("localization")]
		public ActionDefinitionButtonLocalizationCollection Localizations
		{
			get { return m_localizations; }
			set { m_localizations = value ?? new ActionDefinitionButtonLocalizationCollection(); RaisePropertyChanged("Localizations"); }
		}

		/// <summary>
		/// Written as a base64-encoded element; stays null until SVG bytes are assigned.
		/// </summary>
		[XmlElement("svgdata", DataType="base64Binary")]
		public byte[] SvgData
		{
			get { return m_svgData; }
			set { m_svgData = value; RaisePropertyChanged("SvgData"); }
		}
	}
}
