/*
 * Declares the JSON configuration file types. Three of them add no members to JsonConfigFile,
 * while the mandator file and the credential store each own lists of their entries. Each list is
 * created with its file as parent, and each setter points a replacing list's Parent back at the
 * file, so a list assigned from outside still belongs to the file that holds it.
 */
using System;
using Belveza.Ftp4Elo.Configuration.Security;

namespace Belveza.Ftp4Elo.Configuration
{
    /// <summary>regexDefinitions.json</summary>
    [Serializable]
    public class RegexDefinitionFile : JsonConfigFile<RegexDefinitionFile>
    {
    }

    /// <summary>functionalRoles.json</summary>
    [Serializable]
    public class FunctionalRoleFile : JsonConfigFile<FunctionalRoleFile>
    {
    }

    /// <summary>webApps.json</summary>
    [Serializable]
    public class WebAppConfigFile : JsonConfigFile<WebAppConfigFile>
    {
    }

    /// <summary>mandatories.json: the mandators of the installation.</summary>
    [Serializable]
    public class MandatoryFile : JsonConfigFile<MandatoryFile>
    {
        DirtyBindingList<Mandatory> m_mandatories = null;

        public MandatoryFile()
        {
            // Built in the constructor with this file as parent, so even a file that was never
            // loaded has an empty, owned list.
            m_mandatories = new DirtyBindingList<Mandatory>(this);
        }

        public DirtyBindingList<Mandatory> Mandatories
        {
            get { return m_mandatories; }
            // A null list is not accepted, because its Parent is set without a check; the same
            // holds for the three lists of CredentialStoreFile.
            set { m_mandatories = value; m_mandatories.Parent = this; }
        }
    }

    /// <summary>credentials.json: the credentials the configuration refers to by id.</summary>
    [Serializable]
    public class CredentialStoreFile : JsonConfigFile<CredentialStoreFile>
    {
        DirtyBindingList<UserCredential> m_userCredentials = null;
        AIEndpointCollection m_aiEndpoints = null;
        DirtyBindingList<AzureClientSecret> m_azureClientSecrets = null;

        public CredentialStoreFile()
        {
            m_userCredentials = new DirtyBindingList<UserCredential>(this);
            // The AI endpoints use their own collection type, which also takes this file as its
            // parent.
            m_aiEndpoints = new AIEndpointCollection(this);
            m_azureClientSecrets = new DirtyBindingList<AzureClientSecret>(this);
        }

        public DirtyBindingList<UserCredential> UserCredentials
        {
            get { return m_userCredentials; }
            set { m_userCredentials = value; m_userCredentials.Parent = this; }
        }

        public AIEndpointCollection AIEndpoints
        {
            get { return m_aiEndpoints; }
            set { m_aiEndpoints = value; m_aiEndpoints.Parent = this; }
        }

        public DirtyBindingList<AzureClientSecret> AzureClientSecrets
        {
            get { return m_azureClientSecrets; }
            set { m_azureClientSecrets = value; m_azureClientSecrets.Parent = this; }
        }
    }
}
