/*
 * Plain binding list of property mappings with no added behaviour.
 */
using System.ComponentModel;

namespace Belveza.Ftp4Elo.Configuration
{
	[System.Serializable]
	public class BusinessObjectPropertyMappingCollection : BindingList<BusinessObjectPropertyMapping>
	{
	}
}
