/*
 * Per-culture override of a button's band name and button name, stored as XML elements. Each
 * setter raises a change notification with the property name, and the culture string is kept
 * exactly as given.
 */
using System;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
	[Serializable()]
	public class ActionDefinitionButtonLocalization : IDObjectBase
	{
		string m_culture = string.Empty;
		string m_bandName = string.Empty;
		string m_buttonName = string.Empty;

		[XmlElement("bandname")]
		public string BandName
		{
			get { return m_bandName; }
			set { m_bandName = value; RaisePropertyChanged("BandName"); }
		}

		[XmlElement("buttonname")]
		public string ButtonName
		{
			get { return m_buttonName; }
			set { m_buttonName = value; RaisePropertyChanged("ButtonName"); }
		}

		[XmlElement("culture")]
		public string Culture
		{
			get { return m_culture; }
			set { m_culture = value; RaisePropertyChanged("Culture"); }
		}
	}
}
