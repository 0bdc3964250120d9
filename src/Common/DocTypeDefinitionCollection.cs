using System.ComponentModel;

namespace Belveza.Ftp4Elo.Configuration
{
    /// <summary>
    /// BindingList of DocType definitions
    /// </summary>
    [System.SerializableAttribute()   ]
    public class DocTypeDefinitionCollection : BindingList<DocTypeDefinition>
    {
    }
}
