using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
    /// <summary>
    /// Object representing an apikey for a specific client
    /// </summary>
    [Serializable()]
    public class APIKey : CloningBase<APIKey>
    {
        #region Members

        /// <summary>
        /// Null until set; XmlSerializer writes no attribute for a null string, so an unset value
        /// is left out.
        /// </summary>
        private string m_appName    = null;
        private string m_key        = null;

        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the app name
        /// </summary>
        [XmlAttribute("appname")]
        public string AppName
        {
            get
            {
                return m_appName;
            }
            set
            {
                m_appName = value;
                // Raised after the field is assigned so handlers reading AppName see the new
                // value; it fires on every set, even an unchanged one.
                RaisePropertyChanged("AppName");
            }
        }

        /// <summary>
        /// Gets or sets vthe API Key
        /// </summary>
        [XmlAttribute("key")]
        public string Key
        {
            get
            {
                return m_key;
            }
            set
            {
                m_key = value;
                RaisePropertyChanged("Key");
            }
        }
        #endregion
    }

    /// <summary>
    /// Collection holding API keys 
    /// </summary>
    [Serializable()]
    public class APIKeyCollection : BindingList<APIKey>
    {

    }
}
