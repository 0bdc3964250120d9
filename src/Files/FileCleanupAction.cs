/*
 * Holds the settings of a file cleanup action: extensions to search, an age in days, a backup
 * directory, recursion and whether to keep backups. The Java class name is declared both in the
 * attribute and in the constructor.
 */
using System;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
    [Serializable]
    [JavaClassName("eu.belveza.ftp4elo.activeimport.file.FileCleanupAction")]
    public class FileCleanupAction : FileBasedAction
    {
        private string m_searchExtensions = null;
        private int? m_days = null;
        private string m_backupDir = null;
        private bool m_recursive = false;
        private bool m_keepBackupFiles = false;

        /// <summary>
        /// The value written to m_className must stay identical to the JavaClassName attribute
        /// string.
        /// </summary>
        public FileCleanupAction() : base()
        {
            m_className = "eu.belveza.ftp4elo.activeimport.file.FileCleanupAction";
        }

        [XmlElement("searchextensions")]
		public string SearchExtensions
		{
			get { return m_searchExtensions;  }
			set { 
				m_searchExtensions = value; 
				RaisePropertyChanged("SearchExtensions"); 
			}
		}


		[XmlElement("backupdir")]
		public string BackupDir
		{
			get { return m_backupDir;  }
			set { 
				m_backupDir = value; 
				RaisePropertyChanged("BackupDir"); 
			}
		}

		/// <summary>
		/// Nullable, so no age set (null) stays distinct from 0 days.
		/// </summary>
		[XmlElement("days")]
		public int? Days
		{
			get { return m_days;  }
			set { 
				m_days = value; 
				RaisePropertyChanged("Days"); 
			}
		}

		[XmlElement("keepbackupfiles")]
		public bool KeepBackupFiles
		{
			get { return m_keepBackupFiles;  }
			set { 
				m_keepBackupFiles = value; 
				RaisePropertyChanged("KeepBackupFiles"); 
			}
		}

		[XmlElement("recursive")]
		public bool Recursive
		{
			get { return m_recursive;  }
			set { 
				m_recursive = value; 
				RaisePropertyChanged("Recursive"); 
			}
		}
		/// <summary>
		/// Returns a fixed label, the same for every instance.
		/// </summary>
		public override string ToString()
		{
			return "File cleanup action (by age)";
		}
	}
}
