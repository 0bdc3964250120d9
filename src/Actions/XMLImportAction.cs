using System;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
	/// <summary>
	/// Imports the documents of an import job into ELO by the rules of an import rules file.
	/// </summary>
	[Serializable()]
	[JavaClassName("eu.belveza.ftp4elo.activeimport.xml.XMLImportAction")]
	public class XMLImportAction : Action, IImportRuleAction
	{
		/// <summary>
		/// While null, these properties are left out of GetActionValues and so never reach the
		/// command line.
		/// </summary>
		protected string m_importRulesFile = null;
		protected string m_dataServiceURL = null;

		[XmlElement("importrulesfile")]
		public string ImportRulesFile
		{
			get { return m_importRulesFile; }
			set { m_importRulesFile = value; RaisePropertyChanged("ImportRulesFile"); }
		}

		[XmlElement("dataserviceurl")]
		public string DataServiceURL
		{
			get { return m_dataServiceURL; }
			set { m_dataServiceURL = value; RaisePropertyChanged("DataServiceURL"); }
		}
	}
}
