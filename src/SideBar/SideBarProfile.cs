/*
 * Holds one side bar profile's settings: name, description, default flag, EWS key and lookup URL,
 * a nullable size limit, search options and a comma-separated list of enabled watchers. The six
 * watcher booleans have no fields of their own and read and edit that list through
 * IsWatcherEnabled and EnableDisableWatcherInList, so the Watchers string is their only store.
 * Override lets string key/value pairs overwrite public properties found by reflection and reports
 * which ones it set. The collection type is a binding list of profiles built with an optional
 * parent.
 */
using System;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Belveza.Forms.Attributes;
using Belveza.Parsers.Expressions;
using System.Reflection;
using System.Globalization;
using Newtonsoft.Json;
using System;

namespace Belveza.Ftp4Elo.Configuration.SideBar
{
    /// <summary>
    /// Each stored property keeps its value first and then raises a change notification under its
    /// own property name.
    /// </summary>
    [Serializable]
    public class SideBarProfile : CloningBase<SideBarProfile>
    {
        private string m_name = null;
        private int? m_maxFileSize = null;
        private string m_ewsAPIKey = null;
        private string m_ewsAddressLookupUrl = null;

        private string m_searchMaskName = null;
        private string m_searchRegEx = null;
        private bool m_useESearch = false;

        private bool m_default = false;

        private string m_description = null;
        /// <summary>
        /// Comma-separated watcher ids with no trimming, for example "bmd,sap"; null or empty means
        /// no watcher is enabled.
        /// </summary>
        private string m_watcherList = null;

        /// <summary>
        /// While true, EnableDisableWatcherInList returns at once, so the watcher setters only
        /// raise their own notification and leave the list as it is.
        /// </summary>
        private bool m_omitEvents = false;

        #region Binding Properties

        [DataCell(Rank = 2)]
        [XmlElement("default")]
        public bool Default { get { return m_default; } set { m_default = value; RaisePropertyChanged("Default"); } }

        [DataEditor(Chapter = "EWS")]
        [XmlElement("ewsapikey")]
        public string EWSApiKey { get { return m_ewsAPIKey; } set { m_ewsAPIKey = value; RaisePropertyChanged("EWSApiKey"); } }

        [DataEditor(Chapter = "EWS")]
        [XmlElement("ewsaddresslookupurl")]
        public string EWSAddressLookupUrl { get { return m_ewsAddressLookupUrl; } set { m_ewsAddressLookupUrl = value; RaisePropertyChanged("EWSAddressLookupUrl"); } }

        /// <summary>
        /// Nullable, so an unset limit stays distinct from a limit of zero.
        /// </summary>
        [XmlElement("maxfilesize")]
        public int? MaxFileSize { get { return m_maxFileSize; } set { m_maxFileSize = value; RaisePropertyChanged("MaxFileSize"); } }

        [DataCell(Rank = 0)]
        [XmlElement("name")]
        public string Name { get { return m_name; } set { m_name = value; RaisePropertyChanged("Name"); } }

        [XmlElement("description")]
        [DataCell(Rank = 1)]
        public string Description { get { return m_description; } set { m_description = value; RaisePropertyChanged("Description"); } }

        /// <summary>
        /// Watcher flags are excluded from JSON, so JSON carries watcher state only through
        /// Watchers; the setter raises its own notification before the list is edited.
        /// </summary>
        [DataEditor(Chapter = "Watchers")]
        [XmlElement("bmdwatcher")]
        [JsonIgnore]
        public bool BMDWatcher { get { return IsWatcherEnabled("bmd"); } set { RaisePropertyChanged("BMDWatcher"); EnableDisableWatcherInList("bmd", value); } }

        [DataEditor(Chapter = "Watchers")]
        [XmlElement("genericwatcher")]
        [JsonIgnore]
        public bool GenericWatcher { get { return IsWatcherEnabled("generic"); } set { RaisePropertyChanged("GenericWatcher"); EnableDisableWatcherInList("generic", value); } }

        [DataEditor(Chapter = "Watchers")]
        [XmlElement("outlookwatcher")]
        [JsonIgnore]
        public bool OutlookWatcher { get { return IsWatcherEnabled("outlook"); } set { RaisePropertyChanged("OutlookWatcher"); EnableDisableWatcherInList("outlook", value); } }

        [DataEditor(Chapter = "Watchers")]
        [XmlElement("navisionwatcher")]
        [JsonIgnore]
        public bool NavisionWatcher { get { return IsWatcherEnabled("navision"); } set { RaisePropertyChanged("NavisionWatcher"); EnableDisableWatcherInList("navision", value); } }

        [DataEditor(Chapter = "Watchers")]
        [XmlElement("restwatcher")]
        [JsonIgnore]
        public bool RestWatcher { get { return IsWatcherEnabled("rest"); } set { RaisePropertyChanged("RestWatcher"); EnableDisableWatcherInList("rest", value); } }

        [DataEditor(Chapter = "Watchers")]
        [XmlElement("sapwatcher")]
        [JsonIgnore]
        public bool SAPWatcher { get { return IsWatcherEnabled("sap"); } set { RaisePropertyChanged("SAPWatcher"); EnableDisableWatcherInList("sap", value); } }

        [DataEditor(Chapter = "Search")]
        [XmlElement("searchmaskname")]
        public string SearchMaskName { get { return m_searchMaskName; } set { m_searchMaskName = value; RaisePropertyChanged("SearchMaskName"); } }

        [DataEditor(Chapter = "Search")]
        [XmlElement("searchregex")]
        public string SearchRegEx { get { return m_searchRegEx; } set { m_searchRegEx = value; RaisePropertyChanged("SearchRegEx"); } }

        [DataEditor(Chapter = "Search")]
        [XmlElement("useesearch")]
        public bool UseESearch { get { return m_useESearch; } set { m_useESearch = value; RaisePropertyChanged("UseESearch"); } }

        /// <summary>
        /// Matches whole comma-separated entries, ignoring case under the current culture, without
        /// trimming: with "bmd,SAP" the id "sap" is found, but with "bmd, sap" it is not, because
        /// the entry is " sap".
        /// </summary>
        protected bool IsWatcherEnabled(string id)
        {
            if (!string.IsNullOrEmpty(m_watcherList))
            {
                var items = m_watcherList.Split(',').ToList();
                if (items.Contains(id, StringComparer.CurrentCultureIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }
        
        protected void EnableDisableWatcherInList(string id, bool value)
        {
            // Checked before anything else, so nothing is edited and no "Watchers" notification is
            // raised.
            if (m_omitEvents) return;
            
            List<string> items = new List<string>();
            if (!string.IsNullOrEmpty(m_watcherList))
                items.AddRange(m_watcherList.Split(','));
            
            // Lowercases every entry and the id, then takes the first match only; -1 means the id
            // is absent.
            int idx = items.Select(i => i.ToLower()).ToList().IndexOf(id.ToLower());
            bool changed = false;
            if (!value)
            {
                // Only the first match is removed, so with "sap,bmd,sap" disabling sap leaves
                // "bmd,sap".
                if (idx != -1)
                {
                    // remove
                    items.RemoveAt(idx);
                    changed = true;
                }
            }
            else
            {
                // Enabling an id that is already present adds nothing, so a missing id is appended
                // once: "bmd" with rest enabled becomes "bmd,rest".
                if (idx == -1)
                {
                    // add
                    items.Add(id);
                    changed = true;
                }
            }
            // "Watchers" is raised only when membership really changed; removing the last entry
            // stores an empty string, not null.
            if (changed)
            {
                m_watcherList = string.Join(",", items.ToArray());
                RaisePropertyChanged("Watchers");
            }
        }

        /// <summary>
        /// Stores the string as given, with no checks, and the watcher flags read from it on their
        /// next get.
        /// </summary>
        [DataEditor(Chapter = "Watchers", NullText = "[Watcher list delimited by comma]")]
        public string Watchers { get { return m_watcherList; } set { m_watcherList = value; RaisePropertyChanged("Watchers"); } }

        #endregion

        #region Operations

        /// <summary>
        /// Each key names a public instance property, matched without regard to case, such as
        /// "MaxFileSize" or "sapwatcher"; the value is converted to that property's type and set.
        /// It returns the declared names of the properties that were set, in dictionary order.
        /// </summary>
        public List<string> Override(IDictionary<string, string> dic)
        {
            List<string> result = new List<string>();
            CultureInfo ci = new CultureInfo("en-US");
            foreach (var k in dic)
            {
                // Any failure to find, convert or set a property skips that entry silently, and
                // its name is left out of the result.
                try
                {
                    var pi = GetType().GetProperty(k.Key, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                    if (pi != null)
                    {
                        string value = k.Value;
                        if (pi.PropertyType.Equals(typeof(bool)))
                        {
                            bool b = false;
                            // Only "1" or "true" in any casing gives true; every other text, such
                            // as "yes" or "0", sets false.
                            if (string.Compare(value, "1") == 0 || string.Compare(value, "true", true) == 0)
                            {
                                b = true;
                            }
                            pi.SetValue(this, b);
                        }
                        else
                        {
                            Type t = pi.PropertyType;
                            // Nullable types are converted to their inner type, so "1048576" for
                            // MaxFileSize becomes the int 1048576 under en-US rules.
                            Type underlyingType = Nullable.GetUnderlyingType(t);
                            if (underlyingType != null) t = underlyingType;
                            pi.SetValue(this, Convert.ChangeType(value, t, ci));
                        }

                        // The declared name is added, so two keys differing only in case both
                        // succeed and list the same name twice.
                        result.Add(pi.Name);
                    }
                }
                catch (Exception)
                {
                }
            }
            return result;
        }

        /// <summary>
        /// Shows the profile by its name, which is null until one is set.
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }
        #endregion
    }

    /// <summary>
    /// Profile list that hands its optional parent to the base binding list.
    /// </summary>
    [Serializable]
    public class SideBarProfileCollection : DirtyBindingList<SideBarProfile>
    {
        public SideBarProfileCollection(IDirty parent = null) : base(parent) { }
    }
}
