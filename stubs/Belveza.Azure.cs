// Stand-in for the maker's libraries Belveza.Azure.* (not obtainable). Microsoft Graph and Entra sign-in are services
// and are not rebuilt: GraphHelper serves a tenant described in a local JSON file named by GraphHelper.TenantFile
// (default: the environment variable BELVEZA_AZURE_TENANT_FILE) and refuses credentials that the file does not hold.
// No network call is made.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Azure.Core;
using Newtonsoft.Json;

namespace Belveza.Azure.Common
{
    /// <summary>An Entra application with its client secret.</summary>
    public class AzureADAppConfig
    {
        public string TenantId { get; set; }
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }

        public string[] GetAllScopes()
        {
            return new[] { "https://graph.microsoft.com/.default" };
        }
    }
}

namespace Belveza.Azure.Graph
{
    using Belveza.Azure.Common;

    public class GraphUser
    {
        public string Id { get; set; }
        public string DisplayName { get; set; }
        public string Mail { get; set; }
        public string UserPrincipalName { get; set; }
        public bool Guest { get; set; }
    }

    public class GraphGroup
    {
        public string Id { get; set; }
        public string DisplayName { get; set; }
        public string Mail { get; set; }
        public bool MailEnabled { get; set; }
        public bool SecurityEnabled { get; set; }
        public List<string> GroupTypes { get; set; } = new List<string>();
        /// <summary>Members by user id, mail or nested group mail.</summary>
        public List<string> Members { get; set; } = new List<string>();
    }

    public class GraphSite
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string WebUrl { get; set; }
    }

    /// <summary>An application registration of the tenant, the credentials it accepts, its permissions and redirect URIs.</summary>
    public class GraphApplication
    {
        public string Id { get; set; }
        public string AppId { get; set; }
        public string DisplayName { get; set; }
        public string SignInAudience { get; set; } = "AzureADMyOrg";
        public string ClientSecret { get; set; }
        public string CertificateThumbprint { get; set; }
        /// <summary>Granted permissions as "resourceAppId|permissionId".</summary>
        public List<string> Permissions { get; set; } = new List<string>();
        public List<Belveza.Azure.AppRegistration.AzureRedirectUri> RedirectUris { get; set; } = new List<Belveza.Azure.AppRegistration.AzureRedirectUri>();
    }

    /// <summary>The tenant file's content.</summary>
    public class GraphTenant
    {
        public string TenantId { get; set; }
        public List<string> Domains { get; set; } = new List<string>();
        public List<GraphUser> Users { get; set; } = new List<GraphUser>();
        public List<GraphGroup> Groups { get; set; } = new List<GraphGroup>();
        public List<GraphSite> Sites { get; set; } = new List<GraphSite>();
        public Dictionary<string, List<string>> MailFolders { get; set; } = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
        public List<GraphApplication> Applications { get; set; } = new List<GraphApplication>();
        /// <summary>The permissions applications may be granted.</summary>
        public List<Belveza.Azure.AppRegistration.AzurePermissionInfo> PermissionCatalogue { get; set; } = new List<Belveza.Azure.AppRegistration.AzurePermissionInfo>();

        public static GraphTenant Load(string file)
        {
            if (string.IsNullOrEmpty(file) || !File.Exists(file))
                throw new InvalidOperationException("No tenant file is configured (GraphHelper.TenantFile).");
            return JsonConvert.DeserializeObject<GraphTenant>(File.ReadAllText(file));
        }

        public void Save(string file)
        {
            File.WriteAllText(file, JsonConvert.SerializeObject(this, Formatting.Indented));
        }
    }

    public class GraphHelper
    {
        public static string TenantFile { get; set; } = Environment.GetEnvironmentVariable("BELVEZA_AZURE_TENANT_FILE");

        private GraphTenant m_tenant;

        public void Initialize(AzureADAppConfig config)
        {
            GraphTenant tenant = GraphTenant.Load(TenantFile);
            Check(tenant, config.TenantId, config.ClientId, app => !string.IsNullOrEmpty(app.ClientSecret) && app.ClientSecret == config.ClientSecret);
            m_tenant = tenant;
        }

        /// <summary>Signs in with a certificate credential (Azure.Identity's ClientCertificateCredential).</summary>
        public void Initialize(TokenCredential credential, string[] scopes)
        {
            GraphTenant tenant = GraphTenant.Load(TenantFile);
            var certificate = Read(Read(credential, "ClientCertificateProvider"), "Certificate") as X509Certificate2;
            Check(tenant, Read(credential, "TenantId") as string, Read(credential, "ClientId") as string,
                app => certificate != null && string.Equals(app.CertificateThumbprint, certificate.Thumbprint, StringComparison.OrdinalIgnoreCase));
            m_tenant = tenant;
        }

        private static object Read(object source, string property)
        {
            return source?.GetType().GetProperty(property, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.GetValue(source);
        }

        private static void Check(GraphTenant tenant, string tenantId, string clientId, Func<GraphApplication, bool> accepts)
        {
            GraphApplication app = tenant.Applications.FirstOrDefault(a => string.Equals(a.AppId, clientId, StringComparison.OrdinalIgnoreCase));
            if (!string.Equals(tenant.TenantId, tenantId, StringComparison.OrdinalIgnoreCase) || app == null || !accepts(app))
                throw new UnauthorizedAccessException("The tenant refuses the credentials of application " + clientId + ".");
        }

        private GraphTenant Tenant
        {
            get { return m_tenant ?? throw new InvalidOperationException("GraphHelper is not initialized."); }
        }

        public Task<string[]> GetDomainNames()
        {
            return Task.FromResult(Tenant.Domains.ToArray());
        }

        public Task<List<GraphUser>> GetUsers(bool includeGuests)
        {
            return Task.FromResult(Tenant.Users.Where(u => includeGuests || !u.Guest).ToList());
        }

        /// <summary>Invites a guest; the tenant file records the new user.</summary>
        public Task<GraphUser> InviteUser(string mail, string displayName)
        {
            var user = new GraphUser { Id = Guid.NewGuid().ToString(), Mail = mail, DisplayName = displayName, UserPrincipalName = mail, Guest = true };
            Tenant.Users.Add(user);
            Tenant.Save(TenantFile);
            return Task.FromResult(user);
        }

        public Task<List<string>> GetMailFolders(string mail)
        {
            if (!Tenant.MailFolders.TryGetValue(mail, out List<string> folders))
                throw new InvalidOperationException("Mailbox " + mail + " not found.");
            return Task.FromResult(folders);
        }

        public Task<List<GraphSite>> GetSharepointSites(string search)
        {
            return Task.FromResult(Tenant.Sites.Where(s => string.IsNullOrEmpty(search) || (s.DisplayName ?? s.Name ?? "").IndexOf(search, StringComparison.OrdinalIgnoreCase) >= 0).ToList());
        }

        /// <summary>The group by mail address, display name or id; null when there is none.</summary>
        public Task<GraphGroup> GetGroup(string group)
        {
            return Task.FromResult(FindGroup(group));
        }

        private GraphGroup FindGroup(string group)
        {
            return Tenant.Groups.FirstOrDefault(g => new[] { g.Mail, g.DisplayName, g.Id }.Any(k => string.Equals(k, group, StringComparison.OrdinalIgnoreCase)));
        }

        /// <summary>The users of a group; with transitive, the users of its nested groups too.</summary>
        public Task<List<GraphUser>> GetMembers(string group, bool transitive)
        {
            GraphGroup found = FindGroup(group) ?? throw new InvalidOperationException("Group " + group + " not found.");
            var result = new List<GraphUser>();
            foreach (string member in found.Members)
            {
                GraphUser user = Tenant.Users.FirstOrDefault(u => string.Equals(u.Id, member, StringComparison.OrdinalIgnoreCase) || string.Equals(u.Mail, member, StringComparison.OrdinalIgnoreCase));
                if (user != null) result.Add(user);
                else if (transitive && FindGroup(member) != null) result.AddRange(GetMembers(member, true).Result);
            }
            return Task.FromResult(result);
        }
    }
}

namespace Belveza.Azure.AppRegistration
{
    using Belveza.Azure.Graph;
    using Microsoft.Identity.Client.Extensibility;

    public enum AzureApplicationAudience
    {
        Internal,
        External
    }

    public class AzureApplicationInfo
    {
        public string Id { get; set; }
        public string AppId { get; set; }
        public string DisplayName { get; set; }
        public string SignInAudience { get; set; }
    }

    public class AzurePermissionInfo
    {
        public bool Enabled { get; set; }
        public string ResourceAppId { get; set; }
        public string ResourceName { get; set; }
        public string PermissionId { get; set; }
        public string Name { get; set; }
        /// <summary>"Application" or "Delegated".</summary>
        public string Kind { get; set; }

        internal string Key { get { return ResourceAppId + "|" + PermissionId; } }
    }

    public class AzureRedirectUri
    {
        public string Platform { get; set; }
        public string Uri { get; set; }
    }

    public class AzureApplicationUpdate
    {
        public string ObjectId { get; set; }
        public string DisplayName { get; set; }
        public AzureApplicationAudience Audience { get; set; }
        public List<AzurePermissionInfo> Permissions { get; set; } = new List<AzurePermissionInfo>();
        public List<AzureRedirectUri> RedirectUris { get; set; } = new List<AzureRedirectUri>();
    }

    public class AzureApplicationSaveResult
    {
        public string ObjectId { get; set; }
        public string ApplicationId { get; set; }
        public string DisplayName { get; set; }
        public bool Created { get; set; }
    }

    /// <summary>Permission names grouped by purpose; Exchange* templates are Exchange permissions, *CSOM SharePoint ones, the others Graph ones.</summary>
    public static class AzurePermissionTemplates
    {
        public static readonly Dictionary<string, string[]> Templates = new Dictionary<string, string[]>
        {
            { "Mailboxes", new[] { "Mail.ReadWrite", "MailboxSettings.Read" } },
            { "Users and groups", new[] { "User.Read.All", "Group.Read.All" } },
            { "Exchange Web Services", new[] { "full_access_as_app", "EWS.AccessAsUser.All" } },
            { "SharePoint CSOM", new[] { "Sites.FullControl.All" } }
        };
    }

    /// <summary>Reads and writes the application registrations of the tenant file (see GraphHelper.TenantFile).</summary>
    public class AzureApplicationManager : IDisposable
    {
        private readonly GraphTenant m_tenant;

        /// <summary>
        /// The access token is ignored in this stub, and registrations are read from the tenant
        /// file, whereas the library's manager uses the token to reach the tenant's registrations
        /// in Microsoft Graph.
        /// </summary>
        public AzureApplicationManager(string accessToken)
        {
            m_tenant = GraphTenant.Load(GraphHelper.TenantFile);
        }

        public async Task<List<AzureApplicationInfo>> GetApplicationsAsync()
        {
            await Task.Yield();
            return m_tenant.Applications.Select(a => new AzureApplicationInfo { Id = a.Id, AppId = a.AppId, DisplayName = a.DisplayName, SignInAudience = a.SignInAudience }).ToList();
        }

        /// <summary>The permission catalogue, enabled where the application is granted them (none for null).</summary>
        public async Task<List<AzurePermissionInfo>> GetPermissionsAsync(AzureApplicationInfo application)
        {
            await Task.Yield();
            GraphApplication app = application == null ? null : Find(application.Id);
            return m_tenant.PermissionCatalogue.Select(p => new AzurePermissionInfo
            {
                ResourceAppId = p.ResourceAppId, ResourceName = p.ResourceName, PermissionId = p.PermissionId, Name = p.Name, Kind = p.Kind,
                Enabled = app != null && app.Permissions.Contains(p.Key, StringComparer.OrdinalIgnoreCase)
            }).ToList();
        }

        public IEnumerable<AzureRedirectUri> GetRedirectUris(AzureApplicationInfo application)
        {
            return Find(application.Id).RedirectUris.Select(r => new AzureRedirectUri { Platform = r.Platform, Uri = r.Uri }).ToList();
        }

        /// <summary>Creates (no ObjectId) or updates an application and records it in the tenant file.</summary>
        public async Task<AzureApplicationSaveResult> SaveAsync(AzureApplicationUpdate update)
        {
            await Task.Yield();
            GraphApplication app = update.ObjectId == null ? null : Find(update.ObjectId);
            bool created = app == null;
            if (created)
            {
                app = new GraphApplication { Id = Guid.NewGuid().ToString(), AppId = Guid.NewGuid().ToString() };
                m_tenant.Applications.Add(app);
            }
            app.DisplayName = update.DisplayName;
            app.SignInAudience = update.Audience == AzureApplicationAudience.Internal ? "AzureADMyOrg" : "AzureADMultipleOrgs";
            app.Permissions = update.Permissions.Where(p => p.Enabled).Select(p => p.Key).ToList();
            app.RedirectUris = update.RedirectUris.Where(r => !string.IsNullOrWhiteSpace(r.Uri)).ToList();
            m_tenant.Save(GraphHelper.TenantFile);
            return new AzureApplicationSaveResult { ObjectId = app.Id, ApplicationId = app.AppId, DisplayName = app.DisplayName, Created = created };
        }

        private GraphApplication Find(string objectId)
        {
            return m_tenant.Applications.FirstOrDefault(a => a.Id == objectId) ?? throw new InvalidOperationException("Application " + objectId + " not found.");
        }

        public void Dispose()
        {
        }
    }

    /// <summary>The WebView2 sign-in window. Entra sign-in is a service and is not rebuilt: no sign-in page can be shown.</summary>
    public class WebView2CustomWebUi : ICustomWebUi
    {
        public Task<Uri> AcquireAuthorizationCodeAsync(Uri authorizationUri, Uri redirectUri, System.Threading.CancellationToken cancellationToken)
        {
            throw new NotSupportedException("Interactive Entra sign-in is not available here.");
        }
    }
}
