/*
 * Bindable list of SAP repository actions that raises change notifications when items are added or
 * removed.
 */
using System;
using System.ComponentModel;

namespace Belveza.Ftp4Elo.Configuration
{
    [Serializable]
    public class SAPRepositoryActionCollection : BindingList<SAPRepositoryAction>
    {
        public SAPRepositoryActionCollection() : base() { }
    }
}
