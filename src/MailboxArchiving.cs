/*
 * Defines a rule for archiving mailbox content, plus a list type for such rules. A rule has a
 * mode, a folder path, a recursion flag and optional subject, sender, receiver and date filters.
 * Each setter raises a change notification through the base class. The collection passes an
 * optional owner to DirtyBindingList so that list edits can be reported to it.
 */
using System;
using System.Xml.Serialization;

using Belveza.Forms.Attributes;

namespace Belveza.Ftp4Elo.Configuration {
	[Serializable]
	[DataView(Multiselect = true)]
	public class MailboxArchivingRule : CloningParentBase {
		private bool m_recursive;
		private string m_subject;
		private string m_senderAddress;
		private string m_receiverAddress;
		private DateTime? m_dateStart;
		private DateTime? m_dateEnd;

		public MailboxArchiveMode ArchiveMode {
			set { m_archiveMode = value; RaisePropertyChanged("ArchiveMode"); }
			get { return m_archiveMode; }
		}

		public string FolderPath {
			set { m_folderPath = value; RaisePropertyChanged("FolderPath"); }
			get { return m_folderPath; }
		}

		public bool Recursive {
			set { m_recursive = value; RaisePropertyChanged("Recursive"); }
			get { return m_recursive; }
		}

		public string Subject {
			set { m_subject = value; RaisePropertyChanged("Subject"); }
			get { return m_subject; }
		}

		public string SenderAddress {
			set { m_senderAddress = value; RaisePropertyChanged("SenderAddress"); }
			get { return m_senderAddress; }
		}

		public string ReceiverAddress {
			set { m_receiverAddress = value; RaisePropertyChanged("ReceiverAddress"); }
			get { return m_receiverAddress; }
		}

		public DateTime? DateStart {
			set { m_dateStart = value; RaisePropertyChanged("DateStart"); }
			get { return m_dateStart; }
		}

		public DateTime? DateEnd {
			set { m_dateEnd = value; RaisePropertyChanged("DateEnd"); }
			get { return m_dateEnd; }
		}

		/// <summary>
		/// These defaults sit below the properties but still apply at construction, so a new rule
		/// starts in Folderwise mode on the "Inbox" path.
		/// </summary>
		private MailboxArchiveMode m_archiveMode = MailboxArchiveMode.Folderwise;

		private string m_folderPath = "Inbox";
	}

	[Serializable]
	public class MailboxArchivingRuleCollection : DirtyBindingList<MailboxArchivingRule> {
		public MailboxArchivingRuleCollection(IDirty parent = null) : base(parent) { }
	}
}
