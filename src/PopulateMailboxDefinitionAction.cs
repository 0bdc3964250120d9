/*
 * Fills a MailboxDefinition's mailbox list on demand. For a mailbox-file source it only re-assigns
 * the file. For a group source it finds the definition's Azure application in the credential store
 * and signs in through AzureClientSecretValidationAction. It then writes the distinct, sorted mail
 * addresses of the group's transitive members, one per line. Failures end in an alert box.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Belveza.Azure.Graph;
using Belveza.Forms.Attributes;
using Belveza.Ftp4Elo.Configuration.Security;

namespace Belveza.Ftp4Elo.Configuration {
	/// <summary>
	/// Fills the mailboxes of a definition from its source: the mailbox file, or the members of the
	/// Microsoft 365 distribution group read with the definition's Azure application.
	/// </summary>
	public class PopulateMailboxDefinitionAction : IDataAction {
		public void Execute(object dataContext = null) {
			IDialogTools tools = FormsGlobals.QueryDialogTools();
			MailboxDefinition definition = dataContext as MailboxDefinition;
			if (definition == null)
				return;

			if (definition.SourceType == MailboxSourceType.MailboxFile) {
				// Re-assigning the current value only runs the setter again; nothing else is done
				// for a file source.
				definition.MailboxFile = definition.MailboxFile;
				return;
			}

			try {
				if (string.IsNullOrWhiteSpace(definition.DistributionList))
					throw new InvalidOperationException("No distribution list is given.");
				var secrets = JsonConfigStore.GetSingleton()?.QueryObject(typeof(CredentialStoreFile), "AzureClientSecrets") as BindingList<AzureClientSecret>;
				AzureClientSecret secret = secrets?.FirstOrDefault(i => string.Equals(i.Id, definition.AzureApplicationId, StringComparison.OrdinalIgnoreCase));
				if (secret == null)
					throw new InvalidOperationException("The Azure application of the mailbox definition is not in the credential store.");

				GraphHelper graphHelper = new GraphHelper();
				using (AzureClientSecretValidationAction.InitializeGraphHelper(graphHelper, secret)) {
					definition.Mailboxes = string.Join(Environment.NewLine,
						graphHelper.GetMembers(definition.DistributionList, true).Result
							.Select(member => member.Mail)
							.Where(address => !string.IsNullOrWhiteSpace(address))
							.Distinct(StringComparer.OrdinalIgnoreCase)
							.OrderBy(address => address, StringComparer.OrdinalIgnoreCase));
				}
			} catch (Exception ex) {
				tools.ShowAlertBox("Could not fill the mailboxes: " + ex.Message);
			}
		}
	}
}
