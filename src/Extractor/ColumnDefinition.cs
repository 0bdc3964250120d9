/*
 * A name/value pair written as name and value elements, both starting null. Each setter raises a
 * change notification and marks the object dirty through CloningBase, which also supplies deep
 * cloning and MD5 fingerprinting.
 */
using System;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
    [Serializable]
    public class ColumnDefinition : CloningBase<ColumnDefinition>
    {
        #region private fields
        private string m_name;
        private string m_value;
        #endregion

        #region public properties
        [XmlElement ("name")]
        public string Name
        {
            get { return this.m_name; }
            set
            {
                this.m_name = value;
                this.RaisePropertyChanged("Name");
            }
        }
        [XmlElement ("value")]
        public string Value
        {
            get { return this.m_value; }
            set
            {
                this.m_value = value;
                this.RaisePropertyChanged("Value");
            }
        }
        #endregion
    }
}
