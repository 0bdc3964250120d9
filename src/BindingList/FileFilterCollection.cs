/*
 * A bindable list of FileFilter entries used by FileBasedAction.Filters.
 */
using System;
using System.ComponentModel;

namespace Belveza.Ftp4Elo.Configuration
{
    [Serializable]
    public class FileFilterCollection : BindingList<FileFilter>
    {
        public FileFilterCollection()
        {
        }
    }
}
