/*
 * Links source directories to a destination directory on one backup target, which is identified by
 * the target's Guid. All three values are stored as XML elements, and each setter raises a change
 * notification.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
	[Serializable()]
	public class BackupTargetMapping : CloningBase<BackupTargetMapping>
	{
		private string m_destinationDirectory = null;
		private string m_sourceDirectories = null;
		/// <summary>
		/// Starts as Guid.Empty, a value no target gets from its constructor, because new targets
		/// receive Guid.NewGuid.
		/// </summary>
		private Guid m_backupTargetId = Guid.Empty;

		public BackupTargetMapping()
		{
			m_sourceDirectories = null;
		}

		[XmlElement("destinationdirectory")]
		public string DestinationDirectory
		{
			get
			{
				return m_destinationDirectory;
			}
			set
			{
				m_destinationDirectory = value;
				RaisePropertyChanged("DestinationDirectory");
			}
		}

		[XmlElement("sourcedirs")]
		public string SourceDirectories
		{
			get
			{
				return m_sourceDirectories;
			}
			set
			{
				m_sourceDirectories = value;
				RaisePropertyChanged("SourceDirectories");
			}
		}

		[XmlElement("backuptargetid")]
		public Guid BackupTargetId
		{
			get
			{
				return m_backupTargetId;
			}
			set
			{
				m_backupTargetId = value;
				RaisePropertyChanged("BackupTargetId");
			}
		}
	}
}
