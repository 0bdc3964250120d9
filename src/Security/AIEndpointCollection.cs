/*
 * Defines one AI endpoint record and a list type that holds such records. Each endpoint setter
 * stores the new value and then raises a change notification carrying the property's name. The
 * list type passes an optional parent to its DirtyBindingList base.
 */
using Belveza.Forms.Attributes;

namespace Belveza.Ftp4Elo.Configuration.Security
{
    [System.Serializable]
    public class AIEndpoint : CloningBase<AIEndpoint>
    {
        private string m_id;
        private string m_endpointUrl;
        private string m_model;
        private string m_secretKey;
        /// <summary>
        /// New endpoints start as AzureAI until a caller assigns another type.
        /// </summary>
        private AIEndpointType m_type = AIEndpointType.AzureAI;

        public AIEndpoint()
        {
            // Each instance gets a fresh GUID string as Id, so new entries differ even before any
            // other field is filled.
            m_id = System.Guid.NewGuid().ToString();
        }

        [DataEditor(ReadOnly = true)]
        public string Id
        {
            get { return m_id; }
            set { m_id = value; RaisePropertyChanged("Id"); }
        }

        [DataCell]
        public string EndpointUrl
        {
            get { return m_endpointUrl; }
            set { m_endpointUrl = value; RaisePropertyChanged("EndpointUrl"); }
        }

        [DataCell]
        public AIEndpointType Type
        {
            get { return m_type; }
            set { m_type = value; RaisePropertyChanged("Type"); }
        }

        [DataCell]
        public string Model
        {
            get { return m_model; }
            set { m_model = value; RaisePropertyChanged("Model"); }
        }

        [DataCell]
        public string SecretKey
        {
            get { return m_secretKey; }
            set { m_secretKey = value; RaisePropertyChanged("SecretKey"); }
        }

        public override string ToString()
        {
            // The display text is the Model when it has at least one character, otherwise the Id;
            // for example, a new endpoint with no Model shows its GUID.
            return string.IsNullOrEmpty(Model) ? Id : Model;
        }
    }

    [System.Serializable]
    public class AIEndpointCollection : DirtyBindingList<AIEndpoint>
    {
        public AIEndpointCollection(IDirty parent = null) : base(parent)
        {
        }
    }
}
