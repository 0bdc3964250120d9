/*
 * Holds the settings of a mail download action as a serialisable object. Every property is bound
 * to a lowercase XML element and raises a change notification when it is set. Connection and
 * credential fields sit alongside folder, filter, date-range, tagging, purge and export options.
 * This class stores only the values and performs no validation or download work here. Its
 * JavaClassNameAttribute registers it with ActionFactory under a current Java class name and an
 * older one.
 */
using System;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
    /// <summary>
    /// ActionFactory matches both names when resolving a class name, and
    /// CollectLegacyJavaClassNames maps the old name to the new one. Changing either string changes
    /// which saved configurations resolve to this class.
    /// </summary>
    [Serializable]
	[JavaClassName("eu.belveza.ftp4elo.activeimport.exchange.ExchangeDownloadAction", OldClassName = "eu.belveza.ftp4elo.activeimport.ews.EWSMailDownloaderAction")]
	public class ExchangeDownloadAction : FileBasedAction
	{
		/// <summary>
		/// Every bool option starts false except m_emails, so a freshly created action has all of
		/// those switches off.
		/// </summary>
		private bool m_attachments = false;
		private bool m_metaFiles = false;
		private bool m_metaFilesAttachments = false;
		private bool m_impersonate = false;
		private string m_ewsURL = null;
		private string m_userName = null;
		private string m_password = null;
		private string m_mailbox = null;
		private string m_mailboxList = null;
		private string m_searchFolder = null;
		private string m_moveFolder = null;
		private string m_targetDir = null;
		private string m_logFile = null;
		private string m_userDomain = null;
		private bool m_recursive = false;
		private bool m_reExport = false;
		private bool m_tagMails = false;
		private bool m_makeSubDirs = false;
		private bool m_writeSignalFiles = false;
		private string m_clientId = null;
		private string m_clientSecret = null;
		private string m_tenantId = null;
		private bool m_purge = false;
		/// <summary>
		/// Nullable, so an unset age (null) is kept distinct from an explicit 0 days.
		/// </summary>
		private int? m_purgeMinAgeInDays = null;
		private bool m_purgeMoveToOtherFolder = false;
		private string m_purgeProperty = null;
		private string m_excludeFolderRegEx = null;
		/// <summary>
		/// Null means no item count has been set. That is a different state from 0, which is a
		/// value someone entered.
		/// </summary>
		private int? m_maxItems = null;
		private bool m_useNetExporter = false;
		private string m_scriptFile = null;
		private string m_eloMaskName = null;
		private string m_eloMaskField = null;
		private bool m_exportInline = false;
		private string m_clientSecretId = null;
		/// <summary>
		/// The only flag that defaults to true.
		/// </summary>
		private bool m_emails = true;
		/// <summary>
		/// Declared without an access modifier, so the field is private. It starts as
		/// O365DownloaderType.EWS when no value is supplied.
		/// </summary>
		O365DownloaderType m_downloaderType = O365DownloaderType.EWS;
        private string m_filterSubject = null;
        private string m_filterSenderAddress = null;
        private string m_filterReceiverAddress = null;
        /// <summary>
        /// Date bounds are kept as raw text. Nothing in this class parses or checks them, so
        /// malformed dates are stored and serialised unchanged.
        /// </summary>
        private string m_dateStart = null;
        private string m_dateEnd = null;
        /// <summary>
        /// Defaults to "ReceivedDate". Assigning null through DateField replaces this default
        /// rather than restoring it.
        /// </summary>
        private string m_dateField = "ReceivedDate";
        /// <summary>
        /// The tag property name and id ship with fixed non-null defaults. They are overwritten
        /// only when a value is assigned, including by deserialisation.
        /// </summary>
        private string m_tagPropertyName = "ECMObjectId";
        private string m_tagPropertyId = "{a75b9c74-894e-46f1-90d7-417f356b7817}";
        private bool m_globalSearch = false;
        private string m_mailboxDefinition = null;



        /// <summary>
        /// Every property here follows the same shape: store the value, then raise PropertyChanged
        /// with a string equal to the property name. Renaming a property without updating that
        /// string leaves bound views stale. Renaming an XmlElement name stops existing files from
        /// loading that value.
        /// </summary>
        [XmlElement("attachments")]
		public bool Attachments
		{
			get { return m_attachments;  }
			set { 
				m_attachments = value; 
				RaisePropertyChanged("Attachments"); 
			}
		}

        /// <summary>
        /// The three filter strings are kept exactly as given. Null and empty are separate values
        /// here, and nothing in this class interprets them.
        /// </summary>
        [XmlElement("filtersubject")]
        public string FilterSubject
        {
            get { return m_filterSubject; }
            set
            {
                m_filterSubject = value;
                RaisePropertyChanged("FilterSubject");
            }
        }

        [XmlElement("filtersenderaddress")]
        public string FilterSenderAddress
        {
            get { return m_filterSenderAddress; }
            set
            {
                m_filterSenderAddress = value;
                RaisePropertyChanged("FilterSenderAddress");
            }
        }

        [XmlElement("filterreceiveraddress")]
        public string FilterReceiverAddress
        {
            get { return m_filterReceiverAddress; }
            set
            {
                m_filterReceiverAddress = value;
                RaisePropertyChanged("FilterReceiverAddress");
            }
        }

        /// <summary>
        /// The setter accepts any string and does not compare it with DateEnd.
        /// </summary>
        [XmlElement("datestart")]
        public string DateStart
        {
            get { return m_dateStart; }
            set
            {
                m_dateStart = value;
                RaisePropertyChanged("DateStart");
            }
        }

        [XmlElement("dateend")]
        public string DateEnd
        {
            get { return m_dateEnd; }
            set
            {
                m_dateEnd = value;
                RaisePropertyChanged("DateEnd");
            }
        }

        /// <summary>
        /// Names which date the range applies to. It starts as "ReceivedDate".
        /// </summary>
        [XmlElement("datefield")]
        public string DateField
        {
            get { return m_dateField; }
            set
            {
                m_dateField = value;
                RaisePropertyChanged("DateField");
            }
        }

        [XmlElement("tagpropertyname")]
        public string TagPropertyName
        {
            get { return m_tagPropertyName; }
            set
            {
                m_tagPropertyName = value;
                RaisePropertyChanged("TagPropertyName");
            }
        }

        /// <summary>
        /// Stored verbatim. The default string is returned until a caller or the serialiser
        /// replaces it.
        /// </summary>
        [XmlElement("tagpropertyid")]
        public string TagPropertyId
        {
            get { return m_tagPropertyId; }
            set
            {
                m_tagPropertyId = value;
                RaisePropertyChanged("TagPropertyId");
            }
        }

        [XmlElement("globalsearch")]
        public bool GlobalSearch
        {
            get { return m_globalSearch; }
            set
            {
                m_globalSearch = value;
                RaisePropertyChanged("GlobalSearch");
            }
        }

        /// <summary>
        /// Stored and serialised verbatim. Nothing in this class relates it to Mailbox or
        /// MailboxList.
        /// </summary>
        [XmlElement("mailboxdefinition")]
        public string MailboxDefinition
        {
            get { return m_mailboxDefinition; }
            set
            {
                m_mailboxDefinition = value;
                RaisePropertyChanged("MailboxDefinition");
            }
        }

        [XmlElement("clientid")]
		public string ClientId
		{
			get { return m_clientId;  }
			set { 
				m_clientId = value; 
				RaisePropertyChanged("ClientId"); 
			}
		}

		/// <summary>
		/// Kept exactly as assigned and serialised under the "clientsecret" element.
		/// </summary>
		[XmlElement("clientsecret")]
		public string ClientSecret
		{
			get { return m_clientSecret;  }
			set { 
				m_clientSecret = value; 
				RaisePropertyChanged("ClientSecret"); 
			}
		}

		[XmlElement("clientsecretid")]
		public string ClientSecretId
		{
			get { return m_clientSecretId;  }
			set { 
				m_clientSecretId = value; 
				RaisePropertyChanged("ClientSecretId"); 
			}
		}

		/// <summary>
		/// XmlSerializer writes enum values by member name, so renaming an O365DownloaderType
		/// member makes saved values of that member unreadable.
		/// </summary>
		[XmlElement("downloadertype")]
		public O365DownloaderType DownloaderType
		{
			get { return m_downloaderType;  }
			set { 
				m_downloaderType = value; 
				RaisePropertyChanged("DownloaderType"); 
			}
		}

		[XmlElement("elomaskname")]
		public string ELOMaskName
		{
			get { return m_eloMaskName;  }
			set { 
				m_eloMaskName = value; 
				RaisePropertyChanged("ELOMaskName"); 
			}
		}

		[XmlElement("elomaskfield")]
		public string ELOMaskField
		{
			get { return m_eloMaskField;  }
			set { 
				m_eloMaskField = value; 
				RaisePropertyChanged("ELOMaskField"); 
			}
		}

		[XmlElement("emails")]
		public bool Emails
		{
			get { return m_emails;  }
			set { 
				m_emails = value; 
				RaisePropertyChanged("Emails"); 
			}
		}


		/// <summary>
		/// The element name is "ewsurl", while the property is EWSUrl and the backing field is
		/// m_ewsURL. Only the XmlElement name matters for stored files.
		/// </summary>
		[XmlElement("ewsurl")]
		public string EWSUrl
		{
			get { return m_ewsURL;  }
			set { 
				m_ewsURL = value; 
				RaisePropertyChanged("EWSUrl"); 
			}
		}

		[XmlElement("excludefolderregex")]
		public string ExcludeFolderRegEx
		{
			get { return m_excludeFolderRegEx;  }
			set { 
				m_excludeFolderRegEx = value; 
				RaisePropertyChanged("ExcludeFolderRegEx"); 
			}
		}


		[XmlElement("exportinline")]
		public bool ExportInline
		{
			get { return m_exportInline;  }
			set { 
				m_exportInline = value; 
				RaisePropertyChanged("ExportInline"); 
			}
		}

		[XmlElement("impersonate")]
		public bool Impersonate
		{
			get { return m_impersonate;  }
			set { 
				m_impersonate = value; 
				RaisePropertyChanged("Impersonate"); 
			}
		}

		[XmlElement("logfile")]
		public string LogFile
		{
			get { return m_logFile;  }
			set { 
				m_logFile = value; 
				RaisePropertyChanged("LogFile"); 
			}
		}

		[XmlElement("mailbox")]
		public string Mailbox
		{
			get { return m_mailbox;  }
			set { 
				m_mailbox = value; 
				RaisePropertyChanged("Mailbox"); 
			}
		}

		/// <summary>
		/// A separate string from Mailbox. Nothing in this class combines or splits either value.
		/// </summary>
		[XmlElement("mailboxlist")]
		public string MailboxList
		{
			get { return m_mailboxList;  }
			set { 
				m_mailboxList = value; 
				RaisePropertyChanged("MailboxList"); 
			}
		}

		[XmlElement("makesubdirs")]
		public bool MakeSubDirs
		{
			get { return m_makeSubDirs;  }
			set { 
				m_makeSubDirs = value; 
				RaisePropertyChanged("MakeSubDirs"); 
			}
		}

		[XmlElement("metafiles")]
		public bool MetaFiles
		{
			get { return m_metaFiles;  }
			set { 
				m_metaFiles = value; 
				RaisePropertyChanged("MetaFiles"); 
			}
		}

		[XmlElement("metafilesattachments")]
		public bool MetaFilesAttachments
		{
			get { return m_metaFilesAttachments;  }
			set { 
				m_metaFilesAttachments = value; 
				RaisePropertyChanged("MetaFilesAttachments"); 
			}
		}

		/// <summary>
		/// Nullable, so configurations without a limit and configurations with a limit of 0 stay
		/// distinguishable.
		/// </summary>
		[XmlElement("maxitems")]
		public int? MaxItems
		{
			get { return m_maxItems;  }
			set { 
				m_maxItems = value; 
				RaisePropertyChanged("MaxItems"); 
			}
		}

		[XmlElement("movefolder")]
		public string MoveFolder
		{
			get { return m_moveFolder;  }
			set { 
				m_moveFolder = value; 
				RaisePropertyChanged("MoveFolder"); 
			}
		}

		[XmlElement("password")]
		public string Password
		{
			get { return m_password;  }
			set { 
				m_password = value; 
				RaisePropertyChanged("Password"); 
			}
		}

		[XmlElement("purge")]
		public bool Purge
		{
			get { return m_purge;  }
			set { 
				m_purge = value; 
				RaisePropertyChanged("Purge"); 
			}
		}

		[XmlElement("purgeproperty")]
		public string PurgeProperty
		{
			get { return m_purgeProperty;  }
			set { 
				m_purgeProperty = value; 
				RaisePropertyChanged("PurgeProperty"); 
			}
		}

		/// <summary>
		/// Nullable like MaxItems, and independent of the Purge flag: it can be set while Purge is
		/// false.
		/// </summary>
		[XmlElement("purgeminageindays")]
		public int? PurgeMinAgeInDays
		{
			get { return m_purgeMinAgeInDays;  }
			set { 
				m_purgeMinAgeInDays = value; 
				RaisePropertyChanged("PurgeMinAgeInDays"); 
			}
		}

		[XmlElement("purgemovetootherfolder")]
		public bool PurgeMoveToOtherFolder
		{
			get { return m_purgeMoveToOtherFolder;  }
			set { 
				m_purgeMoveToOtherFolder = value; 
				RaisePropertyChanged("PurgeMoveToOtherFolder"); 
			}
		}

		[XmlElement("reexport")]
		public bool ReExport
		{
			get { return m_reExport;  }
			set { 
				m_reExport = value; 
				RaisePropertyChanged("ReExport"); 
			}
		}

		/// <summary>
		/// A separate member from FileCleanupAction.Recursive, although both are written as
		/// "recursive".
		/// </summary>
		[XmlElement("recursive")]
		public bool Recursive
		{
			get { return m_recursive;  }
			set { 
				m_recursive = value; 
				RaisePropertyChanged("Recursive"); 
			}
		}

		[XmlElement("searchfolder")]
		public string SearchFolder
		{
			get { return m_searchFolder;  }
			set { 
				m_searchFolder = value; 
				RaisePropertyChanged("SearchFolder"); 
			}
		}

		[XmlElement("scriptfile")]
		public string ScriptFile
		{
			get { return m_scriptFile;  }
			set { 
				m_scriptFile = value; 
				RaisePropertyChanged("ScriptFile"); 
			}
		}

		[XmlElement("targetdir")]
		public string TargetDir
		{
			get { return m_targetDir;  }
			set { 
				m_targetDir = value; 
				RaisePropertyChanged("TargetDir"); 
			}
		}

		[XmlElement("tagmails")]
		public bool TagMails
		{
			get { return m_tagMails;  }
			set { 
				m_tagMails = value; 
				RaisePropertyChanged("TagMails"); 
			}
		}

		[XmlElement("tenantid")]
		public string TenantId
		{
			get { return m_tenantId;  }
			set { 
				m_tenantId = value; 
				RaisePropertyChanged("TenantId"); 
			}
		}

		[XmlElement("usenetexporter")]
		public bool UseNetExporter
		{
			get { return m_useNetExporter;  }
			set { 
				m_useNetExporter = value; 
				RaisePropertyChanged("UseNetExporter"); 
			}
		}

		[XmlElement("username")]
		public string UserName
		{
			get { return m_userName;  }
			set { 
				m_userName = value; 
				RaisePropertyChanged("UserName"); 
			}
		}

		[XmlElement("userdomain")]
		public string UserDomain
		{
			get { return m_userDomain;  }
			set { 
				m_userDomain = value; 
				RaisePropertyChanged("UserDomain"); 
			}
		}

		[XmlElement("writesignalfiles")]
		public bool WriteSignalFiles
		{
			get { return m_writeSignalFiles;  }
			set { 
				m_writeSignalFiles = value; 
				RaisePropertyChanged("WriteSignalFiles"); 
			}
		}
		/// <summary>
		/// Returns a fixed label that does not depend on any setting, so every instance prints the
		/// same text.
		/// </summary>
		public override string ToString()
		{
			return "Exchange download action";
		}
	}

}
