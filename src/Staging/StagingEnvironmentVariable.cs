/*
 * Describes a staging environment variable as an alias name plus a link object type, each
 * serialized as an XML element and raising a property-changed notification on every set. The
 * collection is a BindingList, so adding or removing variables raises list-change events.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.ComponentModel;

namespace Belveza.Ftp4Elo.Configuration.Staging
{
    [Serializable()]
    public class StagingEnvironmentVariable : CloningBase<StagingEnvironmentVariable>
    {
        protected string m_aliasName = null;
        /// <summary>
        /// A new variable refers to a Repository unless ObjectType is set.
        /// </summary>
        protected StagingLinkObjectType m_objectType = StagingLinkObjectType.Repository;

        [XmlElement("aliasname")]
        public string AliasName
        {
            get { return m_aliasName; }
            set
            {
                m_aliasName = value;
                RaisePropertyChanged("AliasName");
            }
        }

        [XmlElement("objecttype")]
        public StagingLinkObjectType ObjectType
        {
            get { return m_objectType; }
            set
            {
                m_objectType = value;
                RaisePropertyChanged("ObjectType");
            }
        }
    }

    /// <summary>
    /// A synchronized collection of StagingEnvironmentVariable.
    /// </summary>
    public class StagingEnvironmentVariableCollection : BindingList<StagingEnvironmentVariable>
    {

    }
}
