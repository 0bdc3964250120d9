/*
 * Collects IndexServer connection settings by repository name and hands out one IXContext per
 * name, created on first request and cached until Dispose. Settings come either from the enabled
 * repositories of a server configuration or from single configs; both routes end in AddConfig,
 * which also sets a default repository name when none is set yet. Both dictionaries ignore case
 * under the current culture, so "Archive" and "archive" share one entry.
 */
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Configuration;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Configuration.Tasks;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belveza.Ftp4Elo.Configuration
{
    public class IXContextProvider : IDisposable
    {
        public Dictionary<string, ELOIXConfig> ConfigDic { get; set; } = new Dictionary<string, ELOIXConfig>(StringComparer.CurrentCultureIgnoreCase);
        public Dictionary<string, IXContext> ContextInstances { get; set; } = new Dictionary<string, IXContext>(StringComparer.CurrentCultureIgnoreCase);
        public String DefaultRepositoryName { get; set; }

		private String m_appId;
		private String m_appVersion;
        private bool m_checkoutKeywordLists = false;

        /// <summary>
        /// appId and appVersion are stamped on every config added through AddServerConfig;
        /// checkoutKeywordLists is passed to each new IXContext.
        /// </summary>
        public IXContextProvider(string appId, string appVersion, bool checkoutKeywordLists = false)
        {
            m_appId = appId;
            m_appVersion = appVersion;
            m_checkoutKeywordLists = checkoutKeywordLists;
        }

        public void Dispose()
        {
            // Each context is disposed inside its own try, so one failure does not stop the rest;
            // ConfigDic is kept, so GetIXContext can build fresh contexts later.
            foreach (var kvp in ContextInstances)
            {
                try
                {
                    kvp.Value.Dispose();
                }
                catch (Exception) { }
            }
            ContextInstances.Clear();
        }

        public void AddServerConfig(ServerConfig config, ELOIXConfig templateConfig = null)
        {
            var repositories = from i in config.Repositories.GetELORepositories(true).OfType<Repository>() where i.Enabled select i;
            foreach (var repository in repositories)
            {
                ELOIXConfig ixConfig = null;
                // The first enabled repository becomes the default only if none is set yet, and a
                // repository flagged Default overrides it below; if several are flagged, the last
                // one wins.
                if (String.IsNullOrEmpty(DefaultRepositoryName)) DefaultRepositoryName = repository.AliasName;

                if (templateConfig != null)
                {
                    // The template is cloned so its own settings stay untouched; the URL, and
                    // unless SSO is used the user and password, come from the repository.
                    ixConfig = templateConfig.Clone();
                    ixConfig.JavaClientProfileName = null;
                    ixConfig.IndexServerURL = repository.EndPointURL;

					if (!templateConfig.UseSSO)
					{
						ixConfig.UserName = repository.UserName;
						ixConfig.Password = repository.Password;
					}
                }
                else
                {
                    ixConfig = repository.GetIXConfig(false, null, m_appId, m_appVersion);
                }
                ixConfig.ApplicationVersion = m_appVersion;
                ixConfig.ApplicationID = m_appId;

                AddConfig(ixConfig, repository.AliasName);

                if (repository.Default)
                {
                    DefaultRepositoryName = repository.AliasName;
                }
            }
        }

        public void AddConfig(ELOIXConfig ixConfig, String repName = null)
        {
            // Without a name, the archive name parsed from the IndexServer URL becomes the key; an
            // existing entry with the same name is replaced.
            if (String.IsNullOrEmpty(repName))
            {
                ELOIXUrlParser urlParser = new ELOIXUrlParser(ixConfig.IndexServerURL);
                repName = urlParser.GetArcName();
            }

            ConfigDic[repName] = ixConfig;

            if (String.IsNullOrEmpty(DefaultRepositoryName)) DefaultRepositoryName = repName;
        }

        public ELOIXWrapper GetIXWrapper(String repName = null)
        {
            IXContext ixContext = GetIXContext(repName);
            if (ixContext != null) return ixContext.IXWrapper;
            return null;
        }

        public IXContext GetIXContext(String repName = null)
        {
            // With no name the default is used; if that is empty too, the key is null and the
            // lookup throws, and a name missing from ConfigDic throws KeyNotFoundException when
            // the context is built.
            if (String.IsNullOrEmpty(repName)) repName = DefaultRepositoryName;
            if (ContextInstances.ContainsKey(repName))
            {
                return ContextInstances[repName];
            }
            else
            {
                IXContext ixContext = new IXContext(ConfigDic[repName], m_checkoutKeywordLists);
                ContextInstances[repName] = ixContext;
                return ixContext;
            }
        }
    }
}
