/*
 * Loads a configuration bundle, made up of server.xml, importrule XML files and JSON texts, either
 * from a plain directory or from a zip archive given as a path or bytes. The constructors fill
 * three members, and for archives Init streams through the entries in a single pass. Lookup pairs
 * import rules, optionally filtered by business object, with the import directory whose XML action
 * names their rule file. GetImportRule finds a single rule by Guid or global name. Build zips a
 * config directory, and Dispose closes a stream kept open with keepOpen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using Ionic.Zip;
using System.Diagnostics;

namespace Belveza.Ftp4Elo.Configuration
{
    public class ZipConfigStore : IDisposable
    {
        private ServerConfig m_serverConfig = null;
        private List<ImportRulesDefFile> m_importRulesFiles = new List<ImportRulesDefFile>();
        private JsonConfigStore m_jsonConfigStore = null;
        private Stream m_stm = null;
        /// <summary>
        /// Keys compare case-insensitively. They are bare file names for a directory and full entry
        /// paths for an archive, and a later duplicate key overwrites an earlier one.
        /// </summary>
        private Dictionary<string, string> m_jsonFiles = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);

        /// <summary>
        /// fileName is treated as a directory only if it exists and contains server.xml. Otherwise
        /// it is opened as an archive file.
        /// </summary>
        public ZipConfigStore(string fileName, bool keepOpen = false)
        {
            string serverConfigName = Path.Combine(fileName, "server.xml");

            if (Directory.Exists(fileName) && File.Exists(serverConfigName))
            {
                m_serverConfig = ServerConfig.FromFile(serverConfigName);
                // add all import rules
                foreach (var p in Directory.GetFiles(fileName, "importrule-*.xml"))
                {
                    // An unreadable rule file in a directory is skipped. In an archive, a parse
                    // failure propagates out of Init instead.
                    try
                    {
                        m_importRulesFiles.Add(ImportRulesDefFile.FromFile(p));
                    }
                    catch (Exception)
                    {

                    }
                }

                foreach (var p in Directory.GetFiles(fileName, "*.json"))
                {
                    // Each JSON file is read as UTF-8 text and stored under its file name without
                    // the directory.
                    m_jsonFiles[Path.GetFileName(p)] = File.ReadAllText(p, Encoding.UTF8);

                }



            }
            else
            {
                try
                {
                    m_stm = File.OpenRead(fileName);
                    Init(m_stm, keepOpen);
                }
                finally
                {
                    // When keepOpen is false the file is closed as soon as Init finishes, even on
                    // failure. When it is true, m_stm stays open until Dispose.
                    if (!keepOpen)
                    {
                        m_stm?.Dispose();
                        m_stm = null;
                    }
                }

            }
        }

        /// <summary>
        /// Works like the archive branch of the path constructor, but reads the zip from a byte
        /// array in memory.
        /// </summary>
        public ZipConfigStore(byte[] data, bool keepOpen = false)
        {
            try
            {
                m_stm = new MemoryStream(data);
                Init(m_stm, keepOpen);
            }
            finally
            {
                if (!keepOpen)
                {
                    m_stm?.Dispose();
                    m_stm = null;
                }
            }


        }

        /// <summary>
        /// Builds all child files of configDir into one zip file. If no configDir is given,
        /// the directory of the current server configuration is used.
        /// </summary>
        public static void Build(string configDir = null, string fileName = null, Stream stm = null)
        {
            // When no configDir is given, the directory of the ServerConfig singleton's file is
            // used. ZipUtils.ProcessDir then walks all subdirectories, taking the target file name
            // or stream that was passed in.
            if (string.IsNullOrEmpty(configDir)) configDir = Path.GetDirectoryName(ServerConfig.GetInstance().FileName);
            ZipUtils zipper = new ZipUtils();
            zipper.ProcessDir(configDir, configDir, null, SearchOption.AllDirectories, fileName, null, stm);
        }

        #region IDisposable Members

        public void Dispose()
        {
            if (m_stm != null)
            {
                m_stm.Dispose();
                m_stm = null;
            }
        }

        #endregion

        protected void Init(Stream stm, bool keepOpen = false)
        {
            // The keepOpen flag is passed as leaveOpen. Each parser reads from zis, which yields
            // only the data of the current entry.
            using (ZipInputStream zis = new ZipInputStream(stm, keepOpen))
            {
                while (true)
                {
                    ZipEntry e = zis.GetNextEntry();
                    if (e == null)
                    {
                        break;
                    }

                    string entryFileName = e.FileName;
                    Debug.WriteLine(entryFileName);

                    // This matches the whole entry path, so only a server.xml at the archive root
                    // is used, and "sub/server.xml" is ignored.
                    if (string.Compare(entryFileName, "server.xml", true) == 0)
                    {
                        m_serverConfig = ServerConfig.FromFile(zis, null);
                    }
                    else if (entryFileName.ToLower().StartsWith("importrule") && entryFileName.ToLower().EndsWith(".xml"))
                    {
                        // The prefix test runs on the full entry path, so "importrule-a.xml" and
                        // "importrules/b.xml" both qualify. FileName keeps only the bare name,
                        // which Lookup later compares.
                        ImportRulesDefFile rulesDef = ImportRulesDefFile.FromStream(zis);
                        rulesDef.FileName = Path.GetFileName(entryFileName);
                        m_importRulesFiles.Add(rulesDef);
                    }
                    else if (entryFileName.ToLower().EndsWith(".json"))
                    {
                        // leaveOpen true keeps zis open when the reader is disposed, so later
                        // entries can still be read.
                        using (var sr = new StreamReader(zis, Encoding.UTF8, false, 32 * 1024, true))
                        {
                            m_jsonFiles[entryFileName] = sr.ReadToEnd();
                        }
                    }
                }
            }
        }

        public ServerConfig ServerConfig
        {
            get { return m_serverConfig; }
            set { m_serverConfig = value; }
        }

        public List<ImportRulesDefFile> ImportRuleDefinitions
        {
            get { return m_importRulesFiles; }
            set { m_importRulesFiles = value; }
        }

        public Dictionary<string, string> JsonFiles
        {
            get { return m_jsonFiles; }

        }
         
        public ConfigLookupResult[] Lookup(string businessObjectName = null, string importJobAlias = null)
        {
            List<ConfigLookupResult> res = new List<ConfigLookupResult>();

            foreach (var rulesDef in m_importRulesFiles)
            {
                if (!string.IsNullOrEmpty(businessObjectName))
                {
                    // With a name given, only rules that have business logic are considered. Each
                    // rule contributes at most its first business object matching the name
                    // case-insensitively.
                    foreach (var r in rulesDef.ImportRules.Where(i => i.HasBusinessLogic))
                    {

                        var businessObject = r.BusinessObjects.FirstOrDefault(i => string.Compare(i.Name, businessObjectName, true) == 0);
                        if (businessObject != null)
                        {
                            ConfigLookupResult lookupResult = new ConfigLookupResult()
                            {
                                BusinessObject = businessObject,
                                ImportRule = r,
                                RuleFile = rulesDef
                            };

                            res.Add(lookupResult);

                        }

                    }
                }
                else
                {
                    // With no name given, every rule from every file is returned, and
                    // BusinessObject is left unset.
                    foreach (var r in rulesDef.ImportRules)
                    {
                        res.Add(new ConfigLookupResult()
                        {
                              ImportRule = r,
                               RuleFile = rulesDef
                        });
                    }
                }
            }

           
            // Every result is checked against each import directory, filtered by alias when one is
            // given. Results that match no directory stay in the output with ImportDir unset.
            if (m_serverConfig != null)
            foreach (ConfigLookupResult resElem in res)
            {
                foreach (ImportDir dir in m_serverConfig.ImportDirectories)
                {
                    bool hasMatch = true;
                    if (!string.IsNullOrEmpty(importJobAlias))
                    {
                        hasMatch = string.Compare(dir.Alias, importJobAlias, true) == 0;

                    }

                    if (!hasMatch)
                        continue;
                    foreach (XMLImportAction xmlAction in dir.Actions.OfType<XMLImportAction>())
                    {
                        if (!string.IsNullOrEmpty(xmlAction.ImportRulesFile))
                        {
                            // Only bare file names are compared, so an action pointing at
                            // C:\cfg\importrule-a.xml matches a rule file named importrule-a.xml.
                            // If several directories match, the last one wins.
                            if (string.Compare(Path.GetFileName(xmlAction.ImportRulesFile), Path.GetFileName(resElem.RuleFile.FileName), true) == 0) resElem.ImportDir = dir;
                        }
                    }
                }

            }

            return res.ToArray();
        }



        public ImportRule GetImportRule(string importRuleNameOrGuid)
        {
            ImportRule res = null;

            Guid? importRuleGuid = null;
            Guid parsedGuid;
            // A string that parses as a Guid is matched only against rule Guids, so a rule whose
            // GlobalName looks like a Guid cannot be found by name.
            if (Guid.TryParse(importRuleNameOrGuid, out parsedGuid))
                importRuleGuid = parsedGuid;

            foreach (var rulesDef in m_importRulesFiles)
            {
                foreach (var r in rulesDef.ImportRules)
                {
                    if (importRuleGuid != null)
                    {
                        if (r.Guid.Equals(importRuleGuid.Value))
                        {
                            res = r;
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(r.GlobalName))
                        {
                            if (string.Compare(r.GlobalName, importRuleNameOrGuid, true) == 0)
                            {
                                res = r;
                            }
                        }
                    }

                    // The first match ends both loops, so files are searched in load order and the
                    // earliest match is returned.
                    if (res != null)
                        break;
                }

                if (res != null)
                    break;
            }
            return res;
        }

    }
}
