using System;
using Belveza.Forms.Attributes;

namespace Belveza.Ftp4Elo.Configuration
{
    /// <summary>
    /// Informations about the SAP ArchiveLink connection
    /// </summary>
    [Serializable]
    public class SAPConnectionInfo : CloningParentBase
    {
        /// <summary>
        /// Object ID to be compared as an arraylink query string
        /// </summary>
        [System.Xml.Serialization.XmlElement("objectid"),ConfigEditor("Object-ID",Rank=1)]
        public string ObjectID
        {
            get
            {
                return m_objectId;
            }
            set
            {
                m_objectId = value;
                // The name passed must match the property name exactly, because change listeners
                // look the property up by that string.
                RaisePropertyChanged("ObjectID");
            }
        }

        /// <summary>
        /// Repository to be compared as an arraylink query string
        /// </summary>
        [System.Xml.Serialization.XmlElement("repository")]
        public string Repository
		{
			get
			{
				return m_repository;
			}
			set
			{
				m_repository = value;
				// Raised on every assignment, even when the value is unchanged.
				RaisePropertyChanged("Repository");
			}
		}

		/// <summary>
        /// Document type to be compared as an arraylink query string
        /// </summary>
        [System.Xml.Serialization.XmlElement("sapobject")]
        public string SAPObject
		{
			get
			{
				return m_sapObject;
			}
			set
			{
				m_sapObject = value;
                RaisePropertyChanged("SAPObject");
			}
		}

		/// <summary>
		/// All three stay null when their XML elements are absent, so readers must treat null as
		/// unset.
		/// </summary>
		private string m_repository = null;
		private string m_objectId = null;
        private string m_sapObject = null;
	}
}
