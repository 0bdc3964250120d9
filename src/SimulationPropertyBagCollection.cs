/*
 * Bindable list of property bags that raises list-change events for data binding.
 */
using System.ComponentModel;
using System;

namespace Belveza.Ftp4Elo.Configuration
{
    [Serializable]
    public class SimulationPropertyBagCollection : BindingList<SimulationPropertyBag>
    {
    }
}
