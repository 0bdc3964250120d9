/*
 * Element collection that serves as the root of a structure tree, with a depth-first search for
 * the first element of a given type.
 */
using System.Xml.Serialization;
using System;

namespace Belveza.Ftp4Elo.Configuration
{
    [Serializable]
    [XmlRoot("structuretree")]
    public class StructureTree : ElementCollection
    {
        public StructureTree() : base()
        {
        }

        /// <summary>
        /// True when an element of type Document exists at any depth.
        /// </summary>
        public bool HasDocument()
        {
            Element e = FindByType(ElementType.Document);
            return e != null;
        }

        public Element FindByType(ElementType elementType)
        {
            return findByType(elementType, this);
        }

        /// <summary>
        /// Each element is checked before its children are searched, so the match on the earliest
        /// branch wins. A matching element's children are never searched, and null means no match.
        /// </summary>
        private Element findByType(ElementType elementType, ElementCollection coll)
        {
            Element ret = null;
            foreach (Element elem in coll)
            {
                if (elem.Type == elementType)
                {
                    ret = elem;
                    break;
                }
                else if (elem.Children.Count > 0)
                {
                    ret = findByType(elementType, elem.Children);
                    if (ret != null) break;
                }
            }
            return ret;
        }
    }
}
