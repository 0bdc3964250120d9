/*
 * Lists the names of Tomcat services read through TomcatOptions.FromRegistry for an editor list.
 * When the first parameter is a non-empty string, only names that contain it are kept. The match
 * is case-sensitive, so "tomcat" does not match "Tomcat10".
 */
using Belveza.Forms.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceProcess;
using Belveza.Management.Tomcat;

namespace Belveza.Ftp4Elo.Configuration.EditorDataSources
{
    public class TomcatServiceDataSource : EditorDataSource
    {
        public TomcatServiceDataSource(object[] parameters, Type relType = null) : base(parameters, relType) { }


        public override IList<object> GetDataObjects()
        {
            List<object> data = new List<object>();
            IList<TomcatOptions> options = TomcatOptions.FromRegistry();

            if (Parameters != null && Parameters.Length > 0)
            {
                // A first parameter that is not a string becomes null through the as cast, and
                // then no filter is applied.
                string partialName = Parameters[0] as string;
                if(!(string.IsNullOrEmpty(partialName)))
                {
                    options = options.Where(i => i.ServiceName.Contains(partialName)).ToList();
                }
            }

            // Names keep the order that FromRegistry returned, because no sort is applied.
            data.AddRange(options.Select(i => i.ServiceName));
            return data;                      
        }
    }
}
