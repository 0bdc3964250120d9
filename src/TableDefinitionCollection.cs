/*
 * Bindable list of table definitions with no added behavior.
 */
using System.ComponentModel;
using System;

namespace Belveza.Ftp4Elo.Configuration
{
    [Serializable]
    public class TableDefinitionCollection : BindingList<TableDefinition>
    {
    }
}
