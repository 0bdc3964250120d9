using Belveza.ECM.Formats.Xml;
using System;

namespace Belveza.Ftp4Elo.Configuration
{
    /// <summary>
    /// Which type of action to trigger
    /// </summary>
    [Serializable]
    public class SAPRepositoryAction : CloningBase<SAPRepositoryAction>
    {
		/// <summary>
		/// Name of the RFC to call, if any
		/// </summary>
		[System.Xml.Serialization.XmlElement("rfcname")]
		public string RFCName
		{
			get
            {
                return m_rfcName;
            }
            set
            {
                m_rfcName = value;
                // There is no equality check, so assigning the same value still raises a
                // notification.
                RaisePropertyChanged("RFCName");
            }
        }
		/// <summary>
		/// Folder ID to restrict the search to, if any
		/// </summary>
		[System.Xml.Serialization.XmlElement("searchfolderid")]
		public string SearchFolderId
        {
            get
            {
                return m_searchFolderId;
            }
            set
            {
                m_searchFolderId = value;
                RaisePropertyChanged("SearchFolderId");
            }
        }

		/// <summary>
		/// Key to search for, if any
		/// </summary>
		[System.Xml.Serialization.XmlElement("searchkey")]
		public string SearchKey
        {
            get
            {
                return m_searchKey;
            }
            set
            {
                m_searchKey = value;
                RaisePropertyChanged("SearchKey");
            }
        }

		/// <summary>
		/// Mask name to restrict the search to, if any
		/// </summary>
		[System.Xml.Serialization.XmlElement("searchmaskname")]
		public string SearchMaskName
        {
            get
            {
                return m_searchMaskName;
            }
            set
            {
                m_searchMaskName = value;
                RaisePropertyChanged("SearchMaskName");
            }
        }

		/// <summary>
		/// Maximum results for the search, if any. If 0, unlimited results.
		/// </summary>
		[System.Xml.Serialization.XmlElement("searchmax")]
		public int? SearchMax
        {
            get
            {
                return m_searchMax;
            }
            set
            {
                m_searchMax = value;
                // Notification names are literal strings and must be renamed together with the
                // property.
                RaisePropertyChanged("SearchMax");
            }
        }

		/// <summary>
		/// Registered function to use for the search, if any
		/// </summary>
		[System.Xml.Serialization.XmlElement("searchregisteredfunction")]
		public string SearchRegisteredFunction
        {
            get
            {
                return m_searchRegisteredFunction;
            }
            set
            {
                m_searchRegisteredFunction = value;
                RaisePropertyChanged("SearchRegisteredFunction");
            }
        }

        /// <summary>
        /// Type of action. If <i>SearchAndRedirect</i>, searchmask, searchregisteredfunction and searchmax properties will be used.
        /// If <i>BarcodeUpload</i>, RFCName will be called with the location of the stored file.
        /// </summary>
		[System.Xml.Serialization.XmlElement("type")]
        public SAPRepositoryActionType Type
        {
            // Only the type decides which of the other properties are read. The search fields and
            // RFCName can all be set at once, and changing the type does not clear them.
            get
            {
                return m_type;
            }
            set
            {
                m_type = value;
                RaisePropertyChanged("Type");
            }
        }

        /// <summary>
        /// Null means the searchmax element was absent, which stays distinct from an explicit 0.
        /// </summary>
        private int? m_searchMax = null;
        private string m_searchFolderId=null;
        private string m_searchKey = null;
        private string m_searchMaskName = null;
        private string m_searchRegisteredFunction = null;
        private string m_rfcName = null;

        /// <summary>
        /// XmlSerializer keeps this default when the type element is missing, so a configuration
        /// without it is read as BarcodeUpload.
        /// </summary>
        private SAPRepositoryActionType m_type = SAPRepositoryActionType.BarcodeUpload;
    }
}
