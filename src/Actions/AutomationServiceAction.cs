/*
 * Configuration of the automation-service action: an import rules file, a search query, variables,
 * retry limits, error handling and a process-mark switch, all stored as XML elements. Its
 * JavaClassName attribute makes the base constructor fill ClassName, and ToString supplies the
 * text TypeName shows.
 */
using System;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
	[Serializable()]
	[JavaClassName("eu.belveza.ftp4elo.activeimport.automationservice.AutomationServiceAction")]
	public class AutomationServiceAction : Action, IImportRuleAction
	{
		/// <summary>
		/// Default rules file name, used until configuration supplies another.
		/// </summary>
		protected string m_importRulesFile = "importrules.xml";
		/// <summary>
		/// Starts as an empty query object rather than null.
		/// </summary>
		protected SearchQuery m_searchQuery = new SearchQuery();
		/// <summary>
		/// The retry and process-mark settings are nullable. While null they are omitted from
		/// GetActionValues, so they produce no command-line switch.
		/// </summary>
		protected int? m_retryTimeSeconds = null;
		protected VariableCollection m_variables = new VariableCollection();
		protected string m_errorTarget = null;
		/// <summary>
		/// An enum value; GetActionValues turns it into its name through ToString when asString is
		/// set.
		/// </summary>
		protected ErrorAction m_errorAction = ErrorAction.NoAction;
		protected int? m_maxRetries = null;
		protected int? m_maxRetryDays = null;
        protected bool? m_setProcessMark = null;

        [XmlElement("erroraction")]
		public ErrorAction ErrorAction
		{
			get
			{
				return m_errorAction;
			}
			set
			{
				m_errorAction = value;
				RaisePropertyChanged("ErrorAction");
			}
		}

		[XmlElement("errortarget")]
		public string ErrorTarget
		{
			get
			{
				return m_errorTarget;
			}
			set
			{
				m_errorTarget = value;
				RaisePropertyChanged("ErrorTarget");
			}
		}

		[XmlArray("variables")]
		[XmlArrayItem("variable")]
		public VariableCollection Variables
		{
			get
			{
				return m_variables;
			}
			set
			{
				m_variables = value;
				RaisePropertyChanged("Variables");
			}
		}

		[XmlElement("importrulesfile")]
		public string ImportRulesFile
		{
			get
			{
				return m_importRulesFile;
			}
			set
			{
				m_importRulesFile = value;
				RaisePropertyChanged("ImportRulesFile");
			}
		}

		[XmlElement("maxretries")]
		public int? MaxRetries
		{
			get
			{
				return m_maxRetries;
			}
			set
			{
				m_maxRetries = value;
				RaisePropertyChanged("MaxRetries");
			}
		}
		[XmlElement("maxretrydays")]
		public int? MaxRetryDays
		{
			get
			{
				return m_maxRetryDays;
			}
			set
			{
				m_maxRetryDays = value;
				RaisePropertyChanged("MaxRetryDays");
			}
		}
		[XmlElement("retrytimeseconds")]
		public int? RetryTimeSeconds
		{
			get
			{
				return m_retryTimeSeconds;
			}
			set
			{
				m_retryTimeSeconds = value;
				RaisePropertyChanged("RetryTimeSeconds");
			}
		}

		[XmlElement("searchquery")]
		public SearchQuery SearchQuery
		{
			get
			{
				return m_searchQuery;
			}
			set
			{
				m_searchQuery = value;
				RaisePropertyChanged("SearchQuery");
			}
		}

		[XmlElement("setprocessmark")]
		public bool? SetProcessMark
		{
			get
			{
				return m_setProcessMark;
			}
			set
			{
				m_setProcessMark = value;
				RaisePropertyChanged("SetProcessMark");
			}
		}
		public override string ToString()
		{
			return "Automation Service Action";
		}
	}
}
