// Stand-in for the maker's library Belveza.ECM.Formats.Xml (not obtainable): the meta key list a search query keeps.
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Belveza.ECM.Formats.Xml
{
    [Serializable]
    public class XMLMetaKey
    {
        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlText]
        public string Value { get; set; }
    }

    [Serializable]
    public class XMLMetaKeyCollection : BindingList<XMLMetaKey>
    {
    }
}
