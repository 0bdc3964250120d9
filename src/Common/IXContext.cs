/*
 * Holds one open IndexServer connection for a repository, together with its archive name and a
 * cached array of keyword lists. The constructor connects at once and reads the archive name.
 * Keyword lists are checked out either in the constructor or on the first read of KeywordLists.
 * Reset drops the cache so that the next read fetches them again, and Dispose releases the
 * wrapper.
 */
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Configuration;
using log4net;
using System;
using System.Reflection;
using EloixClient.IndexServer;

namespace Belveza.Ftp4Elo.Configuration
{
    public class IXContext : IDisposable
    {
        EloixClient.IndexServer.Keyword[] m_keywords = null;
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The connection is made here, so construction fails if the server cannot be reached;
        /// checkoutKeywordLists only moves the keyword fetch from first access to construction.
        /// </summary>
        public IXContext(ELOIXConfig ixConfig, bool checkoutKeywordLists = false)
        {
            if (log.IsInfoEnabled) log.Info("Connecting to IndexServer " + ixConfig.IndexServerURL);
            this.IXWrapper = new ELOIXWrapper(ixConfig);
            ArcName = IXWrapper.GetArcName();

            if (log.IsInfoEnabled) log.Info("Checking out keywords lists...");
            if (checkoutKeywordLists) KeywordLists = IXWrapper.IndexServer.checkoutKeywords(null, KeywordC.mbView, -1, LockC.NO);
        }

        public String ArcName { get; set; }
        public ELOIXWrapper IXWrapper { get; set; }
        public EloixClient.IndexServer.Keyword[] KeywordLists
        {
            // property will be lazy initialized if not already done to improve performance on frequent access
            get
            {
                if (m_keywords == null)
                {
                    m_keywords = IXWrapper.IndexServer.checkoutKeywords(null, KeywordC.mbView, -1, LockC.NO);
                }
                return m_keywords;
            }
            set
            {
                m_keywords = value;
            }
        }

        public void Reset()
        {
            if (KeywordLists != null) KeywordLists = null;
        }

        public void Dispose()
        {
            if (IXWrapper != null)
            {
                IXWrapper.Dispose();
                // Nulling the wrapper makes a second Dispose call do nothing.
                IXWrapper = null;
            }
        }
    }
}
