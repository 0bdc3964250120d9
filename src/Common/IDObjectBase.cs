using System;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
    /// <summary>
    /// Base of the configuration objects that are referenced by their Guid.
    /// </summary>
    [Serializable]
    public abstract class IDObjectBase : CloningBase<IDObjectBase>
    {
        /// <summary>
        /// Every instance gets a new Guid; loading from XML replaces it with the stored id.
        /// </summary>
        private Guid m_id = Guid.NewGuid();

        [XmlElement("id")]
        public Guid ID
        {
            get { return this.m_id; }
            set
            {
                this.m_id = value;
                RaisePropertyChanged("ID");
            }
        }
    }
}
