/*
 * A bindable list of FieldMapping entries, with change events from BindingList.
 */
using System;
using System.ComponentModel;

namespace Belveza.Ftp4Elo.Configuration
{
    [Serializable]
    public class FieldMappingCollection : BindingList<FieldMapping>
    {
        public FieldMappingCollection()
        {
        }
    }
}
