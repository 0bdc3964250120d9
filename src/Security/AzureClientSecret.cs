/*
 * Holds one Entra application credential for the credential store, with three data actions
 * attached for validation, certificate creation and public key export. The client secret and the
 * PFX password share one set rule: null, empty or already encrypted values are stored as given,
 * and other values are encrypted first. The getters decrypt. HasPFX reports whether a certificate
 * is present, embedded or by file name. ToAzureADAppConfig carries only the tenant, the
 * application id and the decrypted secret.
 */
using System;
using Belveza.Azure.Common;
using Belveza.Forms.Attributes;

namespace Belveza.Ftp4Elo.Configuration.Security
{
    /// <summary>
    /// An Azure (Entra) application credential of the credential store: a client secret or a PFX certificate.
    /// The client secret and PFX password are held encrypted in memory; the getters decrypt them,
    /// so credentials.json holds them in clear text.
    /// </summary>
    [System.Serializable]
    [DataAction(ActionType = typeof(AzureClientSecretValidationAction), Caption = "Validate", Tooltip = "Validates the application's credentials against the tenant")]
    [DataAction(ActionType = typeof(CreateSelfSignedAction), Caption = "Create self-signed certificate", Tooltip = "Creates a self-signed certificate as embedded PFX data")]
    [DataAction(ActionType = typeof(ExportPublicKeyAction), Caption = "Export public key", Tooltip = "Writes the certificate's public key as a .cer file")]
    public class AzureClientSecret : CloningBase<AzureClientSecret>
    {
        private string m_id;
        private string m_tenantId;
        private string m_applicationId;
        private string m_applicationName;
        private string m_clientSecret;
        private byte[] m_pfxFileData;
        private string m_pfxFileName;
        private string m_pfxPassword;
        private DateTime? m_validUntil;
        private string m_extendedInformationJson;

        public AzureClientSecret()
        {
            // Each new credential gets a fresh Guid string as id, and
            // PopulateMailboxDefinitionAction finds credentials by this id, ignoring case.
            m_id = Guid.NewGuid().ToString();
        }

        [DataEditor(ReadOnly = true)]
        public string Id
        {
            get { return m_id; }
            set { m_id = value; RaisePropertyChanged("Id"); }
        }

        [DataCell]
        public string TenantId
        {
            get { return m_tenantId; }
            set { m_tenantId = value; RaisePropertyChanged("TenantId"); }
        }

        [DataCell]
        public string ApplicationId
        {
            get { return m_applicationId; }
            set { m_applicationId = value; RaisePropertyChanged("ApplicationId"); }
        }

        [DataCell]
        public string ApplicationName
        {
            get { return m_applicationName; }
            set { m_applicationName = value; RaisePropertyChanged("ApplicationName"); }
        }

        public string ClientSecret
        {
            // Unlike UserCredential.Password, this getter does not check IsEncrypted first.
            // Whatever the field holds, including null or empty, goes to DecryptPassword as it is.
            get { return Belveza.Security.Utils.DecryptPassword(m_clientSecret); }
            // For example, "abc" is encrypted before it is stored, an encrypted string is stored
            // as it is, and "" stays "".
            set { m_clientSecret = string.IsNullOrEmpty(value) || Belveza.Security.Utils.IsEncrypted(value) ? value : Belveza.Security.Utils.EncryptPassword(value); RaisePropertyChanged("ClientSecret"); }
        }

        /// <summary>
        /// The embedded certificate bytes; a non-empty array makes HasPFX true even without
        /// PfxFileName.
        /// </summary>
        public byte[] PfxFileData
        {
            get { return m_pfxFileData; }
            set { m_pfxFileData = value; RaisePropertyChanged("PfxFileData"); }
        }

        public string PfxFileName
        {
            get { return m_pfxFileName; }
            set { m_pfxFileName = value; RaisePropertyChanged("PfxFileName"); }
        }

        public string PfxPassword
        {
            get { return Belveza.Security.Utils.DecryptPassword(m_pfxPassword); }
            set { m_pfxPassword = string.IsNullOrEmpty(value) || Belveza.Security.Utils.IsEncrypted(value) ? value : Belveza.Security.Utils.EncryptPassword(value); RaisePropertyChanged("PfxPassword"); }
        }

        [DataCell]
        public DateTime? ValidUntil
        {
            get { return m_validUntil; }
            set { m_validUntil = value; RaisePropertyChanged("ValidUntil"); }
        }

        [DataEditor(ReadOnly = true)]
        public string ExtendedInformationJson
        {
            get { return m_extendedInformationJson; }
            set { m_extendedInformationJson = value; RaisePropertyChanged("ExtendedInformationJson"); }
        }

        /// <summary>
        /// True when a certificate is given, embedded or as a file.
        /// </summary>
        public bool HasPFX()
        {
            // An empty array does not count, and a file name counts only if it is not blank. No
            // data and the name " " give false, while a one-byte array gives true.
            return (m_pfxFileData != null && m_pfxFileData.Length > 0) || !string.IsNullOrWhiteSpace(m_pfxFileName);
        }

        public AzureADAppConfig ToAzureADAppConfig()
        {
            // The certificate fields are not part of this config, so it serves only secret-based
            // sign-in.
            return new AzureADAppConfig { TenantId = TenantId, ClientId = ApplicationId, ClientSecret = ClientSecret };
        }

        public override string ToString()
        {
            // Falls back to the application id when the name is null or empty.
            return string.IsNullOrEmpty(m_applicationName) ? m_applicationId : m_applicationName;
        }
    }
}
