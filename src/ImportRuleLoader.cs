namespace Belveza.Ftp4Elo.Configuration
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.IO;
    using System.ComponentModel;
    using Belveza.Utils;

    /// <summary>
    /// Load Import Settings from config dir where exported files are located.
    /// </summary>
    public class ImportRuleLoader
    {
        private string m_configDir = null;
        private BindingList<ImportRulesDefFile> m_rules = new BindingList<ImportRulesDefFile>();

        /// <summary>
        /// A null or empty directory falls back to Ftp4EloGlobals.ConfigPath. Files are read only
        /// here, so later changes on disk are not seen.
        /// </summary>
        public ImportRuleLoader(string configDir = null)
        {
            if (string.IsNullOrEmpty(configDir))
                configDir = Ftp4EloGlobals.ConfigPath;
            m_configDir = configDir;
            refreshItems();
        }

        /// <summary>
        /// Gets all rules from the memory
        /// </summary>
        /// <returns></returns>
        public List<ImportRule> GetAllRules()
        {
            List<ImportRule> rules = new List<ImportRule>();
            // Rules from all files are flattened into one new list, in file order.
            m_rules.ForEachObject(i => rules.AddRange(i.ImportRules.ToArray()));
            return rules;
        }
        /// <summary>
        /// Gets all rules which have BusinessObjects assigned
        /// </summary>
        /// <returns></returns>
        public List<ImportRule> GetBusinessLogicRules()
        {
            // A rule needs both a global name and business logic to be returned.
            return GetAllRules().Where(i => i.HasGlobalName && i.HasBusinessLogic).ToList();
        }
        /// <summary>
        /// Gets business object having a property marked as primary key with the same value
        /// </summary>
        /// <param name="primaryKey"></param>
        /// <returns></returns>
        public List<BusinessObject> GetBusinessObjectByPrimaryKey(string primaryKey)
        {
            var rules = GetBusinessLogicRules();
            List<BusinessObject> boList = new List<BusinessObject>();
            foreach (var rule in rules)
            {
                foreach (var bo in rule.BusinessObjects)
                {
                    // The name match is case-sensitive. SingleOrDefault throws if one business
                    // object has two primary-key properties with this name.
                    var prop = bo.Properties.SingleOrDefault(i => i.PrimaryKey.HasValue && i.PrimaryKey.Value && i.Name == primaryKey);
                    if (prop != null)
                        boList.Add(bo);
                }
            }
            return boList;
        }
        /// <summary>
        /// Entire collection of rules loaded into memory from disk
        /// </summary>
        public BindingList<ImportRulesDefFile> RuleFiles { get { return m_rules; } }


        /// <summary>
        /// A missing directory leaves the list empty. Only files matching importrules*.xml are
        /// read, in the order the file system returns them. Exceptions from FromFile are outside
        /// the try and reach the constructor's caller.
        /// </summary>
        private void refreshItems()
        {
            if (Directory.Exists(m_configDir))
            {
                DirectoryInfo folder = new DirectoryInfo(m_configDir);
                foreach (FileInfo file in folder.GetFiles("importrules*.xml"))
                {
                    var rule = ImportRulesDefFile.FromFile(file.FullName);
                    try
                    {
                        m_rules.Add(rule);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
    }
}
