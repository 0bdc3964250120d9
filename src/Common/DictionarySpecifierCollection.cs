using System.ComponentModel;

namespace Belveza.Ftp4Elo.Configuration
{
    /// <summary>
    /// BindingList of dictionary source specifiers
    /// </summary>
    [System.SerializableAttribute()   ]
    public class DictionarySpecifierCollection : BindingList<DictionarySpecifier>
    {
    }
}
