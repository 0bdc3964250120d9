/*
 * Binding list of SimulationWorkflow items, without added behaviour.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
	public class SimulationWorkflowCollection : BindingList<SimulationWorkflow>
	{
	}
}
