/*
 * Merges a list of structures into a shared StructureTree. Each structure's elements are treated
 * as a path from the root, and existing nodes are reused by Value, so common prefixes appear only
 * once.
 */
using System.Xml.Serialization;
using System.ComponentModel;
using System;

namespace Belveza.Ftp4Elo.Configuration
{
    [Serializable]
    public class StructureCollection : BindingList<Structure>
    {
        public StructureTree FillStructureTree(StructureTree stree)
        {
            int schemeCounter = 0;

            foreach (Structure structure in Items)
            {
                ElementCollection stElements = stree;
                foreach (Element element in structure)
                {
                    Element nextNode = stElements.FindByValue(element.Value);
                    if (nextNode == null)
                    {
                        nextNode = element.Clone();
                        stElements.Add(nextNode);
                    }
                    stElements = nextNode.Children;
                }
                var targetElem = new Element();
                // Only the first structure ends in a Document leaf. For example, paths A/B and A/C
                // give A with children B and C, where B ends in Document and C in Reference. An
                // empty structure adds its leaf at the root.
                if (schemeCounter == 0)
                    targetElem.Type = ElementType.Document;
                else
                    targetElem.Type = ElementType.Reference;
                stElements.Add(targetElem);

                schemeCounter++;
            }
            return stree;
        }
    }
}
