/*
 * JSON configuration file holding service instances and mailbox definitions; both collections are
 * created with this file as parent and re-parented when replaced.
 */
using Newtonsoft.Json;
using System;

namespace Belveza.Ftp4Elo.Configuration
{
    [Serializable]
    public class ServerConfigFile: JsonConfigFile<ServerConfigFile>
    {
        ServiceInstanceCollection m_serviceInstances = null;
        MailboxDefinitionCollection m_mailboxes = null;
        #region Initializer
        public ServerConfigFile()
        {
            m_serviceInstances = new ServiceInstanceCollection(this);
            m_mailboxes = new MailboxDefinitionCollection(this);
        }
        #endregion

        #region Properties
        public ServiceInstanceCollection ServiceInstances
        {
            get { return m_serviceInstances; }
            set { m_serviceInstances = value; m_serviceInstances.Parent = this; }
        }

        public MailboxDefinitionCollection Mailboxes
        {
            get { return m_mailboxes; }
            // Null becomes a new empty collection, so Mailboxes cannot be null after assignment,
            // unlike ServiceInstances.
            set { m_mailboxes = value == null ? new MailboxDefinitionCollection(this) : value; m_mailboxes.Parent = this; }
        }
        #endregion
    }
}
