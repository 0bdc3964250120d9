/*
 * Finds filesystem locations for the Java runtime and the versioned library folders at run time.
 * ResolveLatestLibDirectory picks the highest-numbered lib_NNNNNN folder near a configured path.
 * ResolveJavaExecutable and ResolveJvmDll both go through ResolveJavaFile: an explicit path is
 * resolved directly or fails with an exception, while "auto" scans several candidate roots and
 * picks the JDK folder whose name has the highest numeric parts. ResolveRunnableDirectory works
 * through a fixed order of fallbacks. The class keeps no mutable state, and every call reads the
 * filesystem again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Belveza.Ftp4Elo.Configuration
{
    /// <summary>
    /// Centralized runtime path heuristics. The configured paths from ftp4elo.xml remain authoritative;
    /// this class only expands the documented "auto" values and supports the current lib_NNNNNN convention.
    /// </summary>
    public static class RuntimePathResolver
    {
        /// <summary>
        /// Matches lib_ followed by exactly six digits, optionally followed by a non-digit and any
        /// text, ignoring case: lib_000123 and lib_000123_old match, lib_0001234 does not.
        /// </summary>
        private static readonly Regex LibDirectoryPattern = new Regex(@"^lib_(?<version>\d{6})(?:\D.*)?$", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        public static string ResolveLatestLibDirectory(string configuredPath)
        {
            // Blank input returns null instead of throwing.
            if (String.IsNullOrWhiteSpace(configuredPath))
                return null;

            // Environment variables are expanded and relative paths resolve against the working
            // directory; GetFullPath throws on a malformed path.
            string expanded = Environment.ExpandEnvironmentVariables(configuredPath.Trim());
            string fullPath = Path.GetFullPath(expanded);
            List<DirectoryInfo> candidates = new List<DirectoryInfo>();

            if (Directory.Exists(fullPath))
            {
                DirectoryInfo selected = new DirectoryInfo(fullPath);

                if (LibDirectoryPattern.IsMatch(selected.Name))
                {
                    if (selected.Parent != null)
                    {
                        // A previously deployed lib_NNNNNN folder is not a moving wrapper. Re-evaluate its siblings.
                        candidates.AddRange(GetVersionedLibDirectories(selected.Parent));
                    }
                    else
                    {
                        // A lib folder at a filesystem root has no parent to scan, so it is the
                        // only candidate.
                        candidates.Add(selected);
                    }
                }
                else
                {
                    // A stable wrapper (c:\java/lib/ftp4elo) can contain several older lib_NNNNNN snapshots.
                    candidates.AddRange(GetVersionedLibDirectories(selected));
                }
            }
            else
            {
                // When the path does not exist, lib folders next to where it would be are
                // considered.
                string parentPath = Path.GetDirectoryName(fullPath);
                if (!String.IsNullOrWhiteSpace(parentPath) && Directory.Exists(parentPath))
                    candidates.AddRange(GetVersionedLibDirectories(new DirectoryInfo(parentPath)));
            }

            // The highest six-digit number wins, and ties go to the most recently written folder;
            // for example lib_000200 beats lib_000150 regardless of timestamps.
            DirectoryInfo selectedCandidate = candidates
                .OrderByDescending(GetLibVersion)
                .ThenByDescending(i => i.LastWriteTimeUtc)
                .FirstOrDefault();

            // With no candidate, the expanded full path is returned even if it does not exist.
            return selectedCandidate != null ? selectedCandidate.FullName : fullPath;
        }

        public static string ResolveJavaExecutable(string configuredRuntimePath = "auto")
        {
            // The delegate maps a JDK home folder to the file that must exist there.
            return ResolveJavaFile(configuredRuntimePath, "java.exe", java => Path.Combine(java, "bin", "java.exe"));
        }

        public static string ResolveJvmDll(string configuredRuntimePath = "auto")
        {
            return ResolveJavaFile(configuredRuntimePath, "jvm.dll", java =>
            {
                // Uses the conventional location first, then the newest jvm.dll anywhere below the
                // home; a null from FindFile simply fails the later File.Exists check.
                string conventionalPath = Path.Combine(java, "bin", "server", "jvm.dll");
                return File.Exists(conventionalPath) ? conventionalPath : FindFile(java, "jvm.dll");
            });
        }

        /// <summary>
        /// Prefers a dedicated ../runnable folder next to lib_NNNNNN, then the active HomePath, then a known fallback.
        /// </summary>
        public static string ResolveRunnableDirectory(string libPath)
        {
            if (!String.IsNullOrWhiteSpace(libPath))
            {
                DirectoryInfo lib = new DirectoryInfo(libPath);
                if (lib.Parent != null)
                {
                    string candidate = Path.Combine(lib.Parent.FullName, "runnable");
                    if (Directory.Exists(candidate))
                        return candidate;
                }
            }

            if (!String.IsNullOrWhiteSpace(Ftp4EloGlobals.HomePath))
            {
                string candidate = Path.Combine(Ftp4EloGlobals.HomePath, "runnable");
                if (Directory.Exists(candidate))
                    return candidate;
            }

            // The last fallbacks are a fixed absolute path if it exists, then the working
            // directory, so this method never returns null.
            return Directory.Exists(@"C:\Entwicklung\Belveza\JavaFramework\build\apps\pimia_core\runnable")
                ? @"C:\Entwicklung\Belveza\JavaFramework\build\apps\pimia_core\runnable"
                : Environment.CurrentDirectory;
        }

        private static IEnumerable<DirectoryInfo> GetVersionedLibDirectories(DirectoryInfo parent)
        {
            try
            {
                // The wildcard is looser than the pattern, so names are filtered again; ToArray
                // enumerates inside the try so access errors are caught here.
                return parent
                    .GetDirectories("lib_*", SearchOption.TopDirectoryOnly)
                    .Where(i => LibDirectoryPattern.IsMatch(i.Name))
                    .ToArray();
            }
            catch
            {
                return Enumerable.Empty<DirectoryInfo>();
            }
        }

        private static int GetLibVersion(DirectoryInfo directory)
        {
            Match match = LibDirectoryPattern.Match(directory.Name);
            // Six digits always fit an int; a non-matching name ranks as version 0.
            return match.Success && Int32.TryParse(match.Groups["version"].Value, out int version) ? version : 0;
        }

        private static string ResolveJavaFile(string configuredRuntimePath, string fileName, Func<string, string> resolveFromJavaHome)
        {
            // An explicit path may point at the file itself, at another file whose folder is
            // treated as the JDK home, or at the home folder. Anything else throws
            // FileNotFoundException, without falling back to the automatic search.
            if (!String.IsNullOrWhiteSpace(configuredRuntimePath) && !String.Equals(configuredRuntimePath, "auto", StringComparison.OrdinalIgnoreCase))
            {
                string configured = Environment.ExpandEnvironmentVariables(configuredRuntimePath.Trim());

                if (File.Exists(configured))
                {
                    if (String.Equals(Path.GetFileName(configured), fileName, StringComparison.OrdinalIgnoreCase))
                        return Path.GetFullPath(configured);

                    configured = Path.GetDirectoryName(configured);
                }

                if (Directory.Exists(configured))
                {
                    string resolved = resolveFromJavaHome(configured);
                    if (File.Exists(resolved))
                        return Path.GetFullPath(resolved);
                }

                throw new FileNotFoundException("Cannot resolve " + fileName + " from configured JDK runtime path.", configuredRuntimePath);
            }

            // Roots are tried in order, and the first root containing any match wins, even if a
            // later root holds a newer JDK. With no match at all the literal "auto" is returned.
            foreach (string root in GetAutomaticJavaRoots())
            {
                string javaHome = FindLatestJavaHome(root, fileName, resolveFromJavaHome);
                if (!String.IsNullOrWhiteSpace(javaHome))
                    return Path.GetFullPath(resolveFromJavaHome(javaHome));
            }

            // Keep the configured contract intact if no machine-local JDK can be located.
            return "auto";
        }

        private static IEnumerable<string> GetAutomaticJavaRoots()
        {
            // Search order: working directory\java, HomePath\java, JAVA_HOME, then the parent of
            // JAVA_HOME.
            List<string> roots = new List<string>
            {
                Path.Combine(Environment.CurrentDirectory, "java")
            };

            if (!String.IsNullOrWhiteSpace(Ftp4EloGlobals.HomePath))
                roots.Add(Path.Combine(Ftp4EloGlobals.HomePath, "java"));

            string javaHome = Environment.GetEnvironmentVariable("JAVA_HOME");
            if (!String.IsNullOrWhiteSpace(javaHome))
            {
                roots.Add(javaHome);
                // The trailing separator is trimmed so GetDirectoryName returns the real parent,
                // letting sibling JDK installations be found as well.
                string parent = Path.GetDirectoryName(javaHome.TrimEnd(Path.DirectorySeparatorChar));
                if (!String.IsNullOrWhiteSpace(parent))
                    roots.Add(parent);
            }

            // Missing folders are dropped and duplicates removed case-insensitively, keeping the
            // first occurrence and therefore the search order.
            return roots.Where(Directory.Exists).Distinct(StringComparer.OrdinalIgnoreCase);
        }

        private static string FindLatestJavaHome(string root, string fileName, Func<string, string> resolveFromJavaHome)
        {
            List<DirectoryInfo> candidates = new List<DirectoryInfo>();
            DirectoryInfo rootInfo = new DirectoryInfo(root);

            // The root itself may already be a JDK home.
            if (File.Exists(resolveFromJavaHome(rootInfo.FullName)))
                candidates.Add(rootInfo);

            try
            {
                // Only immediate child folders are checked; if listing fails, the root candidate
                // is kept.
                candidates.AddRange(rootInfo.GetDirectories()
                    .Where(i => File.Exists(resolveFromJavaHome(i.FullName))));
            }
            catch
            {
                // Keep the already discovered root candidate.
            }

            return candidates
                .OrderByDescending(i => GetVersionParts(i.Name), VersionPartsComparer.Instance)
                .ThenByDescending(i => i.LastWriteTimeUtc)
                .Select(i => i.FullName)
                .FirstOrDefault();
        }

        private static int[] GetVersionParts(string value)
        {
            // A name containing 1 and then 10 gives [1, 10]; a name without digits gives an empty
            // array, and a digit run too large for int gives 0.
            return Regex.Matches(value ?? string.Empty, @"\d+")
                .Cast<Match>()
                .Select(i => { int parsed; return Int32.TryParse(i.Value, out parsed) ? parsed : 0; })
                .ToArray();
        }

        private sealed class VersionPartsComparer : System.Collections.Generic.IComparer<int[]>
        {
            public static readonly VersionPartsComparer Instance = new VersionPartsComparer();

            /// <summary>
            /// The shorter array is padded with zeros and null counts as empty, so [1, 10] equals
            /// [1, 10, 0] and ranks above [1, 9, 9].
            /// </summary>
            public int Compare(int[] x, int[] y)
            {
                int count = Math.Max(x == null ? 0 : x.Length, y == null ? 0 : y.Length);

                for (int i = 0; i < count; i++)
                {
                    int left = x != null && i < x.Length ? x[i] : 0;
                    int right = y != null && i < y.Length ? y[i] : 0;
                    int comparison = left.CompareTo(right);

                    if (comparison != 0)
                        return comparison;
                }

                return 0;
            }
        }

        private static string FindFile(string directory, string fileName)
        {
            try
            {
                // Searches recursively and picks the newest match; any error, such as access
                // denied in a subfolder, returns null.
                return Directory.GetFiles(directory, fileName, SearchOption.AllDirectories)
                    .OrderByDescending(File.GetLastWriteTimeUtc)
                    .FirstOrDefault();
            }
            catch
            {
                return null;
            }
        }
    }
}
