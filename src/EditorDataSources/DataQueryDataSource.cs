/*
 * Supplies an editor list with every query held by a DataQueryManager that is built with a null
 * argument, sorted by Name without regard to case and returned as plain objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belveza.Forms.Attributes;

namespace Belveza.Ftp4Elo.Configuration.EditorDataSources
{
    public class DataQueryDataSource : EditorDataSource
    {
        public DataQueryDataSource(object[] parameters, Type relativeType = null) : base(parameters, relativeType)
        {

        }

        public override IList<object> GetDataObjects()
        {
            // A new manager is created on each call, so each list reflects the queries the manager
            // holds at that moment.
            DataQueryManager parser = new DataQueryManager(null);
            return parser.Queries.Values.OrderBy(x => x.Name, StringComparer.OrdinalIgnoreCase).Cast<object>().ToList();
        }
    }
}
