/*
 * Drives the Azure parts of the configuration (Graph sign-in, validation, mailbox filling, the app
 * registration dialog) and a DropBox sync action's save and reload, against a tenant that
 * CreateTenant writes as JSON and publishes through the static GraphHelper.TenantFile. Because
 * that path is static, every scenario calls CreateTenant first and sees only the tenant written
 * last. Prompts and messages go through ScriptedDialogTools, whose Input answers prompts and whose
 * Shown collects the texts shown. Modal dialogs are answered by WinForms timers that look for open
 * forms and click their buttons, while Pump runs the message loop until an awaited condition
 * holds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Belveza.Azure.AppRegistration;
using Belveza.Azure.Graph;
using Belveza.Forms;
using Belveza.Ftp4Elo.Configuration;
using Belveza.Ftp4Elo.Configuration.Security;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using Newtonsoft.Json;
using Xunit;

namespace Belveza.Ftp4Elo.Configuration.Tests
{
    public class AzureTests
    {
        /// <summary>
        /// The same tenant id goes into the tenant file and into every AzureClientSecret built
        /// here.
        /// </summary>
        private const string Tenant = "11111111-2222-3333-4444-555555555555";
        /// <summary>
        /// Resource app id of the permission catalogue; an application's permission is written as
        /// this id, a bar and the permission id, e.g. "…|p-mail".
        /// </summary>
        private const string Graph = "00000003-0000-0000-c000-000000000000";

        /// <summary>Writes a tenant file with two applications (one accepting a secret, one a certificate) and makes it the Graph stand-in's tenant.</summary>
        private static GraphTenant CreateTenant(string thumbprint = null)
        {
            var tenant = new GraphTenant { TenantId = Tenant, Domains = { "contoso.example" } };
            tenant.Users.Add(new GraphUser { Id = "u1", DisplayName = "Bea", Mail = "bea@contoso.example" });
            tenant.Users.Add(new GraphUser { Id = "u2", DisplayName = "Al", Mail = "al@contoso.example" });
            tenant.Users.Add(new GraphUser { Id = "u3", DisplayName = "Cy", Mail = "cy@contoso.example" });
            // g2 has no display name and no direct user but u3; it is itself a member of g1
            // through its mail, so filling Team's mailboxes reaching cy shows nested groups are
            // followed.
            tenant.Groups.Add(new GraphGroup { Id = "g2", Mail = "office@contoso.example", Members = { "u3" } });
            // Members are given three ways: a user id (u1), a user's mail in other case ("AL@…")
            // and a group's mail; the expected mailbox list is al, bea, cy, sorted by mail rather
            // than in member order.
            tenant.Groups.Add(new GraphGroup { Id = "g1", DisplayName = "Team", Mail = "team@contoso.example", Members = { "u1", "AL@contoso.example", "office@contoso.example" } });
            // app-secret signs in only with "s3cret" and carries one permission (p-mail) and one
            // Web redirect URI, which the registration dialog is expected to show.
            tenant.Applications.Add(new GraphApplication { Id = "o1", AppId = "app-secret", DisplayName = "Importer", ClientSecret = "s3cret", Permissions = { Graph + "|p-mail" },
                RedirectUris = { new AzureRedirectUri { Platform = "Web", Uri = "http://localhost/a" } } });
            // app-cert has no secret; its certificate thumbprint is the argument, null by default.
            tenant.Applications.Add(new GraphApplication { Id = "o2", AppId = "app-cert", DisplayName = "Archiver", CertificateThumbprint = thumbprint });
            // Catalogue order matters: p-mail is row 0 and p-user row 1 in the permissions grid,
            // hence the expected { true, false } for Importer.
            tenant.PermissionCatalogue.Add(new AzurePermissionInfo { ResourceAppId = Graph, ResourceName = "Graph", PermissionId = "p-mail", Name = "Mail.ReadWrite", Kind = "Application" });
            tenant.PermissionCatalogue.Add(new AzurePermissionInfo { ResourceAppId = Graph, ResourceName = "Graph", PermissionId = "p-user", Name = "User.Read.All", Kind = "Application" });
            // A fresh directory per call keeps one scenario's saved tenant from leaking into the
            // next.
            GraphHelper.TenantFile = Path.Combine(TestDir.Create(), "tenant.json");
            tenant.Save(GraphHelper.TenantFile);
            return tenant;
        }

        [Fact]
        public void GraphHelperIsInitializedWithTheCertificateOrTheClientSecret()
        {
            var secret = new AzureClientSecret { TenantId = Tenant, ApplicationId = "app-cert" };
            // Input answers the prompt CreateSelfSignedAction shows before it fills
            // secret.PfxFileData and secret.PfxPassword.
            var tools = ScriptedDialogTools.Install();
            tools.Input = "10";
            new CreateSelfSignedAction().Execute(secret);
            string thumbprint;
            using (var cert = new System.Security.Cryptography.X509Certificates.X509Certificate2(secret.PfxFileData, secret.PfxPassword)) thumbprint = cert.Thumbprint;
            // The tenant is written only after the certificate exists, so app-cert can be given
            // its thumbprint.
            CreateTenant(thumbprint);

            // With PfxFileData set, the certificate used for sign-in is returned; the caller
            // disposes it.
            using (var cert = AzureClientSecretValidationAction.InitializeGraphHelper(new GraphHelper(), secret))
                Assert.Equal(thumbprint, cert.Thumbprint);

            JsonConfigTests.LoadEnvironment();
            string pfx = Path.Combine(TestDir.Create(), "app.pfx");
            File.WriteAllBytes(pfx, secret.PfxFileData);
            var fromFile = new AzureClientSecret { TenantId = Tenant, ApplicationId = "app-cert", PfxFileName = pfx, PfxPassword = secret.PfxPassword };
            AzureClientSecretValidationAction.InitializeGraphHelper(new GraphHelper(), fromFile).Dispose();
            // A PfxFileName that does not exist must throw FileNotFoundException.
            fromFile.PfxFileName = pfx + ".missing";
            Assert.Throws<FileNotFoundException>(() => AzureClientSecretValidationAction.InitializeGraphHelper(new GraphHelper(), fromFile));

            var graph = new GraphHelper();
            // A secret-only sign-in returns null (no certificate) yet leaves graph usable, as the
            // domain query shows.
            Assert.Null(AzureClientSecretValidationAction.InitializeGraphHelper(graph, new AzureClientSecret { TenantId = Tenant, ApplicationId = "app-secret", ClientSecret = "s3cret" }));
            Assert.Equal(new[] { "contoso.example" }, graph.GetDomainNames().Result);
            // A wrong secret, a certificate that app-secret does not know, and no credential at
            // all must each fail; only the last is InvalidOperationException.
            Assert.Throws<UnauthorizedAccessException>(() => AzureClientSecretValidationAction.InitializeGraphHelper(new GraphHelper(), new AzureClientSecret { TenantId = Tenant, ApplicationId = "app-secret", ClientSecret = "wrong" }));
            Assert.Throws<UnauthorizedAccessException>(() => AzureClientSecretValidationAction.InitializeGraphHelper(new GraphHelper(), new AzureClientSecret { TenantId = Tenant, ApplicationId = "app-secret", PfxFileData = secret.PfxFileData, PfxPassword = secret.PfxPassword }));
            Assert.Throws<InvalidOperationException>(() => AzureClientSecretValidationAction.InitializeGraphHelper(new GraphHelper(), new AzureClientSecret { TenantId = Tenant, ApplicationId = "app-secret" }));
        }

        /// <summary>
        /// The combo's items are wrappers read by reflection through a Value property; Single
        /// throws unless there is exactly one ComboBox and one item for the mode.
        /// </summary>
        private static void SelectMode(AzureClientSecretValidationControl control, AzureValidationMode mode)
        {
            ComboBox combo = Find<ComboBox>(control).Single();
            combo.SelectedItem = combo.Items.Cast<object>().Single(i => (AzureValidationMode)i.GetType().GetProperty("Value").GetValue(i) == mode);
        }

        /// <summary>
        /// Every descendant control of type T, in the order All walks them.
        /// </summary>
        internal static IEnumerable<T> Find<T>(Control parent)
        {
            return All(parent).OfType<T>().Distinct();
        }

        /// <summary>
        /// Depth first: each child is yielded before its own children.
        /// </summary>
        private static IEnumerable<Control> All(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandChild in All(child)) yield return grandChild;
            }
        }

        [Fact]
        public void ValidationInputRulesAndTheValidationDialog()
        {
            using (var control = new AzureClientSecretValidationControl())
            {
                // InviteUser with a mail but no display name must fail with the display name
                // message.
                SelectMode(control, AzureValidationMode.InviteUser);
                control.MailAddress = "guest@example.org";
                Assert.False(control.ValidateInput(out string error));
                Assert.Equal("Please enter a display name for the invited user.", error);
                SelectMode(control, AzureValidationMode.GetGroupDetailsAndMembers);
                control.MailAddress = "";
                Assert.False(control.ValidateInput(out error));
                Assert.Equal("Please enter a group email address or display name.", error);
                // ReadUsers needs neither field, so it passes with the mail still empty.
                SelectMode(control, AzureValidationMode.ReadUsers);
                Assert.True(control.ValidateInput(out error));
            }

            CreateTenant();
            var tools = ScriptedDialogTools.Install();
            // Execute opens a modal dialog and returns only after it closes, so this timer,
            // started first, fills the dialog and clicks accept; it stops itself on the first hit
            // so it acts once.
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                ModalDialog dialog = Application.OpenForms.OfType<ModalDialog>().FirstOrDefault();
                if (dialog == null) return;
                timer.Stop();
                var control = (AzureClientSecretValidationControl)dialog.MainControl;
                SelectMode(control, AzureValidationMode.GetGroupDetailsAndMembers);
                control.MailAddress = "team@contoso.example";
                ((Button)dialog.AcceptButton).PerformClick();
            };
            timer.Start();
            new AzureClientSecretValidationAction().Execute(new AzureClientSecret { TenantId = Tenant, ApplicationId = "app-secret", ClientSecret = "s3cret" });

            // Single: the successful run must show exactly one message, the report.
            string report = tools.Shown.Single();
            Assert.StartsWith("Azure application validation succeeded.", report);
            Assert.Contains(" - Display name: Team", report);
            Assert.Contains("   Mail: bea@contoso.example", report);
            Assert.Contains(" - Total: 2", report);

            // Without an ApplicationId the action shows only the error; the timer is stopped, so
            // an opened dialog would not be answered.
            new AzureClientSecretValidationAction().Execute(new AzureClientSecret { TenantId = Tenant });
            Assert.Equal("ApplicationId is empty.", tools.Shown.Last());

            // a client secret beside the certificate: the certificate signs in, and the report says so
            tools = ScriptedDialogTools.Install();
            tools.Input = "10";
            var both = new AzureClientSecret { TenantId = Tenant, ApplicationId = "app-cert", ClientSecret = "s3cret" };
            new CreateSelfSignedAction().Execute(both);
            // The tenant is rewritten so app-cert knows the new thumbprint; ClientSecret is set
            // too.
            using (var cert = new System.Security.Cryptography.X509Certificates.X509Certificate2(both.PfxFileData, both.PfxPassword)) CreateTenant(cert.Thumbprint);
            // Restarting reuses the tick handler above, which again asks for the Team group.
            timer.Start();
            new AzureClientSecretValidationAction().Execute(both);
            // With both credentials the certificate is used, and the report says so.
            Assert.Contains(" - Credential: PFX certificate", tools.Shown.Last());
        }

        [Fact]
        public void MailboxesAreFilledFromTheDistributionGroup()
        {
            CreateTenant();
            string dir = TestDir.Create();
            var store = new JsonConfigStore(dir);
            // The action looks the application up in this store by the secret's Id, hence the
            // secret is added here.
            var credentials = (CredentialStoreFile)store.Query<CredentialStoreFile>();
            var secret = new AzureClientSecret { TenantId = Tenant, ApplicationId = "app-secret", ClientSecret = "s3cret" };
            credentials.AzureClientSecrets.Add(secret);
            // "Team" is the group's display name, not its mail.
            var definition = new MailboxDefinition { SourceType = MailboxSourceType.DistributionList, DistributionList = "Team", AzureApplicationId = secret.Id };
            var tools = ScriptedDialogTools.Install();

            new PopulateMailboxDefinitionAction().Execute(definition);

            Assert.Equal(string.Join(Environment.NewLine, "al@contoso.example", "bea@contoso.example", "cy@contoso.example"), definition.Mailboxes);
            // Success shows no message at all.
            Assert.Empty(tools.Shown);

            // An Id not in the store gives one message and no exception.
            definition.AzureApplicationId = "unknown";
            new PopulateMailboxDefinitionAction().Execute(definition);
            Assert.Equal("Could not fill the mailboxes: The Azure application of the mailbox definition is not in the credential store.", tools.Shown.Single());
        }

        /// <summary>
        /// Up to 400 rounds of DoEvents plus a 10 ms sleep, about four seconds, so continuations
        /// posted to the WinForms context can run on this thread; fails with what if done is still
        /// false.
        /// </summary>
        private static void Pump(Func<bool> done, string what = "")
        {
            for (int i = 0; i < 400 && !done(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Assert.True(done(), what);
        }

        [Fact]
        public void AppRegistrationDialogLoadsSelectsSavesAndWritesTheIdsBack()
        {
            CreateTenant();
            // Awaits inside the control resume through this context, which only runs while Pump
            // processes messages; the old context comes back in finally.
            SynchronizationContext previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            try
            {
                var secret = new AzureClientSecret { TenantId = Tenant, ApplicationId = "app-secret" };
                var control = new AzureApplicationRegistrationControl { DataSource = secret };
                var dialog = new ModalDialog { MainControl = control };
                var shown = new List<string>();
                // Every 50 ms each open form other than the dialog (a question or message) has its
                // texts recorded in shown and is answered with Yes or OK, or closed when it has
                // neither; "&" is removed because it marks an access key.
                var answers = new System.Windows.Forms.Timer { Interval = 50 };
                answers.Tick += (s, e) =>
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f != dialog).ToArray())
                    {
                        shown.Add(string.Join(" ", All(form).Select(c => c.Text)));
                        Button yes = Find<Button>(form).FirstOrDefault(b => b.DialogResult == DialogResult.Yes || b.DialogResult == DialogResult.OK || new[] { "Yes", "OK" }.Contains(b.Text.Replace("&", "")));
                        if (yes != null) yes.PerformClick(); else form.Close();
                    }
                };
                answers.Start();
                dialog.Show();
                // A width above zero shows the login button was laid out once the dialog was
                // shown.
                Assert.True(Find<SimpleButton>(control).Single(b => b.Text.StartsWith("Interactive")).Width > 0, "login button");
                var manager = new AzureApplicationManager("token");
                var applications = manager.GetApplicationsAsync();
                Pump(() => applications.IsCompleted, "apps");
                // The control gets the same manager and the application list it already loaded.
                var init = control.InitializeConnectedAsync(manager, null, applications.Result);
                Pump(() => init.IsCompleted, "init");

                LookUpEdit apps = Find<LookUpEdit>(control).Single();
                // The permissions and redirect grids are told apart by the type of their data
                // source.
                var permissions = (BindingList<AzurePermissionInfo>)Find<GridControl>(control).Select(g => g.DataSource).OfType<BindingList<AzurePermissionInfo>>().Single();
                var redirects = Find<GridControl>(control).Select(g => g.DataSource).OfType<BindingList<AzureRedirectUri>>().Single();
                // Importer is preselected because secret.ApplicationId is "app-secret".
                Assert.Equal("Importer", ((AzureApplicationInfo)apps.GetSelectedDataRow()).DisplayName);
                Assert.Equal(new[] { true, false }, permissions.Select(p => p.Enabled));
                // The redirect list also holds rows with a null Uri, so only the set ones are
                // compared.
                Assert.Equal(new[] { "http://localhost/a" }, redirects.Select(r => r.Uri).Where(u => u != null));
                Assert.True(control.OkEnabled, "ok enabled " + init.Status + init.Exception + string.Join(" | ", shown));

                RadioGroup mode = Find<RadioGroup>(control).Single(r => r.Properties.Items[0].Description == "Use existing application");
                // Index 1 is expected to clear all permissions and redirects; going back to 0 must
                // restore Importer's.
                mode.SelectedIndex = 1;
                Pump(() => permissions.All(p => !p.Enabled) && redirects.Count == 0, "create mode");
                mode.SelectedIndex = 0;
                Pump(() => permissions[0].Enabled && redirects.Any(r => r.Uri == "http://localhost/a"), "existing mode again");

                // Selecting by object id "o2" (Archiver), which has no permissions and no set
                // redirect.
                apps.EditValue = "o2";
                Pump(() => permissions.All(p => !p.Enabled) && redirects.All(r => r.Uri == null), "select");

                permissions[1].Enabled = true;
                // Inside the redirects grid, the DataGridView without a data source takes the new
                // row; its Uri cell is edited through BeginEdit, the editing control and EndEdit.
                DataGridView newRedirect = Find<DataGridView>(Find<GridControl>(control).Single(g => g.DataSource == redirects)).Single(t => t.DataSource == null);
                newRedirect.CurrentCell = newRedirect.Rows[0].Cells["Uri"];
                newRedirect.BeginEdit(true);
                newRedirect.EditingControl.Text = "http://localhost/b";
                newRedirect.EndEdit();
                Find<SimpleButton>(control).Single(b => b.Text.StartsWith("Create")).PerformClick();
                // Saving is asynchronous; the tenant file is polled until o2 has one permission.
                Pump(() => GraphTenant.Load(GraphHelper.TenantFile).Applications.Single(a => a.Id == "o2").Permissions.Count == 1, "save " + string.Join(" | ", shown) + " " + string.Join(",", permissions.Select(p => p.Enabled)));

                GraphApplication saved = GraphTenant.Load(GraphHelper.TenantFile).Applications.Single(a => a.Id == "o2");
                // Only the enabled p-user is saved, and the new redirect replaces none.
                Assert.Equal(new[] { Graph + "|p-user" }, saved.Permissions);
                Assert.Equal("http://localhost/b", saved.RedirectUris.Single().Uri);

                ((Button)dialog.AcceptButton).PerformClick();
                dialog.Close();
                Pump(() => !dialog.Visible, "close " + string.Join(" | ", shown));
                answers.Stop();
                Assert.Equal(DialogResult.OK, dialog.DialogResult);
                Assert.Equal("app-cert", secret.ApplicationId);
                Assert.Equal("Archiver", secret.ApplicationName);
                Assert.Equal(Tenant, secret.TenantId);
                Assert.Contains("\"ObjectId\": \"o2\"", secret.ExtendedInformationJson);
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        [Fact]
        public void DropBoxSyncActionRoundTripsInAnImportJob()
        {
            // The sample configuration must have at least two import directories for
            // ImportDirectories[1].
            string conf = TestDir.CopySample();
            string file = Path.Combine(conf, "server.xml");
            ServerConfig config = ServerConfig.FromFile(file);
            config.ImportDirectories[1].Actions.Add(new DropBoxSyncAction { DropBoxPath = "/scans", EloFolderId = "4711", SyncDataSource = "erp" });
            config.Save(file);

            var loaded = (DropBoxSyncAction)ServerConfig.FromFile(file).ImportDirectories[1].Actions.Last();
            Assert.Equal("/scans", loaded.DropBoxPath);
            Assert.Equal("4711", loaded.EloFolderId);
            // Direction and EndpointType are never set, so these are the values a loaded action
            // has when they are not given.
            Assert.Equal(DropBoxSyncDirection.DropBoxToELO, loaded.Direction);
            Assert.Equal(DropBoxSyncEndpoint.ELO, loaded.EndpointType);
            Assert.Equal("erp", loaded.SyncDataSource);
        }
    }
}
