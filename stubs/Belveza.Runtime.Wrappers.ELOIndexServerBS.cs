// Stand-in for the maker's ELO wrapper library Belveza.Runtime.Wrappers.ELOIndexServerBS, and through it for the
// ELO Indexserver, which is a server and is not rebuilt. The "archive" is a local folder named by the Indexserver URL
// (a file: URL or a path):
//  - every directory is a folder entry and every file a document entry; a document's description is its text;
//  - an entry named "Name (GUID)" has that GUID, e.g. "DropZone (E10E1000-E100-E100-E100-E10E10E10E19)"; any other
//    entry gets a GUID made from its path. Of several entries with one GUID, the one with the shortest path is the
//    entry and the others are references to it;
//  - ids are "(GUID)" or "ARCPATH[(GUID)]:/Name/Name" (names below the entry with that GUID);
//  - users.txt, when present, lists "user=id=password" lines; a user not listed is refused. Without it every user
//    is let in as user 0.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Configuration;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects;
using EloixClient.IndexServer;

namespace Belveza.Runtime.Wrappers.ELOIndexServerBS.Configuration
{
    public class ELOIXConfig
    {
        public string IndexServerURL { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
    }
}

namespace Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects
{
    public class ELORepositoryNode
    {
        public string GUID { get; set; }
        public string ShortName { get; set; }
    }

    public class ELORepositoryNodeCollection : List<ELORepositoryNode>
    {
    }
}

namespace Belveza.Runtime.Wrappers.ELOIndexServerBS
{
    /// <summary>A connection to an Indexserver (here: to a folder archive).</summary>
    public class ELOIXWrapper : IDisposable
    {
        public ELOIXWrapper(ELOIXConfig config)
        {
            string root = config.IndexServerURL;
            if (!string.IsNullOrEmpty(root) && root.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
                root = new Uri(root).LocalPath;
            if (string.IsNullOrEmpty(root) || !Directory.Exists(root))
                throw new IOException("Cannot connect to the Indexserver " + config.IndexServerURL);

            ActiveUserId = Login(Path.Combine(root, "users.txt"), config.UserName, config.Password);
            IndexServer = new FolderIndexServer(root);
        }

        private static int Login(string usersFile, string user, string password)
        {
            if (!File.Exists(usersFile)) return 0;
            foreach (string line in File.ReadAllLines(usersFile))
            {
                string[] parts = line.Split('=');
                if (parts.Length >= 2 && string.Equals(parts[0].Trim(), user, StringComparison.OrdinalIgnoreCase)
                    && (parts.Length < 3 || parts[2] == (password ?? "")))
                    return int.Parse(parts[1].Trim(), CultureInfo.InvariantCulture);
            }
            throw new UnauthorizedAccessException("Login refused for user " + user);
        }

        public int ActiveUserId { get; }

        public FolderIndexServer IndexServer { get; private set; }

        /// <summary>The child entries of an entry.</summary>
        public ELORepositoryNodeCollection CollectChildList(string parentId, object filter, bool references, bool folders)
        {
            var result = new ELORepositoryNodeCollection();
            foreach (string child in IndexServer.Children(IndexServer.Resolve(parentId)))
                result.Add(new ELORepositoryNode { GUID = IndexServer.GuidOf(child), ShortName = FolderIndexServer.NameOf(child) });
            return result;
        }

        public void Dispose()
        {
            IndexServer = null;
        }
    }

    /// <summary>The Indexserver calls the side bar import makes, answered from the archive folder.</summary>
    public class FolderIndexServer
    {
        private static readonly Regex NamedGuid = new Regex(@"^(?<name>.*?)\s*(?<guid>\([0-9A-Fa-f-]{36}\))$");
        private readonly string m_root;

        public FolderIndexServer(string root)
        {
            m_root = root;
        }

        internal static string NameOf(string path)
        {
            string name = Path.GetFileName(path);
            Match m = NamedGuid.Match(name);
            return m.Success ? m.Groups["name"].Value : name;
        }

        internal string GuidOf(string path)
        {
            Match m = NamedGuid.Match(Path.GetFileName(path));
            if (m.Success) return m.Groups["guid"].Value.ToUpperInvariant();
            using (MD5 md5 = MD5.Create())
                return "(" + new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(path.Substring(m_root.Length)))).ToString().ToUpperInvariant() + ")";
        }

        internal IEnumerable<string> Children(string path)
        {
            if (!Directory.Exists(path)) return Enumerable.Empty<string>();
            return Directory.GetFileSystemEntries(path).Where(p => Path.GetFileName(p) != "users.txt").OrderBy(p => p, StringComparer.Ordinal);
        }

        /// <summary>The path of an entry given as "(GUID)" or "ARCPATH[(GUID)]:/a/b".</summary>
        internal string Resolve(string id)
        {
            string guid = id, rest = "";
            Match m = Regex.Match(id, @"^ARCPATH\[(?<guid>[^\]]+)\]:(?<rest>.*)$");
            if (m.Success) { guid = m.Groups["guid"].Value; rest = m.Groups["rest"].Value; }
            string path = Directory.GetFileSystemEntries(m_root, "*", SearchOption.AllDirectories)
                .OrderBy(p => p.Length)
                .FirstOrDefault(p => string.Equals(GuidOf(p), guid, StringComparison.OrdinalIgnoreCase))
                ?? throw new ArgumentException("Entry not found: " + id);
            foreach (string name in rest.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
                path = Children(path).FirstOrDefault(c => string.Equals(NameOf(c), name, StringComparison.OrdinalIgnoreCase))
                    ?? throw new ArgumentException("Entry not found: " + id);
            return path;
        }

        private Sord ToSord(string path)
        {
            bool document = File.Exists(path);
            return new Sord { guid = GuidOf(path), name = NameOf(path), desc = document ? File.ReadAllText(path) : null, type = document ? 254 : 1 };
        }

        public Sord checkoutSord(string objId, SordZ members, LockZ lockZ)
        {
            return ToSord(Resolve(objId));
        }

        public FindResult findFirstSords(FindInfo findInfo, int max, SordZ members)
        {
            IEnumerable<string> entries = Children(Resolve(findInfo.findChildren.parentId));
            if (findInfo.findByType != null && findInfo.findByType.typeDocuments)
                entries = entries.Where(File.Exists);
            return new FindResult { searchId = Guid.NewGuid().ToString(), sords = entries.Take(max).Select(ToSord).ToArray() };
        }

        /// <summary>A folder archive keeps no search state: the whole result comes with findFirstSords.</summary>
        public void findClose(string searchId)
        {
        }
    }
}
