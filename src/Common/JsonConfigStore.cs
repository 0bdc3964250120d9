/*
 * Loads a fixed set of configuration files, each mapped by name to a type, from either a directory
 * or a zip file, and tracks whether any of them has unsaved changes. Each file is built by
 * invoking the mapped type's static FromString or FromFile through reflection, or as an empty
 * instance when it is missing. The store subscribes to every loaded object, so its own IsDirty
 * follows the OR of all the files' flags. Save writes only dirty files, and GetSingleton returns
 * the last store constructed.
 */
using Newtonsoft.Json;
using Belveza.Ftp4Elo.Configuration.Security;
using Belveza.Ftp4Elo.Configuration.SideBar;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Belveza.Ftp4Elo.Configuration
{
    public class JsonConfigStore : IDirty, ISavable
    {
        private string m_configDirOrZip = null;
        private List<IDirty> m_configFiles = new List<IDirty>();
        /// <summary>
        /// Maps a base file name to a type, so "regexDefinitions" becomes regexDefinitions.json.
        /// Each type needs a public static FromString and FromFile, must implement IFileName, and
        /// must have a parameterless constructor.
        /// </summary>
        private static Dictionary<string, Type> m_typeMappings = new Dictionary<string, Type>();
        private bool m_isDirty = false;
        private ZipConfigStore m_zipConfigStore = null;

        public event EventHandler IsDirtyChanged;

        static JsonConfigStore()
        {
            m_typeMappings.Add("sysEnvironment", typeof(SysEnvironment));
            m_typeMappings.Add("regexDefinitions", typeof(RegexDefinitionFile));
            m_typeMappings.Add("functionalRoles", typeof(FunctionalRoleFile));
            m_typeMappings.Add("sideBar", typeof(SideBarConfig));
            m_typeMappings.Add("mandatories", typeof(MandatoryFile));
            m_typeMappings.Add("webApps", typeof(WebAppConfigFile));
            m_typeMappings.Add("credentials", typeof(CredentialStoreFile));
            m_typeMappings.Add("serverConfig", typeof(ServerConfigFile));
        }

        public JsonConfigStore(string configDirOrZip)
        {
            m_configDirOrZip = configDirOrZip;
            LoadConfigs();
            // The singleton is set only after loading, so GetSingleton returns null until a
            // constructor finishes, and each later store replaces the earlier one.
            m_singleton = this;
        }

        /** Properties ************************/

        [JsonIgnore()]
        public bool IsDirty
        {
            get { return m_isDirty; }
            set
            {
                m_isDirty = value;
                if (IsDirtyChanged != null) IsDirtyChanged(this, new EventArgs());
            }
        }

        static JsonConfigStore m_singleton = null;

        public static JsonConfigStore GetSingleton()
        {
            return m_singleton;
        }

        protected void LoadConfigs()
        {
            // Handlers from an earlier load are detached before new ones are attached.
            foreach (IDirty item in m_configFiles)
            {
                try
                {
                    item.IsDirtyChanged -= Dirty_IsDirtyChanged;
                }
                catch (Exception) { }
            }

            // A path naming an existing file is treated as a zip; otherwise it is taken as a
            // directory, and each file is looked up inside it.
            if (File.Exists(m_configDirOrZip))
            {
                m_zipConfigStore = new ZipConfigStore(m_configDirOrZip, false);
            }

            foreach (var kvp in m_typeMappings)
            {
                string fileName = kvp.Key + ".json";
                // In zip mode no FileInfo is built, so a missing entry falls through to the empty
                // instance.
                FileInfo file = m_zipConfigStore == null ? new FileInfo(Path.Combine(m_configDirOrZip, fileName)) : null;
                IDirty dirtyObj;
                if (m_zipConfigStore != null && m_zipConfigStore.JsonFiles.ContainsKey(fileName))
                {
                    // FlattenHierarchy lets GetMethod find a public static method declared on a
                    // base class.
                    MethodInfo mi = kvp.Value.GetMethod("FromString", BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy);

                    dirtyObj = (IDirty)mi.Invoke(null, new object[] { m_zipConfigStore.JsonFiles[fileName] });
                    // A null result from the loader is replaced by a fresh instance, so the list
                    // gets exactly one object per mapping.
                    if (dirtyObj != null) m_configFiles.Add(dirtyObj);
                    else m_configFiles.Add(dirtyObj = (IDirty)Activator.CreateInstance(kvp.Value));
                }
                else if (file != null && file.Exists)
                {
                    MethodInfo mi = kvp.Value.GetMethod("FromFile", BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy);

                    dirtyObj = (IDirty)mi.Invoke(null, new object[] { file.FullName });
                    if (dirtyObj != null) m_configFiles.Add(dirtyObj);
                    else m_configFiles.Add(dirtyObj = (IDirty)Activator.CreateInstance(kvp.Value));
                }
                else m_configFiles.Add(dirtyObj = (IDirty)Activator.CreateInstance(kvp.Value));

                // Directory entries keep their full path, while zip entries get only the bare
                // name, such as sideBar.json; this cast throws if a mapped type lacks IFileName.
                if (file != null) ((IFileName)dirtyObj).FileName = file.FullName;
                else ((IFileName)dirtyObj).FileName = fileName;

            }

            foreach (IDirty item in m_configFiles)
            {
                item.IsDirtyChanged += Dirty_IsDirtyChanged;
            }
        }

        private void Dirty_IsDirtyChanged(object sender, EventArgs e)
        {
            // Recomputes the aggregate from all files rather than trusting the sender, and raises
            // the store's event only when the value actually changes.
            bool isDirty = false;
            foreach (IDirty conf in m_configFiles)
            {
                if (conf.IsDirty) isDirty = true;
            }
            if (IsDirty != isDirty) IsDirty = isDirty;
        }

        public void Save()
        {
            bool isDirty = false;
            foreach (IDirty item in m_configFiles)
            {
                // Dirty files that are not ISavable are skipped and do not keep the store dirty; a
                // file that is still dirty after its Save does.
                if (item.IsDirty)
                {
                    ISavable isavable = item as ISavable;
                    if (isavable != null)
                    {
                        isavable.Save();
                        if (item.IsDirty) isDirty = true;
                    }
                }
            }
            IsDirty = isDirty;
        }

        public IDirty Query<T>()
        {
            Type searchType = typeof(T);
            // Matches the exact runtime type, not subclasses, and returns null when no file has
            // that type.
            return m_configFiles.SingleOrDefault(i => i.GetType().Equals(searchType));
        }

        public object QueryObject(Type searchType, String propertyName)
        {
            object result = null;
            // Reads a public instance property by name from the file of the given type; an unknown
            // type or property yields null.
            var sourceItem = m_configFiles.SingleOrDefault(i => i.GetType().Equals(searchType));
            if (sourceItem != null)
            {
                var pi = sourceItem.GetType().GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public);
                if (pi != null) result = pi.GetValue(sourceItem);
            }
            return result;
        }

        public IDirty[] GetConfigFiles()
        {
            return m_configFiles.ToArray();
        }

        public ZipConfigStore ZipConfigStore
        {
            get
            {
                return m_zipConfigStore;
            }
        }
    }
}
