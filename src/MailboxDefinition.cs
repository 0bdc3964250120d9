/*
 * Describes a set of mailboxes to archive: where the addresses come from, the addresses
 * themselves, tagging values and the archiving rules for them. When the source type is
 * MailboxFile, setting either SourceType or MailboxFile reads the file and overwrites Mailboxes
 * with its normalized contents. The list is therefore refreshed by whichever of the two is
 * assigned last. The definition owns its rule collection and registers itself as that collection's
 * parent, both at construction and whenever the collection is replaced.
 */
using System;
using System.Linq;
using System.IO;
using System.ComponentModel;
using System.Xml.Serialization;

using Belveza.Forms.Attributes;

namespace Belveza.Ftp4Elo.Configuration {
	[Serializable]
	[DataView(Multiselect = true)]
	[DataAction(ActionType = typeof(PopulateMailboxDefinitionAction), Caption = "Fill mailboxes from source", Tooltip = "Loads mailbox addresses from the selected mailbox file or Microsoft 365 distribution group")]
	public class MailboxDefinition : CloningParentBase {
		private string m_name;
		private string m_mailboxes;
		private string m_mailboxFile;
		private string m_distributionList;
		private string m_azureApplicationId;
		private MailboxArchivingRuleCollection m_archivingRules;
		private MailboxSourceType m_sourceType = MailboxSourceType.InlineList;

		private string m_tagName = "ECMObjectId";
		private string m_tagId = "{a75b9c74-894e-46f1-90d7-417f356b7817}";

		public MailboxDefinition() {
			m_archivingRules = new MailboxArchivingRuleCollection(this);
		}

		public string Name {
			set { m_name = value; RaisePropertyChanged("Name"); }
			get { return m_name; }
		}

		public MailboxSourceType SourceType {
			set {
				m_sourceType = value;
				RaisePropertyChanged("SourceType");
				// Switching to MailboxFile loads at once if MailboxFile is already set. Switching
				// to any other type leaves Mailboxes unchanged.
				if (value == MailboxSourceType.MailboxFile)
					TryLoadMailboxFile();
			}
			get { return m_sourceType; }
		}

		/// <summary>
		/// All mailbox addresses, one per line.
		/// </summary>
		[DataEditor(EditorType = EditorType.MemoEditor)]
		[Description("One mailbox address per line.")]
		public string Mailboxes {
			set { m_mailboxes = value; RaisePropertyChanged("Mailboxes"); }
			get { return m_mailboxes; }
		}

		/// <summary>
		/// File with mailbox addresses, separated by line breaks, semicolons or commas.
		/// </summary>
		public string MailboxFile {
			set {
				m_mailboxFile = value;
				RaisePropertyChanged("MailboxFile");
				if (SourceType == MailboxSourceType.MailboxFile)
					TryLoadMailboxFile();
			}
			get { return m_mailboxFile; }
		}

		public string DistributionList {
			set { m_distributionList = value; RaisePropertyChanged("DistributionList"); }
			get { return m_distributionList; }
		}

		/// <summary>
		/// Azure application (credential store entry) used for the Microsoft 365 group lookup.
		/// </summary>
		[DataEditor(ReferenceType = typeof(Belveza.Ftp4Elo.Configuration.Security.AzureClientSecret), NullText = "[Select Azure application]")]
		[Description("Azure application from the credential store used for Microsoft 365 group lookup.")]
		public string AzureApplicationId {
			set { m_azureApplicationId = value; RaisePropertyChanged("AzureApplicationId"); }
			get { return m_azureApplicationId; }
		}

		public string TagName {
			set { m_tagName = value; RaisePropertyChanged("TagName"); }
			get { return m_tagName; }
		}

		public string TagId {
			set { m_tagId = value; RaisePropertyChanged("TagId"); }
			get { return m_tagId; }
		}

		public MailboxArchivingRuleCollection ArchivingRules {
			// A null assignment becomes a new empty collection, and Parent is reset to this
			// definition so that rule edits keep reaching it.
			set { m_archivingRules = value ?? new MailboxArchivingRuleCollection(this); m_archivingRules.Parent = this; RaisePropertyChanged("ArchivingRules"); }
			get { return m_archivingRules; }
		}

		public override string ToString() {
			return string.IsNullOrWhiteSpace(Name) ? base.ToString() : Name;
		}

		/// <summary>
		/// Returns without change when the path is blank or the expanded path does not exist. Any
		/// exception is swallowed, so Mailboxes is assigned only when the whole read succeeds.
		/// </summary>
		private void TryLoadMailboxFile() {
			try {
				if (string.IsNullOrWhiteSpace(m_mailboxFile))
					return;

				string filePath = SysEnvironment.GetInstance().ExpandEnvironment(m_mailboxFile);
				if (!File.Exists(filePath))
					return;

				// Each line is split on semicolons and commas, and entries are trimmed with blanks
				// dropped. Duplicates are removed ignoring case, keeping the first spelling, then
				// the rest are sorted ignoring case and joined with newlines. For example, lines
				// "b; A" and "a" give "A" then "b".
				Mailboxes = string.Join(Environment.NewLine,
					File.ReadAllLines(filePath)
						.SelectMany(line => (line ?? string.Empty).Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries))
						.Select(address => address.Trim())
						.Where(address => !string.IsNullOrWhiteSpace(address))
						.Distinct(StringComparer.OrdinalIgnoreCase)
						.OrderBy(address => address, StringComparer.OrdinalIgnoreCase));
			} catch {
			}
		}
	}

	[Serializable]
	public class MailboxDefinitionCollection : DirtyBindingList<MailboxDefinition> {
		public MailboxDefinitionCollection(IDirty parent = null) : base(parent) { }
	}
}
