/*
 * Lets the user sign in to Microsoft Entra, choose an existing application registration or name a
 * new one, and edit its audience, redirect URIs and API permissions before pushing them through
 * AzureApplicationManager. DataSource supplies the AzureClientSecret whose tenant, id and name
 * seed the editors. Either LoginAsync or InitializeConnectedAsync supplies the manager and the
 * application list, and loading fills two BindingLists bound to the grids. Template checkboxes
 * switch whole groups of permissions. Each save is diffed against a baseline snapshot for a
 * confirmation prompt, then staged so OnDialogClose can copy the id, name, tenant and JSON into
 * the secret.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using Microsoft.Identity.Client;
using Belveza.Azure.AppRegistration;
using Belveza.Forms.Attributes;
using Microsoft.Identity.Client.Extensibility;
using System.Threading.Tasks;
using System.Text;
using Newtonsoft.Json;

namespace Belveza.Ftp4Elo.Configuration.Security
{
    public sealed class AzureApplicationRegistrationControl : XtraUserControl, IModalDialogControl
    {
        /// <summary>
        /// Client id passed to PublicClientApplicationBuilder for the interactive sign-in. The
        /// token it obtains is the one handed to AzureApplicationManager.
        /// </summary>
        internal const string ManagementClientId = "14d82eec-204b-4c2f-b7e8-296a70dab67e";
        private readonly TextEdit m_tenant;
        private readonly SimpleButton m_login;
        private readonly LabelControl m_loginStatus;
        private readonly RadioGroup m_mode;
        private readonly LookUpEdit m_applications;
        private readonly TextEdit m_newName;
        private readonly RadioGroup m_audience;
        private readonly SimpleButton m_sync;
        private readonly PanelControl m_templatesPanel;
        private readonly GridControl m_redirectGrid;
        private readonly GridView m_redirectView;
        private readonly GridControl m_permissionGrid;
        private readonly GridView m_permissionView;
        /// <summary>
        /// Both lists are bound as grid data sources and are refilled in place through Replace, so
        /// the grids keep the same list instances.
        /// </summary>
        private readonly BindingList<AzureRedirectUri> m_redirects = new BindingList<AzureRedirectUri>();
        private readonly BindingList<AzurePermissionInfo> m_permissions = new BindingList<AzurePermissionInfo>();
        /// <summary>
        /// Keyed by template name from AzurePermissionTemplates.Templates; UpdateTemplateStates
        /// walks this dictionary to recompute every check.
        /// </summary>
        private readonly Dictionary<string, CheckEdit> m_templateChecks = new Dictionary<string, CheckEdit>();
        private readonly CheckEdit m_assignDelegated;
        private readonly CheckEdit m_assignApplication;
        /// <summary>
        /// Written back by OnDialogClose; stays null when DataSource is given anything other than
        /// an AzureClientSecret.
        /// </summary>
        private AzureClientSecret m_secret;
        private AzureApplicationManager m_manager;
        /// <summary>
        /// Set while UpdateTemplateStates assigns CheckState in code, so ApplyTemplate ignores
        /// those changes instead of re-applying templates in a loop.
        /// </summary>
        private bool m_updatingTemplates;
        /// <summary>
        /// Suppresses the lookup and mode change handlers while code sets the mode and selection
        /// itself; the code that sets it loads data explicitly.
        /// </summary>
        private bool m_initializing;
        /// <summary>
        /// Staged by a selection or a successful save; OnDialogClose prefers these over the
        /// lookup's current row.
        /// </summary>
        private string m_pendingApplicationId;
        private string m_pendingApplicationName;
        private string m_pendingTenantId;
        private string m_pendingExtendedInformationJson;
        private bool m_okEnabled;
        /// <summary>
        /// Stops a second background save from starting if OK is pressed again while one is
        /// running.
        /// </summary>
        private bool m_closeSaveInProgress;
        /// <summary>
        /// Becomes true only after SynchronizeAndCloseAsync has saved, so the OK close it raises
        /// passes straight to the copy step.
        /// </summary>
        private bool m_allowClose;
        /// <summary>
        /// Baseline captured after a load or save; ConfirmChanges diffs the edited state against
        /// it, comparing keys case-insensitively.
        /// </summary>
        private HashSet<string> m_originalPermissions = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private HashSet<string> m_originalRedirectUris = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private string m_originalApplicationName;
        private AzureApplicationAudience m_originalAudience;
        private bool m_originalApplicationExists;

        /// <summary>
        /// Editors are created before BuildUi because BuildUi places them. Handlers are attached
        /// afterwards, so the initial SelectedIndex set in BuildGeneral does not start a load.
        /// </summary>
        public AzureApplicationRegistrationControl()
        {
            m_tenant = new TextEdit();
            m_login = new SimpleButton { Text = "Interactive login...", Width = 150 };
            m_loginStatus = new LabelControl { Text = "Not connected" };
            m_mode = new RadioGroup();
            m_applications = new LookUpEdit();
            m_newName = new TextEdit();
            m_audience = new RadioGroup();
            m_sync = new SimpleButton { Text = "Create / synchronize changes", Width = 205 };
            m_templatesPanel = new PanelControl { Dock = DockStyle.Fill, AutoScroll = true };
            m_redirectGrid = new GridControl();
            m_redirectView = new GridView();
            m_permissionGrid = new GridControl();
            m_permissionView = new GridView();
            m_assignDelegated = new CheckEdit { Text = "Delegated permissions", Checked = true, Width = 190 };
            m_assignApplication = new CheckEdit { Text = "Application permissions", Checked = true, Width = 190 };
            MinimumSize = new Size(1050, 600);
            Dock = DockStyle.Fill;
            BuildUi();
            // Async lambdas. The awaited methods show their own errors in message boxes rather
            // than letting exceptions escape the event.
            m_login.Click += async (s, e) => await LoginAsync();
            m_sync.Click += async (s, e) => await SaveAsync();
            m_applications.EditValueChanged += async (s, e) => await LoadSelectedApplicationAsync();
            m_mode.SelectedIndexChanged += async (s, e) => await UpdateModeAsync();
        }

        /// <summary>
        /// Setting a value that is not an AzureClientSecret leaves m_secret null and the editors
        /// unchanged.
        /// </summary>
        public object DataSource
        {
            get { return m_secret; }
            set
            {
                m_secret = value as AzureClientSecret;
                if (m_secret != null)
                {
                    m_tenant.Text = m_secret.TenantId;
                    m_newName.Text = m_secret.ApplicationName;
                }
            }
        }

        public bool OkEnabled { get { return m_okEnabled; } }
        public event EventHandler OkEnabledChanged;
        /// <summary>
        /// Any result other than OK closes without saving. The first OK cancels the close (result
        /// None) and starts a background save. When that save succeeds, the form is closed again
        /// with OK, and that second pass reaches the copy step below.
        /// </summary>
        public bool OnDialogClose(ref DialogResult result)
        {
            if (result != DialogResult.OK) return true;
            if (!m_allowClose)
            {
                result = DialogResult.None;
                if (!m_closeSaveInProgress)
                {
                    m_closeSaveInProgress = true;
                    SynchronizeAndCloseAsync();
                }
                return false;
            }
            // Staged values win; the lookup's selected row is only the fallback for the id and
            // name.
            var selected = m_applications.GetSelectedDataRow() as AzureApplicationInfo;
            var id = string.IsNullOrWhiteSpace(m_pendingApplicationId) ? selected?.AppId : m_pendingApplicationId;
            var name = string.IsNullOrWhiteSpace(m_pendingApplicationName) ? selected?.DisplayName : m_pendingApplicationName;
            // Nothing staged or selected: keep the dialog open so a new application cannot be
            // confirmed before it exists.
            if (string.IsNullOrWhiteSpace(id))
            {
                XtraMessageBox.Show("Create/synchronize the new application before confirming the dialog.", "Azure");
                result = DialogResult.None;
                return false;
            }
            m_secret.ApplicationId = id;
            m_secret.ApplicationName = name;
            // The tenant from authentication takes precedence over whatever is typed in the tenant
            // box.
            m_secret.TenantId = !string.IsNullOrWhiteSpace(m_pendingTenantId) ? m_pendingTenantId : m_tenant.Text.Trim();
            // The JSON is only replaced when a save produced one, so the secret keeps its previous
            // value otherwise.
            if (!string.IsNullOrWhiteSpace(m_pendingExtendedInformationJson))
                m_secret.ExtendedInformationJson = m_pendingExtendedInformationJson;
            return true;
        }
        /// <summary>
        /// Started without awaiting from OnDialogClose. The user is still asked to confirm;
        /// showConfirmation only skips the success message. If the save is declined or fails, the
        /// dialog stays open and the finally block lets the next OK try again.
        /// </summary>
        private async void SynchronizeAndCloseAsync()
        {
            try
            {
                if (!await SaveAsync(showConfirmation: false, refreshApplications: false))
                    return;
                m_allowClose = true;
                var form = FindForm();
                if (form != null)
                {
                    form.DialogResult = DialogResult.OK;
                    form.Close();
                }
            }
            finally
            {
                m_closeSaveInProgress = false;
            }
        }

        /// <summary>
        /// Entry point when the caller already holds a manager and an application list: the tenant
        /// is locked and the login button hidden. m_initializing keeps the handlers quiet while the
        /// mode and EditValue are set here. A match found by id or name is loaded, baselined and
        /// staged. Otherwise create mode starts from the full catalogue with an empty baseline, so
        /// every enabled permission shows as added.
        /// </summary>
        public async Task InitializeConnectedAsync(AzureApplicationManager manager, AuthenticationResult authentication, IEnumerable<AzureApplicationInfo> applications)
        {
            if (manager == null) throw new ArgumentNullException("manager");
            m_initializing = true;
            try
            {
                m_manager = manager;
                // Tenant comes from the authentication result when given, otherwise from the
                // secret.
                m_pendingTenantId = authentication?.TenantId ?? m_secret?.TenantId;
                m_tenant.Text = m_pendingTenantId;
                m_tenant.Properties.ReadOnly = true;
                m_login.Visible = false;
                m_loginStatus.Text = "Connected: " + (authentication?.Account?.Username ?? m_pendingTenantId);
                var apps = (applications ?? Enumerable.Empty<AzureApplicationInfo>()).ToList();
                m_applications.Properties.DataSource = apps;
                var matching = FindApplication(apps, m_secret?.ApplicationId, m_secret?.ApplicationName);
                if (matching != null)
                {
                    m_mode.SelectedIndex = 0;
                    m_applications.EditValue = matching.Id;
                    await LoadApplicationAsync(matching);
                    CaptureBaseline(matching);
                    StageApplication(matching.AppId, matching.DisplayName);
                }
                else
                {
                    m_mode.SelectedIndex = 1;
                    m_newName.Text = m_secret?.ApplicationName;
                    m_redirects.Clear();
                    Replace(m_permissions, await m_manager.GetPermissionsAsync(null));
                    UpdateTemplateStates();
                    CaptureBaseline(null);
                    ClearStagedApplication();
                }
                ApplyModeState();
                RefreshOkEnabled();
            }
            finally { m_initializing = false; }
        }

        /// <summary>
        /// Three rows: a 72 px header with tenant and login, the tab pages filling the middle, and
        /// a 44 px action bar holding the sync button on the right.
        /// </summary>
        private void BuildUi()
        {
            var root = new TableLayoutPanel { Dock = DockStyle.Fill, Padding = new Padding(8), RowCount = 3, ColumnCount = 1 };
            root.RowStyles.Add(new RowStyle(SizeType.Absolute, 72)); root.RowStyles.Add(new RowStyle(SizeType.Percent, 100)); root.RowStyles.Add(new RowStyle(SizeType.Absolute, 44));
            var top = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 5, RowCount = 2 };
            top.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 110)); top.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 520)); top.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize)); top.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20)); top.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            top.Controls.Add(Label("Tenant ID/domain"), 0, 0); top.Controls.Add(m_tenant, 1, 0); top.Controls.Add(m_login, 2, 0); top.Controls.Add(m_loginStatus, 4, 0);
            // The hint label sits in row 1 and spans all five header columns.
            top.Controls.Add(Label("Login requires Application.ReadWrite.All and Directory.Read.All delegated permissions."), 0, 1); top.SetColumnSpan(top.GetControlFromPosition(0, 1), 5);
            root.Controls.Add(top, 0, 0);
            var tabs = new DevExpress.XtraTab.XtraTabControl { Dock = DockStyle.Fill };
            var general = new DevExpress.XtraTab.XtraTabPage { Text = "Application" };
            var templates = new DevExpress.XtraTab.XtraTabPage { Text = "Right templates" };
            var redirects = new DevExpress.XtraTab.XtraTabPage { Text = "Redirect URIs" };
            var permissions = new DevExpress.XtraTab.XtraTabPage { Text = "All permissions" };
            tabs.TabPages.AddRange(new[] { general, templates, redirects, permissions });
            BuildGeneral(general); BuildTemplates(templates); BuildRedirects(redirects); BuildPermissions(permissions);
            root.Controls.Add(tabs, 0, 1);
            var actions = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.RightToLeft }; actions.Controls.Add(m_sync);
            root.Controls.Add(actions, 0, 2);
            Controls.Add(root);
        }

        /// <summary>
        /// Radio values 0 and 1 line up with the SelectedIndex checks used everywhere (0 =
        /// existing, 1 = create). ValueMember is "Id", so EditValue holds the object id, not AppId;
        /// that is why code assigns matching.Id or result.ObjectId to it.
        /// </summary>
        private void BuildGeneral(Control page)
        {
            m_mode.Properties.Items.Add(new RadioGroupItem(0, "Use existing application"));
            m_mode.Properties.Items.Add(new RadioGroupItem(1, "Create new application"));
            m_mode.SelectedIndex = 0;
            m_applications.Properties.DisplayMember = "DisplayName";
            m_applications.Properties.ValueMember = "Id";
            m_applications.Properties.Columns.Add(new LookUpColumnInfo("DisplayName", "Application", 260));
            m_applications.Properties.Columns.Add(new LookUpColumnInfo("AppId", "Application ID", 270));
            m_applications.Properties.PopupWidth = 600;
            m_audience.Properties.Items.Add(new RadioGroupItem(AzureApplicationAudience.Internal, "Internal (this tenant)"));
            m_audience.Properties.Items.Add(new RadioGroupItem(AzureApplicationAudience.External, "External (other tenants may use it)"));
            m_audience.EditValue = AzureApplicationAudience.Internal;
            var table = FormTable(); AddRow(table, 0, "Operation", m_mode); AddRow(table, 1, "Existing application", m_applications);
            AddRow(table, 2, "Application name", m_newName); AddRow(table, 3, "Audience", m_audience); page.Controls.Add(table);
        }

        /// <summary>
        /// One tri-state check per template. AllowGrayed lets UpdateTemplateStates show a partially
        /// enabled template as Indeterminate. Each handler captures its own loop variable, so it
        /// applies the right template.
        /// </summary>
        private void BuildTemplates(Control page)
        {
            var flow = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true, FlowDirection = FlowDirection.TopDown, WrapContents = false, Padding = new Padding(12) };
            var mode = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.LeftToRight };
            mode.Controls.Add(new LabelControl { Text = "Assign template rights as:", AutoSizeMode = LabelAutoSizeMode.None, Width = 170 });
            mode.Controls.Add(m_assignDelegated); mode.Controls.Add(m_assignApplication);
            flow.Controls.Add(mode);
            foreach (var name in AzurePermissionTemplates.Templates.Keys)
            {
                var check = new CheckEdit { Text = name, Width = 500 };
                check.Properties.AllowGrayed = true;
                check.CheckStateChanged += (s, e) => ApplyTemplate(name, check.CheckState);
                m_templateChecks[name] = check; flow.Controls.Add(check);
            }
            m_templatesPanel.Controls.Add(flow); page.Controls.Add(m_templatesPanel);
        }

        /// <summary>
        /// The new-item row at the bottom is how URIs are added. Platform is limited to three combo
        /// values, and the Delete key removes the focused row through DeleteRow.
        /// </summary>
        private void BuildRedirects(Control page)
        {
            m_redirectGrid.Dock = DockStyle.Fill; m_redirectGrid.MainView = m_redirectView; m_redirectGrid.DataSource = m_redirects;
            m_redirectView.OptionsView.NewItemRowPosition = NewItemRowPosition.Bottom;
            m_redirectView.OptionsView.ShowGroupPanel = false;
            var platform = new RepositoryItemComboBox(); platform.Items.AddRange(new object[]{"Web", "SPA", "Public client"});
            m_redirectGrid.RepositoryItems.Add(platform);
            m_redirectView.Columns.AddVisible("Platform", "Platform").ColumnEdit = platform;
            m_redirectView.Columns.AddVisible("Uri", "Redirect URI");
            m_redirectView.KeyDown += DeleteRow; page.Controls.Add(m_redirectGrid);
        }

        /// <summary>
        /// Grouped on Enabled in descending order, so the enabled group is listed first. Only the
        /// Enabled column is editable, and every edit recomputes the template checks.
        /// </summary>
        private void BuildPermissions(Control page)
        {
            m_permissionGrid.Dock = DockStyle.Fill; m_permissionGrid.MainView = m_permissionView; m_permissionGrid.DataSource = m_permissions;
            m_permissionView.OptionsView.ShowGroupPanel = true;
            m_permissionView.OptionsView.ShowAutoFilterRow = true;
            m_permissionView.OptionsView.ShowGroupedColumns = true;
            m_permissionView.OptionsBehavior.Editable = true;
            m_permissionView.OptionsBehavior.AutoExpandAllGroups = true;
            var enabledColumn = m_permissionView.Columns.AddVisible("Enabled", "Enabled");
            enabledColumn.GroupIndex = 0;
            enabledColumn.SortOrder = DevExpress.Data.ColumnSortOrder.Descending;
            m_permissionView.Columns.AddVisible("ResourceName", "Resource").OptionsColumn.AllowEdit = false;
            m_permissionView.Columns.AddVisible("Name", "Permission").OptionsColumn.AllowEdit = false;
            m_permissionView.Columns.AddVisible("Kind", "Application / Delegated").OptionsColumn.AllowEdit = false;
            m_permissionView.CellValueChanged += (s, e) => UpdateTemplateStates(); page.Controls.Add(m_permissionGrid);
        }

        /// <summary>
        /// A blank tenant box uses the "organizations" authority. After sign-in, any previous
        /// manager is disposed and replaced. The token's tenant overwrites both the text box and
        /// the secret. The application list is reloaded, and a row whose AppId equals the secret's
        /// is selected, which triggers LoadSelectedApplicationAsync in existing mode. In create
        /// mode the catalogue is reloaded instead.
        /// </summary>
        private async Task LoginAsync()
        {
            try
            {
                SetBusy(true, "Opening Microsoft login...");
                var tenant = string.IsNullOrWhiteSpace(m_tenant.Text) ? "organizations" : m_tenant.Text.Trim();
                var app = PublicClientApplicationBuilder.Create(ManagementClientId).WithAuthority(AzureCloudInstance.AzurePublic, tenant, true).WithRedirectUri("http://localhost").Build();
                var result = await app.AcquireTokenInteractive(new[] { "Application.ReadWrite.All", "Directory.Read.All" })
                    .WithPrompt(Prompt.SelectAccount)
                    .WithCustomWebUi(new WebView2CustomWebUi())
                    .ExecuteAsync();
                m_manager?.Dispose(); m_manager = new AzureApplicationManager(result.AccessToken);
                m_tenant.Text = result.TenantId; m_secret.TenantId = result.TenantId;
                m_loginStatus.Text = "Connected: " + (result.Account?.Username ?? result.TenantId);
                var apps = await m_manager.GetApplicationsAsync();
                m_applications.Properties.DataSource = apps;
                // Matches on AppId only, unlike FindApplication, which also tries object id and
                // name.
                var matching = apps.FirstOrDefault(i => string.Equals(i.AppId, m_secret.ApplicationId, StringComparison.OrdinalIgnoreCase));
                if (matching != null) m_applications.EditValue = matching.Id;
                if (m_mode.SelectedIndex == 1) await UpdateModeAsync();
            }
            catch (Exception ex) { XtraMessageBox.Show("Interactive Azure login failed:\r\n" + ex.Message, "Azure", MessageBoxButtons.OK, MessageBoxIcon.Error); }
            finally { SetBusy(false); }
        }

        /// <summary>
        /// Skipped during programmatic updates, before any sign-in, and in create mode. On success
        /// the loaded application becomes both the baseline and the staged result.
        /// </summary>
        private async Task LoadSelectedApplicationAsync()
        {
            if (m_initializing || m_manager == null || m_mode.SelectedIndex != 0) return;
            var app = m_applications.GetSelectedDataRow() as AzureApplicationInfo; if (app == null) return;
            SetBusy(true, "Loading application...");
            try { await LoadApplicationAsync(app); CaptureBaseline(app); StageApplication(app.AppId, app.DisplayName); }
            catch (Exception ex) { XtraMessageBox.Show("Could not load application details:\r\n" + ex.Message); }
            finally { SetBusy(false); RefreshOkEnabled(); }
        }

        /// <summary>
        /// The audience is Internal only when SignInAudience equals "AzureADMyOrg" (any case);
        /// every other value, including null, maps to External. Exceptions are left to the callers.
        /// </summary>
        private async Task LoadApplicationAsync(AzureApplicationInfo app)
        {
            m_newName.Text = app.DisplayName;
            m_audience.EditValue = string.Equals(app.SignInAudience, "AzureADMyOrg", StringComparison.OrdinalIgnoreCase) ? AzureApplicationAudience.Internal : AzureApplicationAudience.External;
            Replace(m_permissions, await m_manager.GetPermissionsAsync(app));
            Replace(m_redirects, m_manager.GetRedirectUris(app));
            UpdateTemplateStates();
        }

        /// <summary>
        /// Overload used by the sync button: it shows the success message and reloads the
        /// application list.
        /// </summary>
        private Task SaveAsync() => SaveAsync(showConfirmation: true, refreshApplications: true);
        /// <summary>
        /// Returns true only when the manager saved. CommitGrids runs first so a cell still being
        /// edited is included. A null ObjectId (create mode) asks the manager to create.
        /// ConfirmChanges runs before any busy state, so a declined prompt sends nothing.
        /// </summary>
        private async Task<bool> SaveAsync(bool showConfirmation, bool refreshApplications)
        {
            if (m_manager == null) { XtraMessageBox.Show("Sign in interactively first."); return false; }
            CommitGrids();
            var selected = m_applications.GetSelectedDataRow() as AzureApplicationInfo;
            if (m_mode.SelectedIndex == 0 && selected == null) { XtraMessageBox.Show("Select an existing application."); return false; }
            var update = new AzureApplicationUpdate
            {
                ObjectId = m_mode.SelectedIndex == 0 ? selected.Id : null,
                DisplayName = m_newName.Text.Trim(),
                Audience = (AzureApplicationAudience)m_audience.EditValue,
                Permissions = m_permissions.ToList(),
                RedirectUris = m_redirects.ToList()
            };
            if (!ConfirmChanges(update)) return false;
            try
            {
                SetBusy(true, "Synchronizing application...");
                var result = await m_manager.SaveAsync(update);
                // Extended information records the saved object id, the audience name, the
                // redirect list and the UTC sync time as indented JSON for the secret.
                var extendedInformation = JsonConvert.SerializeObject(new {
                    ObjectId = result.ObjectId,
                    Audience = update.Audience.ToString(),
                    RedirectUris = update.RedirectUris,
                    LastSynchronizedUtc = DateTime.UtcNow
                }, Formatting.Indented);
                StageApplication(result.ApplicationId, result.DisplayName, extendedInformation);
                if (showConfirmation) XtraMessageBox.Show((result.Created ? "Created" : "Updated") + " application " + result.DisplayName + ".", "Azure", MessageBoxButtons.OK, MessageBoxIcon.Information);
                // m_initializing stops the mode and EditValue assignments below from re-entering
                // the load handlers while the list is refreshed and the saved application
                // reselected.
                if (refreshApplications)
                {
                    m_initializing = true;
                    try
                    {
                        m_mode.SelectedIndex = 0;
                        var apps = await m_manager.GetApplicationsAsync();
                        m_applications.Properties.DataSource = apps;
                        m_applications.EditValue = result.ObjectId;
                        ApplyModeState();
                    }
                    finally { m_initializing = false; }
                }
                // The just-saved state becomes the new baseline, so the next prompt lists only
                // edits made after this save.
                CaptureBaseline(update, result.DisplayName);
                RefreshOkEnabled();
                return true;
            }
            catch (Exception ex) { XtraMessageBox.Show("Could not synchronize application:\r\n" + ex.Message, "Azure", MessageBoxButtons.OK, MessageBoxIcon.Error); }
            finally { SetBusy(false); }
            return false;
        }

        /// <summary>
        /// Builds the prompt from set differences against the baseline. Example: baseline {R|1,
        /// R|2} and enabled {R|2, S|7} give "enable S|7" and "disable R|1", each shown through
        /// PermissionCaption. Redirect rows with a blank Uri are ignored. Returns true only if the
        /// user answers Yes.
        /// </summary>
        private bool ConfirmChanges(AzureApplicationUpdate update)
        {
            var selected = update.Permissions.Where(i => i.Enabled).Select(PermissionKey).ToHashSet(StringComparer.OrdinalIgnoreCase);
            var selectedRedirects = update.RedirectUris.Where(i => !string.IsNullOrWhiteSpace(i.Uri)).Select(RedirectKey).ToHashSet(StringComparer.OrdinalIgnoreCase);
            var added = selected.Except(m_originalPermissions).Select(PermissionCaption).OrderBy(i => i).ToList();
            var removed = m_originalPermissions.Except(selected).Select(PermissionCaption).OrderBy(i => i).ToList();
            var addedRedirects = selectedRedirects.Except(m_originalRedirectUris).OrderBy(i => i).ToList();
            var removedRedirects = m_originalRedirectUris.Except(selectedRedirects).OrderBy(i => i).ToList();
            var text = new StringBuilder();
            // The heading follows whether the baseline had an application, not the current mode
            // radio.
            text.AppendLine(m_originalApplicationExists ? "Update existing Microsoft Entra application" : "Create new Microsoft Entra application");
            text.AppendLine(); text.AppendLine("Application name: " + update.DisplayName);
            if (m_originalApplicationExists && !string.Equals(m_originalApplicationName, update.DisplayName, StringComparison.Ordinal)) text.AppendLine("  Previous name: " + m_originalApplicationName);
            text.AppendLine("Audience: " + update.Audience + (m_originalApplicationExists && update.Audience != m_originalAudience ? " (previously " + m_originalAudience + ")" : string.Empty));
            AppendChanges(text, "Permissions to enable", added); AppendChanges(text, "Permissions to disable", removed);
            AppendChanges(text, "Redirect URIs to add", addedRedirects); AppendChanges(text, "Redirect URIs to remove", removedRedirects);
            // In create mode the baseline name is null, so the name comparison fails and this note
            // never appears there.
            if (added.Count + removed.Count + addedRedirects.Count + removedRedirects.Count == 0 && string.Equals(m_originalApplicationName, update.DisplayName, StringComparison.Ordinal) && update.Audience == m_originalAudience) text.AppendLine("\r\nNo configuration differences were detected; the application will still be synchronized.");
            text.AppendLine("\r\nApply these changes to Microsoft 365?");
            return XtraMessageBox.Show(this, text.ToString(), "Confirm Microsoft Entra application changes", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        /// <summary>
        /// An empty list adds nothing, not even its heading.
        /// </summary>
        private static void AppendChanges(StringBuilder text, string heading, IList<string> values)
        {
            if (values.Count == 0) return;
            text.AppendLine(); text.AppendLine(heading + ":");
            foreach (var value in values) text.AppendLine("  • " + value);
        }

        /// <summary>
        /// Reads the audience from the editor, so it must run after LoadApplicationAsync has set
        /// it. Passing null records a baseline with no existing application and no name.
        /// </summary>
        private void CaptureBaseline(AzureApplicationInfo application)
        {
            m_originalApplicationExists = application != null;
            m_originalApplicationName = application?.DisplayName;
            m_originalAudience = (AzureApplicationAudience)m_audience.EditValue;
            m_originalPermissions = new HashSet<string>(m_permissions.Where(i => i.Enabled).Select(PermissionKey), StringComparer.OrdinalIgnoreCase);
            m_originalRedirectUris = new HashSet<string>(m_redirects.Where(i => !string.IsNullOrWhiteSpace(i.Uri)).Select(RedirectKey), StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The save's own update is the source here, not the editors, and the application now
        /// always counts as existing.
        /// </summary>
        private void CaptureBaseline(AzureApplicationUpdate update, string displayName)
        {
            m_originalApplicationExists = true;
            m_originalApplicationName = displayName;
            m_originalAudience = update.Audience;
            m_originalPermissions = new HashSet<string>(update.Permissions.Where(i => i.Enabled).Select(PermissionKey), StringComparer.OrdinalIgnoreCase);
            m_originalRedirectUris = new HashSet<string>(update.RedirectUris.Where(i => !string.IsNullOrWhiteSpace(i.Uri)).Select(RedirectKey), StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Resource app id and permission id joined by "|", e.g. "R|P"; the sets holding these keys
        /// ignore case.
        /// </summary>
        private static string PermissionKey(AzurePermissionInfo permission)
        {
            return permission.ResourceAppId + "|" + permission.PermissionId;
        }

        /// <summary>
        /// Falls back to the raw key when no permission in m_permissions currently has that key.
        /// </summary>
        private string PermissionCaption(string key)
        {
            var permission = m_permissions.FirstOrDefault(i => string.Equals(PermissionKey(i), key, StringComparison.OrdinalIgnoreCase));
            return permission == null ? key : permission.ResourceName + " / " + permission.Name + " (" + permission.Kind + ")";
        }

        /// <summary>
        /// Platform plus trimmed URI. The same URI on two platforms gives two keys, and a URI with
        /// surrounding spaces matches its trimmed form.
        /// </summary>
        private static string RedirectKey(AzureRedirectUri redirect)
        {
            return redirect.Platform + ": " + redirect.Uri.Trim();
        }

        /// <summary>
        /// Grayed clicks and code-driven state changes are ignored. The template enables or
        /// disables permissions whose Name is in its list, whose resource matches TemplateResource,
        /// and whose kind is ticked. Example: with only Delegated ticked, checking a template that
        /// also has application matches enables only the delegated ones, and UpdateTemplateStates
        /// then shows the check as Indeterminate.
        /// </summary>
        private void ApplyTemplate(string name, CheckState state)
        {
            if (m_updatingTemplates || state == CheckState.Indeterminate)
                return;
            if (!m_assignDelegated.Checked && !m_assignApplication.Checked)
            {
                XtraMessageBox.Show("Select Delegated permissions, Application permissions, or both.");
                return;
            }
            var enable = state == CheckState.Checked;
            var resource = TemplateResource(name);
            var names = new HashSet<string>(AzurePermissionTemplates.Templates[name], StringComparer.OrdinalIgnoreCase);
            foreach (var permission in m_permissions.Where(i => names.Contains(i.Name) && (resource == null || i.ResourceAppId == resource) && PermissionKindSelected(i.Kind)))
                permission.Enabled = enable;
            // Enabled was changed on the items directly, outside the grid, so the view must
            // re-read the data.
            m_permissionView.RefreshData();
            UpdateTemplateStates();
        }

        /// <summary>
        /// Case-insensitive substring test on the Kind's text, so a kind is accepted when its
        /// ticked label word appears anywhere in it.
        /// </summary>
        private bool PermissionKindSelected(object kind)
        {
            var text = Convert.ToString(kind);
            if (m_assignDelegated.Checked && text.IndexOf("Delegated", StringComparison.OrdinalIgnoreCase) >= 0)
                return true;
            return m_assignApplication.Checked && text.IndexOf("Application", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// Counts matches by name and resource regardless of kind. Zero enabled (or no matches)
        /// gives Unchecked, all enabled gives Checked, and anything between gives Indeterminate;
        /// e.g. 2 of 4 enabled is Indeterminate.
        /// </summary>
        private void UpdateTemplateStates()
        {
            m_updatingTemplates = true;
            try
            {
                foreach (var tuple in m_templateChecks)
                {
                    var resource = TemplateResource(tuple.Key);
                    var names = new HashSet<string>(AzurePermissionTemplates.Templates[tuple.Key], StringComparer.OrdinalIgnoreCase);
                    var matches = m_permissions.Where(i => names.Contains(i.Name) && (resource == null || i.ResourceAppId == resource)).ToList();
                    var enabled = matches.Count(i => i.Enabled);
                    tuple.Value.CheckState = enabled == 0 ? CheckState.Unchecked : (enabled == matches.Count && matches.Count > 0 ? CheckState.Checked : CheckState.Indeterminate);
                }
            }
            finally { m_updatingTemplates = false; }
        }

        /// <summary>
        /// Names starting with "Exchange" map to the first id and names ending with "CSOM" to the
        /// second; all others map to the third. The prefix test wins if both apply.
        /// </summary>
        private static string TemplateResource(string name)
        {
            return name.StartsWith("Exchange", StringComparison.OrdinalIgnoreCase) ? "00000002-0000-0ff1-ce00-000000000000" : (name.EndsWith("CSOM", StringComparison.OrdinalIgnoreCase) ? "00000003-0000-0ff1-ce00-000000000000" : "00000003-0000-0000-c000-000000000000");
        }

        /// <summary>
        /// Switching to existing mode clears the staged result and reloads the selected
        /// application. Switching to create mode clears staging and redirects, then loads the full
        /// catalogue with an empty baseline. Without a manager both lists are simply emptied.
        /// </summary>
        private async Task UpdateModeAsync()
        {
            if (m_initializing) return;
            var create = m_mode.SelectedIndex == 1;
            ApplyModeState();
            if (!create)
            {
                ClearStagedApplication();
                await LoadSelectedApplicationAsync();
                RefreshOkEnabled();
                return;
            }
            ClearStagedApplication();
            m_redirects.Clear();
            if (m_manager == null) { m_permissions.Clear(); UpdateTemplateStates(); return; }
            try { SetBusy(true, "Loading permission catalogue..."); Replace(m_permissions, await m_manager.GetPermissionsAsync(null)); UpdateTemplateStates(); CaptureBaseline(null); }
            catch (Exception ex) { XtraMessageBox.Show("Could not load permission catalogue:\r\n" + ex.Message); }
            finally { SetBusy(false); RefreshOkEnabled(); }
        }

        /// <summary>
        /// The lookup is usable only in existing mode. The name box is editable in create mode, or
        /// once an existing application is selected so it can be renamed.
        /// </summary>
        private void ApplyModeState()
        {
            var create = m_mode.SelectedIndex == 1;
            m_applications.Enabled = !create;
            m_newName.Enabled = create || m_applications.EditValue != null;
        }

        /// <summary>
        /// The id is tried first against AppId or object Id, trimmed and case-insensitive, then the
        /// display name. The first match wins, and null is returned when neither matches.
        /// </summary>
        private static AzureApplicationInfo FindApplication(IEnumerable<AzureApplicationInfo> applications, string applicationId, string applicationName)
        {
            var values = (applications ?? Enumerable.Empty<AzureApplicationInfo>()).ToList();
            AzureApplicationInfo result = null;
            if (!string.IsNullOrWhiteSpace(applicationId))
                result = values.FirstOrDefault(i => string.Equals(i.AppId, applicationId.Trim(), StringComparison.OrdinalIgnoreCase) || string.Equals(i.Id, applicationId.Trim(), StringComparison.OrdinalIgnoreCase));
            if (result == null && !string.IsNullOrWhiteSpace(applicationName))
                result = values.FirstOrDefault(i => string.Equals(i.DisplayName, applicationName.Trim(), StringComparison.OrdinalIgnoreCase));
            return result;
        }

        /// <summary>
        /// A null extendedInformation keeps any JSON already staged instead of clearing it.
        /// </summary>
        private void StageApplication(string applicationId, string applicationName, string extendedInformation = null)
        {
            m_pendingApplicationId = applicationId;
            m_pendingApplicationName = applicationName;
            if (extendedInformation != null) m_pendingExtendedInformationJson = extendedInformation;
            RefreshOkEnabled();
        }

        /// <summary>
        /// Does not raise OkEnabledChanged; callers follow it with RefreshOkEnabled.
        /// </summary>
        private void ClearStagedApplication()
        {
            m_pendingApplicationId = null;
            m_pendingApplicationName = null;
            m_pendingExtendedInformationJson = null;
        }

        /// <summary>
        /// OK is allowed with a staged id, or in existing mode with a selected row that has an
        /// AppId. The event fires only when the value actually flips.
        /// </summary>
        private void RefreshOkEnabled()
        {
            var selected = m_applications.GetSelectedDataRow() as AzureApplicationInfo;
            var enabled = !string.IsNullOrWhiteSpace(m_pendingApplicationId) ||
                (m_mode.SelectedIndex == 0 && selected != null && !string.IsNullOrWhiteSpace(selected.AppId));
            if (m_okEnabled == enabled) return;
            m_okEnabled = enabled;
            OkEnabledChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// PostEditor pushes the open cell editor's value and UpdateCurrentRow commits the focused
        /// row, including a row being added, into the bound list.
        /// </summary>
        private void CommitGrids()
        {
            m_redirectView.PostEditor(); m_redirectView.UpdateCurrentRow();
            m_permissionView.PostEditor(); m_permissionView.UpdateCurrentRow();
        }

        /// <summary>
        /// Negative handles belong to the new-item row and group rows, so only real data rows are
        /// deleted.
        /// </summary>
        private void DeleteRow(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete && m_redirectView.FocusedRowHandle >= 0)
            {
                m_redirectView.DeleteRow(m_redirectView.FocusedRowHandle);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Busy disables both the login and sync buttons. Clearing busy without text leaves the
        /// status label showing its last message, such as "Connected: ...".
        /// </summary>
        private void SetBusy(bool busy, string text = null)
        {
            m_login.Enabled = m_sync.Enabled = !busy; Cursor = busy ? Cursors.WaitCursor : Cursors.Default;
            if (!string.IsNullOrEmpty(text)) m_loginStatus.Text = text;
        }

        /// <summary>
        /// Per-item notifications are muted while refilling, then one ResetBindings makes the grid
        /// refresh once.
        /// </summary>
        private static void Replace<T>(BindingList<T> list, IEnumerable<T> values)
        {
            list.RaiseListChangedEvents = false; list.Clear();
            foreach (var value in values) list.Add(value);
            list.RaiseListChangedEvents = true; list.ResetBindings();
        }

        private static LabelControl Label(string text)
        {
            return new LabelControl { Text = text, Dock = DockStyle.Fill, AutoSizeMode = LabelAutoSizeMode.Horizontal };
        }

        private static TableLayoutPanel FormTable()
        {
            var table = new TableLayoutPanel { Dock = DockStyle.Top, AutoSize = true, Padding = new Padding(14), ColumnCount = 2 };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 180));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            return table;
        }

        /// <summary>
        /// Each call appends a 48 px row style, so rows must be added in index order for the styles
        /// to line up with the rows.
        /// </summary>
        private static void AddRow(TableLayoutPanel table, int row, string caption, Control editor)
        {
            editor.Dock = DockStyle.Fill;
            table.RowStyles.Add(new RowStyle(SizeType.Absolute, 48));
            table.Controls.Add(Label(caption), 0, row);
            table.Controls.Add(editor, 1, row);
        }
    }
}
