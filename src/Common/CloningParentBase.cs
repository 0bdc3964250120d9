/*
 * Extends CloningBase so that a change to a child object also marks its parent dirty. The parent
 * link is NonSerialized, so clones and MD5 hashes drop it, and it must be set again on a copy.
 */
using System;
using Newtonsoft.Json;
using System.Xml.Serialization;
using System.ComponentModel;

namespace Belveza.Ftp4Elo.Configuration
{
    [Serializable]
    public class CloningParentBase : CloningBase<CloningParentBase>
    {
        [NonSerialized]
        private IDirty m_parentObject;

        [JsonIgnore]
        [XmlIgnore]
        [Browsable(false)]
        public IDirty ParentObject
        {
            get { return this.m_parentObject; }
            set { this.m_parentObject = value; }
        }

        protected override void OnPropertyChanged(string propName)
        {
            base.OnPropertyChanged(propName);

            if (this.ParentObject != null)
            {
                this.ParentObject.IsDirty = true;
            }
        }
    }
}
