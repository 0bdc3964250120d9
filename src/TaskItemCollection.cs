/*
 * Bindable list of tasks that also exposes its owning ServerConfig, both as a property and through
 * IAssociatedServerConfig.
 */
using System.ComponentModel;
using System;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
    [Serializable]
    public class TaskItemCollection : BindingList<TaskItem>, IAssociatedServerConfig
    {
        protected ServerConfig m_parentConfig = null;
        /// <summary>
        /// Excluded from XML, so after deserialization it stays null until code sets it.
        /// </summary>
        [XmlIgnore]
        public ServerConfig ParentConfig
        {
            get { return m_parentConfig; }
            set { m_parentConfig = value; }
        }

        ServerConfig IAssociatedServerConfig.GetServerConfig()
        {
            return m_parentConfig;
        }
    }
}
