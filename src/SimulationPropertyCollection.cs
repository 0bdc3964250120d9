/*
 * Bindable list of simulation properties that can insert or update a property by name.
 */
using System.ComponentModel;
using System;
using System.Linq;

namespace Belveza.Ftp4Elo.Configuration
{
    [Serializable]
    public class SimulationPropertyCollection : BindingList<SimulationProperty>
    {
        public void Set(string propName, object propValue)
        {
            // Names are matched case-insensitively; if two properties share a name ignoring case,
            // SingleOrDefault throws.
            SimulationProperty sp = this.SingleOrDefault(i => string.Compare(i.Name, propName, true) == 0);
            if (sp == null)
            {
                sp = new SimulationProperty();
                sp.Name = propName;
                Add(sp);
            }
            // The value is stored as text, so a null value becomes an empty string; Type keeps its
            // current or default value.
            sp.Value = Convert.ToString(propValue);
        }
    }
}
