using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
    /// <summary>
    /// Types of ELO properties in a generation 1 repository.
    /// </summary>
    public enum EloGen1PropertyType
    {
        /// <summary>
        /// 100 Char Text
        /// </summary>
        Text,
        /// <summary>
        /// Unlimited characters
        /// </summary>
        String,
        /// <summary>
        /// Legacy Date
        /// </summary>
        LegacyDate,
        /// <summary>
        /// European format Date
        /// </summary>
        Date,
        /// <summary>
        /// List of text values
        /// </summary>
        List,
        /// <summary>
        /// Thesaurus
        /// </summary>
        Thesaurus,
        /// <summary>
        /// ELO user property
        /// </summary>
        User,
        /// <summary>
        /// Numeric
        /// </summary>
        Numeric,
        /// <summary>
        /// Real 6/3
        /// </summary>
        Real,
        /// <summary>
        /// Real 6/1
        /// </summary>
        Real1,
        /// <summary>
        /// Real 6/2
        /// </summary>
        Real2,
        /// <summary>
        /// Real 6/4
        /// </summary>
        Real4,
        /// <summary>
        /// Real 6/6
        /// </summary>
        Real6,
        /// <summary>
        /// Relation
        /// </summary>
        Relation
    }
}
