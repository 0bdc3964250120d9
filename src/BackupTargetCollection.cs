/*
 * Bindable list of backup targets that can report the server configuration owning it. The owner
 * must set ParentConfig; until then GetServerConfig returns null.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
	[Serializable()]
	public class BackupTargetCollection : BindingList<BackupTarget>, IAssociatedServerConfig
	{
		protected ServerConfig m_parentConfig = null;

        [XmlIgnore]
        public ServerConfig ParentConfig
        {
            get { return m_parentConfig; }
            set { m_parentConfig = value; }
        }
		#region IAssociatedServerConfig Member

        ServerConfig IAssociatedServerConfig.GetServerConfig()
        {
            return m_parentConfig;
        }

		#endregion
	}
}
