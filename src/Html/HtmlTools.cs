/*
 * Extension methods on an HtmlAgilityPack document that remove a named attribute from every
 * element carrying it and return the number removed. The style and class variants pass fixed names
 * to the general method.
 */
using System.Collections.Generic;
using HtmlAgilityPack;

namespace Belveza.Ftp4Elo.Configuration.Html
{
    public static class HtmlTools
    {

        public static int RemoveAttributes(this HtmlDocument html, string attrName)
        {
            // SelectNodes returns the elements that carry the attribute, or null when there are
            // none, in which case 0 is returned.
            var nodes = html.DocumentNode.SelectNodes("//@" + attrName);
            int removed = 0;
            if(nodes != null)
            {
                foreach(var node in nodes)
                {
                    node.Attributes[attrName].Remove();
                    removed++;
                }
            }
            return removed;
        }

        public static int RemoveStyleAttributes(this HtmlDocument html)
        {
            return html.RemoveAttributes("style");
        }

        public static int RemoveClassAttributes(this HtmlDocument html)
        {
            return html.RemoveAttributes("class");
        }

    }
}
