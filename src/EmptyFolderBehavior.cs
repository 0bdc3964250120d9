using System;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
    /// <summary>
    /// Ignore is explicitly 0 and is the default, and the later members follow as 1 to 4. Inserting
    /// a member mid-list renumbers the members after it.
    /// </summary>
    [Serializable]
    public enum EmptyFolderBehavior
    {
        /// <summary>
        /// Ignore the value in this field if it's empty. The action will not be skipped.
        /// </summary>
        Ignore=0,
        /// <summary>
        /// Skip the complete action if this field is empty.
        /// </summary>
        IgnoreIfNull,
        /// <summary>
        /// Keep the empty folders.
        /// </summary>
        Keep,
        /// <summary>
        /// Throw an error if this field is empty.
        /// </summary>
        ThrowError,
        /// <summary>
        /// Skip this field and continue with the next lower sublevel (i.e. a sublevel reference in EloIndexServer Builder based actions)
        /// </summary>
        SkipLevel
    }
}
