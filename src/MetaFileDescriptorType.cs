using System;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
    /// <summary>
    /// Type of meta document.
    /// </summary>
    public enum MetaFileDescriptorType
    {
        /// <summary>
        /// Meta document filter
        /// </summary>
        XSL,
        /// <summary>
        /// document meta parameters for plugin access
        /// </summary>
        Plugin,
        /// <summary>
        /// Meta document in open formatted XML
        /// </summary>
        XML,
        /// <summary>
        /// Meta document in INI format
        /// </summary>
        INI,
        /// <summary>
        /// Meta document in CSV format
        /// </summary>
        CSV,
        /// <summary>
        /// Meta document in JSON format
        /// </summary>
        JSON
}
}
