/*
 * Binding list of business object properties with a linear lookup by ID that returns the first
 * match, or null when nothing matches.
 */
using System.ComponentModel;
using System;

namespace Belveza.Ftp4Elo.Configuration
{
	[System.Serializable]
	public class BusinessObjectPropertyCollection : BindingList<BusinessObjectProperty>
	{
		#region public methods

		public BusinessObjectProperty GetById(Guid id)
		{
			BusinessObjectProperty ret = null;

			foreach (BusinessObjectProperty property in this)
			{
				if (property.ID.Equals(id))
				{
					ret = property;
					break;
				}
			}

			return ret;
		}

		#endregion

	}
}
