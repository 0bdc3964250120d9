/*
 * Checks that a selected AzureClientSecret has a tenant, an application id and a credential, then
 * asks the user through a modal dialog which Microsoft Graph check to run. It builds a GraphHelper
 * with either a certificate credential or the client-secret configuration and runs the chosen
 * check. GraphHelper methods are called by reflection, matched by name and argument count, so an
 * overload with another parameter count can serve as a fallback. Returned tasks are awaited
 * synchronously. The results are formatted into a plain-text report that is shown in an info box,
 * while any failure is shown in an alert box.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using Azure.Identity;
using Belveza.Azure.Common;
using Belveza.Azure.Graph;
using Belveza.Forms;
using Belveza.Forms.Attributes;

namespace Belveza.Ftp4Elo.Configuration.Security
{
    public class AzureClientSecretValidationAction : IDataAction
    {
        /// <summary>
        /// The checks run in order and stop at the first one that fails, each showing its own
        /// alert: the context type, the tenant, the application id, then the credential.
        /// </summary>
        public void Execute(object dataContext = null)
        {
            IDialogTools tools = FormsGlobals.QueryDialogTools();
            AzureClientSecret model = dataContext as AzureClientSecret;

            if (model == null)
            {
                tools.ShowAlertBox("No Azure client secret selected.");
                return;
            }

            if (string.IsNullOrWhiteSpace(model.TenantId))
            {
                tools.ShowAlertBox("TenantId is empty.");
                return;
            }

            if (string.IsNullOrWhiteSpace(model.ApplicationId))
            {
                tools.ShowAlertBox("ApplicationId is empty.");
                return;
            }

            bool hasClientSecret = !string.IsNullOrWhiteSpace(model.ClientSecret);
            // Either credential is enough to pass this check; which one is actually used is
            // decided in InitializeGraphHelper, where PFX data takes precedence.
            bool hasPfxCredentials = model.HasPFX();

            if (!hasClientSecret && !hasPfxCredentials)
            {
                tools.ShowAlertBox("Neither ClientSecret nor PFX credentials are configured.");
                return;
            }

            // Failures from dialog input validation, credential setup, file access and Graph calls
            // all land in the catch below, which shows the full exception text.
            try
            {
                AzureValidationMode mode;
                string mailAddress;
                string displayName;

                // When the dialog is cancelled, the method returns without showing any message.
                if (!PromptValidationOptions(out mode, out mailAddress, out displayName))
                    return;
                GraphHelper gh = new GraphHelper();
                // The certificate is declared outside the inner try so that the finally block can
                // dispose it; it stays null on the client-secret path.
                X509Certificate2 cert = null;

                try
                {
                    cert = InitializeGraphHelper(gh, model);

                    string message = ExecuteValidation(gh, model, mode, mailAddress, displayName);

                    tools.ShowInfoBox(message);
                }
                finally
                {
                    // Disposal happens only after the report has been built and the info box has
                    // returned, because the credential created from this certificate is used by
                    // the Graph calls made in between.
                    cert?.Dispose();
                }
            }
            catch (Exception ex)
            {
                tools.ShowAlertBox("Azure application validation failed: " + ex.ToString());
            }
        }

        /// <summary>
        /// Chooses the credential in this order: embedded PfxFileData, then the file named by
        /// PfxFileName (with environment expansion), then the client secret; if none applies, it
        /// throws. The certificate it returns belongs to the caller, who must dispose it; the
        /// return value is null when the client secret is used.
        /// </summary>
        public static X509Certificate2 InitializeGraphHelper(GraphHelper graphHelper, AzureClientSecret secret)
        {
            if (graphHelper == null)
                throw new ArgumentNullException("graphHelper");
            if (secret == null)
                throw new ArgumentNullException("secret");

            AzureADAppConfig config = secret.ToAzureADAppConfig();

            byte[] pfxBytes = secret.PfxFileData;

            // The file is read only when the embedded bytes are null or empty and a non-blank file
            // name is set.
            if ((pfxBytes == null || pfxBytes.Length == 0) && !string.IsNullOrWhiteSpace(secret.PfxFileName))
            {
                string path = SysEnvironment.GetInstance().ExpandEnvironment(secret.PfxFileName);
                // A configured file that is missing throws here instead of falling through to the
                // client secret, even if one is set.
                if (!File.Exists(path))
                    throw new FileNotFoundException("The configured PFX file was not found.", path);

                pfxBytes = File.ReadAllBytes(path);
            }

            if (pfxBytes != null && pfxBytes.Length > 0)
            {
                // With EphemeralKeySet, the private key is kept in memory and not persisted to a
                // key store.
                X509Certificate2 certificate = new X509Certificate2(
                    pfxBytes,
                    secret.PfxPassword,
                    X509KeyStorageFlags.EphemeralKeySet);

                // The authority is fixed to the Azure public cloud, whatever the tenant.
                ClientCertificateCredentialOptions certificateOptions =
                    new ClientCertificateCredentialOptions
                    {
                        AuthorityHost = AzureAuthorityHosts.AzurePublicCloud
                    };

                ClientCertificateCredential certificateCredential =
                    new ClientCertificateCredential(
                        secret.TenantId,
                        secret.ApplicationId,
                        certificate,
                        certificateOptions);

                // The certificate credential is given the same scopes that the configuration
                // lists.
                graphHelper.Initialize(certificateCredential, config.GetAllScopes());
                return certificate;
            }

            if (!string.IsNullOrWhiteSpace(secret.ClientSecret))
            {
                graphHelper.Initialize(config);
                return null;
            }

            throw new InvalidOperationException("Neither embedded PFX data, a valid PFX file nor a client secret is configured.");
        }

        /// <summary>
        /// The out values are set before the dialog opens so they are defined on every exit path.
        /// The method returns false for any result other than OK. When the input is invalid after
        /// OK, it throws with the control's message, which Execute then shows as a validation
        /// failure.
        /// </summary>
        private static bool PromptValidationOptions(out AzureValidationMode mode, out string mailAddress, out string displayName)
        {
            mode = AzureValidationMode.ReadDomains;
            mailAddress = null;
            displayName = null;

            using (AzureClientSecretValidationControl control = new AzureClientSecretValidationControl())
            using (ModalDialog dialog = new ModalDialog())
            {
                dialog.MainControl = control;
                dialog.Text = "Validate Azure app";
                dialog.TextGroupControl = dialog.Text;
                dialog.Width = 620;
                dialog.Height = 290;

                if (dialog.ShowDialog() != DialogResult.OK)
                    return false;

                string error;
                if (!control.ValidateInput(out error))
                    throw new InvalidOperationException(error);

                mode = control.SelectedMode;
                mailAddress = control.MailAddress;
                displayName = control.DisplayName;

                return true;
            }
        }

        /// <summary>
        /// The report starts with the common header and then adds one section for the chosen mode.
        /// A mode that matches no case produces only the header. In group mode, the mail address
        /// entry serves as the group identifier for both calls.
        /// </summary>
        private static string ExecuteValidation(GraphHelper gh, AzureClientSecret secret, AzureValidationMode mode, string mailAddress, string displayName)
        {
            StringBuilder sb = CreateResultHeader(secret, mode);

            switch (mode)
            {
                case AzureValidationMode.ReadDomains:
                    // Domain results are flattened into strings before printing.
                    string[] domains = NormalizeToStringArray(InvokeGraphMethod(gh, "GetDomainNames")) ?? new string[0];
                    AppendStringItems(sb, "Tenant domains", domains);
                    break;

                case AzureValidationMode.ReadUsers:
                    object users = InvokeGraphMethod(gh, "GetUsers", new object[] { false });
                    AppendObjectPreview(sb, "Users", users);
                    break;

                case AzureValidationMode.InviteUser:
                    object invite = InvokeInviteUser(gh, mailAddress, displayName);
                    sb.AppendLine();
                    sb.AppendLine("Invitation");
                    sb.AppendLine(" - Mail: " + mailAddress);
                    sb.AppendLine(" - Display name: " + displayName);
                    AppendObjectPreview(sb, "Invite result", invite);
                    break;

                case AzureValidationMode.TestMailbox:
                    object folders = InvokeMailFolders(gh, mailAddress);
                    sb.AppendLine();
                    sb.AppendLine("Mailbox");
                    sb.AppendLine(" - Mail: " + mailAddress);
                    AppendObjectPreview(sb, "Mail folders", folders);
                    break;

                case AzureValidationMode.ListSharePointSites:
                    // Passing a single null argument selects the one-parameter GetSharepointSites.
                    object sites = InvokeGraphMethod(gh, "GetSharepointSites", new object[] { null });
                    AppendSharePointSites(sb, sites);
                    break;

                case AzureValidationMode.GetGroupDetailsAndMembers:
                    object group = InvokeGraphMethod(gh, "GetGroup", new object[] { mailAddress });
                    // Two separate Graph calls are made, and the group and its members are
                    // formatted together afterwards.
                    object members = InvokeGraphMethod(gh, "GetMembers", new object[] { mailAddress, false });
                    AppendGroupAndMembers(sb, group, members);
                    break;
            }

            return sb.ToString();
        }

        /// <summary>
        /// The credential label uses the same test as InitializeGraphHelper: a PFX label appears
        /// when PFX bytes are present or a file name is set, even when a client secret is also
        /// configured.
        /// </summary>
        private static StringBuilder CreateResultHeader(AzureClientSecret secret, AzureValidationMode mode)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Azure application validation succeeded.");
            sb.AppendLine();
            sb.AppendLine("Validation");
            sb.AppendLine(" - Mode: " + GetModeCaption(mode));
            sb.AppendLine();
            sb.AppendLine("Application");
            sb.AppendLine(" - Name: " + (string.IsNullOrWhiteSpace(secret.ApplicationName) ? "[not set]" : secret.ApplicationName));
            sb.AppendLine(" - Id: " + secret.ApplicationId);
            sb.AppendLine(" - TenantId: " + secret.TenantId);
            sb.AppendLine(" - Credential: " + ((secret.PfxFileData != null && secret.PfxFileData.Length > 0) || !string.IsNullOrWhiteSpace(secret.PfxFileName) ? "PFX certificate" : "Client secret"));
            return sb;
        }

        /// <summary>
        /// Any value without a caption falls back to the enum member's name.
        /// </summary>
        private static string GetModeCaption(AzureValidationMode mode)
        {
            switch (mode)
            {
                case AzureValidationMode.ReadDomains:
                    return "Read domains";
                case AzureValidationMode.ReadUsers:
                    return "Read users";
                case AzureValidationMode.InviteUser:
                    return "Invite user";
                case AzureValidationMode.TestMailbox:
                    return "Test mailbox";
                case AzureValidationMode.ListSharePointSites:
                    return "List SharePoint sites";
                case AzureValidationMode.GetGroupDetailsAndMembers:
                    return "Get group details / members";
                default:
                    return mode.ToString();
            }
        }

        /// <summary>
        /// The two-argument overload is tried first. When InvokeGraphMethod reports
        /// MissingMethodException, as it does when no public instance InviteUser takes two
        /// parameters, the call is retried with a third null argument.
        /// </summary>
        private static object InvokeInviteUser(GraphHelper gh, string mailAddress, string displayName)
        {
            try
            {
                return InvokeGraphMethod(gh, "InviteUser", new object[] { mailAddress, displayName });
            }
            catch (MissingMethodException)
            {
                return InvokeGraphMethod(gh, "InviteUser", new object[] { mailAddress, displayName, null });
            }
        }

        /// <summary>
        /// The mailbox-specific overload is tried first; the parameterless one is the fallback.
        /// </summary>
        private static object InvokeMailFolders(GraphHelper gh, string mailAddress)
        {
            try
            {
                return InvokeGraphMethod(gh, "GetMailFolders", new object[] { mailAddress });
            }
            catch (MissingMethodException)
            {
                return InvokeGraphMethod(gh, "GetMailFolders");
            }
        }

        /// <summary>
        /// Candidates are matched only by name and parameter count, and then each is invoked in
        /// turn. An ArgumentException, such as an argument type mismatch, moves on to the next
        /// candidate. A TargetInvocationException also moves on, recording the method's own inner
        /// exception. When every candidate fails, the exception from the last one tried is thrown.
        /// Exceptions of other types, including those rethrown while awaiting a task, propagate
        /// immediately.
        /// </summary>
        private static object InvokeGraphMethod(object target, string methodName, params object[] args)
        {
            MethodInfo[] candidates = target.GetType()
                .GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .Where(i => i.Name == methodName && i.GetParameters().Length == args.Length)
                .ToArray();

            if (candidates.Length == 0)
                throw new MissingMethodException(target.GetType().FullName, methodName);

            Exception lastException = null;

            foreach (MethodInfo candidate in candidates)
            {
                try
                {
                    object result = candidate.Invoke(target, args);
                    return UnwrapMethodResult(result);
                }
                catch (TargetInvocationException ex)
                {
                    lastException = ex.InnerException ?? ex;
                }
                catch (ArgumentException ex)
                {
                    lastException = ex;
                }
            }

            throw lastException ?? new MissingMethodException(target.GetType().FullName, methodName);
        }

        /// <summary>
        /// Tasks are waited on and then unwrapped through a Result property found by reflection.
        /// When the runtime task type has no such property, the method returns null. Non-task
        /// values pass through unchanged.
        /// </summary>
        private static object UnwrapMethodResult(object result)
        {
            if (result == null)
                return null;

            if (result is Task task)
            {
                // This blocks the calling thread until the task ends, and a faulted task rethrows
                // its exception here.
                task.ConfigureAwait(false).GetAwaiter().GetResult();

                PropertyInfo resultProperty = task.GetType().GetProperty("Result");
                if (resultProperty != null)
                    return resultProperty.GetValue(task);

                return null;
            }

            return result;
        }

        /// <summary>
        /// A null value becomes an empty array, and a string array is returned as is. Any other
        /// enumerable is converted item by item with blank results dropped. A single object becomes
        /// a one-element array.
        /// </summary>
        private static string[] NormalizeToStringArray(object value)
        {
            if (value == null)
                return new string[0];

            string[] strings = value as string[];
            if (strings != null)
                return strings;

            IEnumerable enumerable = value as IEnumerable;
            if (enumerable != null)
            {
                return enumerable
                    .Cast<object>()
                    .Select(ConvertItemToString)
                    .Where(i => !string.IsNullOrWhiteSpace(i))
                    .ToArray();
            }

            return new string[] { ConvertItemToString(value) };
        }

        /// <summary>
        /// Blank entries are removed first, so a list containing only blanks prints " - [none]".
        /// </summary>
        private static void AppendStringItems(StringBuilder sb, string title, IEnumerable<string> items)
        {
            string[] values = (items ?? Enumerable.Empty<string>()).Where(i => !string.IsNullOrWhiteSpace(i)).ToArray();

            sb.AppendLine();
            sb.AppendLine(title);

            if (values.Length == 0)
            {
                sb.AppendLine(" - [none]");
                return;
            }

            foreach (string value in values)
                sb.AppendLine(" - " + value);
        }

        /// <summary>
        /// Collections are printed one line per item, capped at 25 entries; once the 25th item is
        /// written, " - ..." follows. For example, 30 users give 25 lines plus the marker, and
        /// exactly 25 also end with the marker.
        /// </summary>
        private static void AppendObjectPreview(StringBuilder sb, string title, object value)
        {
            sb.AppendLine();
            sb.AppendLine(title);

            if (value == null)
            {
                sb.AppendLine(" - [no result]");
                return;
            }

            string text = value as string;
            if (text != null)
            {
                sb.AppendLine(" - " + text);
                return;
            }

            IEnumerable enumerable = value as IEnumerable;
            if (enumerable != null && !(value is string))
            {
                int count = 0;
                foreach (object item in enumerable)
                {
                    sb.AppendLine(" - " + ConvertItemToString(item));
                    count++;
                    if (count >= 25)
                    {
                        sb.AppendLine(" - ...");
                        break;
                    }
                }

                if (count == 0)
                    sb.AppendLine(" - [empty]");

                return;
            }

            sb.AppendLine(" - " + ConvertItemToString(value));
        }

        /// <summary>
        /// Each site is read by reflection, and absent or blank values print as "[not set]". A
        /// value that is not enumerable, or a list containing only null entries, yields " -
        /// [none]".
        /// </summary>
        private static void AppendSharePointSites(StringBuilder sb, object value)
        {
            sb.AppendLine();
            sb.AppendLine("SharePoint sites");

            IEnumerable sites = value as IEnumerable;
            if (sites == null)
            {
                sb.AppendLine(" - [none]");
                return;
            }

            int count = 0;
            foreach (object site in sites)
            {
                if (site == null)
                    continue;

                Type type = site.GetType();

                // When DisplayName is missing, or its value is null, the Name property is used
                // instead.
                object displayName = type.GetProperty("DisplayName")?.GetValue(site);
                if (displayName == null)
                {
                    displayName = type.GetProperty("Name")?.GetValue(site);
                }

                string name = Convert.ToString(displayName);
                string webUrl = Convert.ToString(type.GetProperty("WebUrl")?.GetValue(site));
                string id = Convert.ToString(type.GetProperty("Id")?.GetValue(site));

                sb.AppendLine(" - Name: " + (string.IsNullOrWhiteSpace(name) ? "[not set]" : name));
                sb.AppendLine("   URL: " + (string.IsNullOrWhiteSpace(webUrl) ? "[not set]" : webUrl));
                sb.AppendLine("   ID: " + (string.IsNullOrWhiteSpace(id) ? "[not set]" : id));
                count++;
            }

            if (count == 0)
                sb.AppendLine(" - [none]");
        }

        /// <summary>
        /// A null group prints "[not found]", and the whole Members section is then omitted.
        /// Otherwise, every non-null member contributes four lines. The total line is always
        /// written, so an empty list prints " - [none]" followed by " - Total: 0".
        /// </summary>
        private static void AppendGroupAndMembers(StringBuilder sb, object group, object members)
        {
            sb.AppendLine();
            sb.AppendLine("Group");

            if (group == null)
            {
                sb.AppendLine(" - [not found]");
                return;
            }

            Type groupType = group.GetType();
            AppendProperty(sb, "ID", groupType.GetProperty("Id")?.GetValue(group));
            AppendProperty(sb, "Display name", groupType.GetProperty("DisplayName")?.GetValue(group));
            AppendProperty(sb, "Mail", groupType.GetProperty("Mail")?.GetValue(group));
            AppendProperty(sb, "Mail enabled", groupType.GetProperty("MailEnabled")?.GetValue(group));
            AppendProperty(sb, "Security enabled", groupType.GetProperty("SecurityEnabled")?.GetValue(group));
            AppendProperty(sb, "Group types", groupType.GetProperty("GroupTypes")?.GetValue(group));

            sb.AppendLine();
            sb.AppendLine("Members");

            int count = 0;
            IEnumerable enumerable = members as IEnumerable;

            if (enumerable != null)
            {
                foreach (object member in enumerable)
                {
                    if (member == null)
                        continue;

                    Type memberType = member.GetType();

                    string displayName = Convert.ToString(memberType.GetProperty("DisplayName")?.GetValue(member));
                    string mail = Convert.ToString(memberType.GetProperty("Mail")?.GetValue(member));
                    string userPrincipalName = Convert.ToString(memberType.GetProperty("UserPrincipalName")?.GetValue(member));
                    string id = Convert.ToString(memberType.GetProperty("Id")?.GetValue(member));

                    sb.AppendLine(" - " + (string.IsNullOrWhiteSpace(displayName) ? "[no display name]" : displayName));
                    sb.AppendLine("   Mail: " + (string.IsNullOrWhiteSpace(mail) ? "[not set]" : mail));
                    sb.AppendLine("   UPN: " + (string.IsNullOrWhiteSpace(userPrincipalName) ? "[not set]" : userPrincipalName));
                    sb.AppendLine("   ID: " + (string.IsNullOrWhiteSpace(id) ? "[not set]" : id));
                    count++;
                }
            }

            if (count == 0)
                sb.AppendLine(" - [none]");

            sb.AppendLine(" - Total: " + count.ToString());
        }

        /// <summary>
        /// Collections other than strings are joined with ", ", so items "a" and "b" print as "a,
        /// b". A null value or blank text prints "[not set]".
        /// </summary>
        private static void AppendProperty(StringBuilder sb, string caption, object value)
        {
            IEnumerable enumerable = value as IEnumerable;
            if (enumerable != null && !(value is string))
                value = string.Join(", ", enumerable.Cast<object>().Select(ConvertItemToString));

            sb.AppendLine(" - " + caption + ": " + (string.IsNullOrWhiteSpace(Convert.ToString(value)) ? "[not set]" : Convert.ToString(value)));
        }

        /// <summary>
        /// Only the first property that exists, in the order DisplayName, UserPrincipalName, Mail,
        /// Id, Name, is read. If its value is null, the method falls back to the item's ToString
        /// rather than to the next property.
        /// </summary>
        private static string ConvertItemToString(object item)
        {
            if (item == null)
                return "[null]";

            Type type = item.GetType();
            PropertyInfo property =
                type.GetProperty("DisplayName") ??
                type.GetProperty("UserPrincipalName") ??
                type.GetProperty("Mail") ??
                type.GetProperty("Id") ??
                type.GetProperty("Name");

            if (property != null)
            {
                object value = property.GetValue(item);
                if (value != null)
                    return value.ToString();
            }

            return item.ToString();
        }
    }
}
