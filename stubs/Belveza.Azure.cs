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

    /// <summary>An application registration of the tenant and the credentials it accepts.</summary>
    public class GraphApplication
    {
        public string Id { get; set; }
        public string AppId { get; set; }
        public string DisplayName { get; set; }
        public string ClientSecret { get; set; }
        public string CertificateThumbprint { get; set; }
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
