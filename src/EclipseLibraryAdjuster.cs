/*
 * Rewrites the JDT user-library entries in an Eclipse workspace's preferences so that each
 * library's jar archive paths point at jars found under a given library folder. AdjustLibraries
 * first scans the .classpath files under the workspace and records which projects use which user
 * library. It then walks the prefs file line by line: it decodes each library's escaped XML value
 * with loadXmlDoc, repoints archive paths, re-encodes the value with serXmlDoc, and can drop
 * libraries that no project uses. The records from the last run are exposed through AllLibraries.
 * Static helpers look for eclipse.exe on drive roots and recognise workspace folders by their
 * .metadata subfolder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml;

namespace Belveza.Ftp4Elo.Configuration
{
    public class EclipseLibraryAdjuster
    {
        /// <summary>
        /// Keyed by library name, ignoring case. AdjustLibraries replaces the whole dictionary only
        /// when the prefs file and the library folder both exist; otherwise it keeps its earlier
        /// contents.
        /// </summary>
        Dictionary<string, EclipseLibrary> m_allLibraries = new Dictionary<string, EclipseLibrary>(StringComparer.CurrentCultureIgnoreCase);

        private static XmlDocument loadXmlDoc(String sxml)
        {
            XmlDocument retval = new XmlDocument();

            // Undoes the properties-file escaping of the prefs value: the backslash before = and :
            // is dropped, and literal \r and \n sequences become real line breaks, so the text
            // parses as XML. serXmlDoc applies the reverse steps.
            sxml = sxml.Replace("\\=", "=");
            sxml = sxml.Replace("\\:", ":");
            sxml = sxml.Replace("\\r", "\r");
            sxml = sxml.Replace("\\n", "\n");

            retval.LoadXml(sxml);
            return retval;
        }

        private static String serXmlDoc(XmlDocument xml)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // The saved bytes may begin with a UTF-8 byte order mark, which decodes to a
                // leading U+FEFF character; the check further down removes it.
                xml.Save(ms);
                string msg = Encoding.UTF8.GetString(ms.ToArray());

                // Escapes = and : with a backslash and turns line breaks into literal \r and \n,
                // so the whole XML fits on one properties line.
                msg = msg.Replace("=", "\\=");
                msg = msg.Replace(":", "\\:");
                msg = msg.Replace("\r", "\\r");
                msg = msg.Replace("\n", "\\n");
                // Removes the space the writer puts before self-closing tags, e.g. <archive
                // path\="x" /> becomes <archive path\="x"/>.
                msg = msg.Replace(" />", "/>");

                var preamble = Encoding.UTF8.GetString(Encoding.UTF8.GetPreamble());
                if (msg.StartsWith(preamble))
                {
                    msg = msg.Substring(preamble.Length);
                }

                return msg;
            }
        }

        public Dictionary<string, EclipseLibrary> AllLibraries
        {
            get
            {
                return m_allLibraries;
            }
        }

        public class EclipseLibrary
        {
            public string LibName { get; set; }
            /// <summary>
            /// Both flags are computed from the list counts. A library found only in the prefs
            /// file, and used by no project, has HasReferences false.
            /// </summary>
            public bool HasReferences { get => ReferencedProjects.Count > 0; }
            public bool HasMissingFiles { get => MissingFiles.Count > 0; }

            public List<String> MissingFiles { get; set; } = new List<string>();
            public List<String> ReferencedProjects { get; set; } = new List<string>();

            /// <summary>
            /// Set only when removeNotReferencedLibs caused this library's line to be left out of
            /// the prefs file.
            /// </summary>
            public bool Removed { get; set; }

            public override string ToString()
            {
                return LibName;
            }
        }
        /// <summary>
        /// Both paths must be non-empty, or ArgumentException is thrown. If the prefs file or the
        /// library folder does not exist, the method does nothing and AllLibraries is unchanged.
        /// Otherwise the prefs file is rewritten in place as UTF-8 without a byte order mark, even
        /// when no line changed.
        /// </summary>
        public void AdjustLibraries(string eclipseWorkspacePath, string libPath, bool removeNotReferencedLibs = false)
        {
            string eclipsePrefFile = "org.eclipse.jdt.core.prefs";

            if (string.IsNullOrEmpty(libPath)) { throw new System.ArgumentException("Library path is empty"); }
            if (string.IsNullOrEmpty(eclipseWorkspacePath)) { throw new System.ArgumentException("Eclipse Workspace path is empty"); }

            // The JDT core preferences are kept under the workspace's .metadata plugin settings,
            // not inside any project.
            string prefFile = System.IO.Path.Combine(eclipseWorkspacePath, ".metadata", ".plugins", "org.eclipse.core.runtime", ".settings", eclipsePrefFile);

            Dictionary<string, EclipseLibrary> libs = new Dictionary<string, EclipseLibrary>(StringComparer.CurrentCultureIgnoreCase);

            if (File.Exists(prefFile) && Directory.Exists(libPath))
            {
                DirectoryInfo di = new DirectoryInfo(libPath);

                DirectoryInfo diEclipse = new DirectoryInfo(eclipseWorkspacePath);
                // The search is recursive, so .classpath files in every subfolder are scanned.
                var classpaths = diEclipse.GetFiles("*.classpath", SearchOption.AllDirectories);

                foreach (var fi in classpaths)
                {
                    // The project name is the name of the folder that holds the .classpath file,
                    // e.g. C:/ws/MyPrj/.classpath gives MyPrj.
                    String prjName = Path.GetFileName(Path.GetDirectoryName(fi.FullName));

                    var classpath = new XmlDocument();
                    classpath.Load(fi.FullName);

                    foreach (var item in classpath.SelectNodes("//classpathentry"))
                    {
                        var el = (XmlElement)item;

                        String path = el.GetAttribute("path");
                        // User-library entries are recognised by .USER_LIBRARY in their path. The
                        // library name is the text after the last slash, e.g. a path ending
                        // /Commons gives Commons.
                        if (path.Contains(".USER_LIBRARY"))
                        {
                            String libName = path.Substring(path.LastIndexOf("/") + 1);

                            if (!libs.ContainsKey(libName))
                            {
                                var lib = new EclipseLibrary
                                {
                                    LibName = libName
                                };
                                libs[libName] = lib;
                                lib.ReferencedProjects.Add(prjName);
                            }
                            else
                            {
                                // The project is added once for every matching entry, so duplicate
                                // entries produce duplicate names.
                                libs[libName].ReferencedProjects.Add(prjName);
                            }
                        }
                    }
                }

                // Collects all jars under the library folder, recursively. When two jars share a
                // name, the first one GetFiles returns is used in the lookup below.
                var jars = di.GetFiles("*.jar", SearchOption.AllDirectories);
                var prefLines = File.ReadAllLines(prefFile, Encoding.UTF8);
                var destLines = new List<string>();

                foreach (var line in prefLines)
                {
                    string nl = line;

                    // A line containing userLibrary is split at the first = only, so any = inside
                    // the value stays in the value. The key loses its prefix and its escaped
                    // spaces, e.g. org.eclipse.jdt.core.userLibrary.My\ Lib gives My Lib.
                    if (line.Contains("userLibrary"))
                    {
                        var parts = line.Split(new char[] { '=' }, 2);
                        string libName = parts[0].Replace("org.eclipse.jdt.core.userLibrary.", "").Replace("\\ ", " ");

                        var xmlDoc = loadXmlDoc(parts[1]);
                        bool modified = false;

                        // A library declared in the prefs file but used by no scanned project gets
                        // a new record with no references.
                        var lib = libs.ContainsKey(libName) ? libs[libName] : null;
                        if (lib == null)
                        {
                            lib = new EclipseLibrary { LibName = libName };
                            libs.Add(libName, lib);
                        }

                        foreach (System.Xml.XmlNode xn in xmlDoc.SelectNodes("//archive"))
                        {
                            var xe = (xn as System.Xml.XmlElement);
                            if (xe != null)
                            {
                                string path = xe.GetAttribute("path");
                                // Only the file name after the last slash is compared with jar
                                // names, ignoring case. On a match the path becomes the found
                                // jar's full path with forward slashes, e.g. C:\libs\a\x.jar
                                // becomes C:/libs/a/x.jar.
                                int p = path.LastIndexOf("/");
                                string jar = path.Substring(p + 1);

                                var newFi = jars.FirstOrDefault(i => string.Compare(i.Name, jar, true) == 0);
                                if (newFi != null)
                                {
                                    xe.SetAttribute("path", newFi.FullName.Replace("\\", "/"));
                                    modified = true;
                                }
                                else
                                {
                                    // An archive with no matching jar keeps its old path and is
                                    // recorded as missing.
                                    lib.MissingFiles.Add(path);
                                }
                            }
                        }

                        // The line is re-encoded only when an archive path changed, so lines that
                        // were not touched keep their exact original text.
                        if (modified)
                        {
                            parts[1] = serXmlDoc(xmlDoc);
                            nl = string.Join("=", parts);
                        }

                        if (removeNotReferencedLibs)
                        {
                            // Setting nl to null leaves the line out of the output. Lines that are
                            // not userLibrary lines are always kept.
                            if (!lib.HasReferences)
                            {
                                nl = null;
                                lib.Removed = true;
                            }
                        }
                    }

                    if (nl != null) destLines.Add(nl);
                }

                // The records are stored before the file is written, so AllLibraries shows this
                // run even if the write throws.
                m_allLibraries = libs;
                File.WriteAllLines(prefFile, destLines.ToArray(), new UTF8Encoding(false));
            }
        }

        public static string GetEclipseIDEPath()
        {
            string retval = null;

            // Checks drive roots in the order GetDrives returns them and takes the first
            // <root>\eclipse\eclipse.exe that exists. Returns null if none is found.
            foreach(var driveInfo in DriveInfo.GetDrives())
            {
                string test = Path.Combine(driveInfo.RootDirectory.FullName, "eclipse", "eclipse.exe");
                if (File.Exists(test))
                {
                    retval = test;
                    break;
                }
            }

            return retval;
        }

        /// <summary>
        /// Returns the subfolders of baseDir that IsEclipseWorkspace accepts, searching recursively
        /// when so is AllDirectories. baseDir itself is not tested.
        /// </summary>
        public static string[] GetWorkspaceDirectories(string baseDir, SearchOption so = SearchOption.TopDirectoryOnly)
        {
            var di = new DirectoryInfo(baseDir);
            var lst = new List<string>();
            
            foreach(var subDir in di.GetDirectories("*.*", so))
            {
                if (IsEclipseWorkspace(subDir.FullName))
                {
                    lst.Add(subDir.FullName);
                }
            }

            return lst.ToArray();
        }

        /// <summary>
        /// A folder counts as a workspace when it exists and contains a .metadata subfolder.
        /// Nothing inside that subfolder is checked.
        /// </summary>
        public static bool IsEclipseWorkspace(string dir)
        {
            bool retVal = false;

            if (Directory.Exists(dir))
            {
                string metaDir = Path.Combine(dir, ".metadata");
                if (Directory.Exists(metaDir))
                {
                    retVal = true;
                }
            }

            return retVal;
        }
    }
}
