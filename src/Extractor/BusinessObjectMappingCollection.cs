/*
 * Binding list of business object mappings that gives every added, inserted or replaced item its
 * registry. It also subscribes the registry to its ListChanged events, so any list change rebuilds
 * the registry's flat property list. A null registry makes the constructor throw.
 */
using System.ComponentModel;

namespace Belveza.Ftp4Elo.Configuration
{
	[System.Serializable]
	public class BusinessObjectMappingCollection : BindingList<BusinessObjectMapping>
	{

		#region private fields

		private BusinessObjectRegistry m_registry = null;

		#endregion

		#region c'tors

		public BusinessObjectMappingCollection (BusinessObjectRegistry registry)
		{
			registry.Register(this);
			this.m_registry = registry;
		}

		#endregion

		#region protected methods

		/// <summary>
		/// AddNew creates the item through the base class, so it still needs the registry assigned
		/// here.
		/// </summary>
		protected override object AddNewCore()
		{
			var item = base.AddNewCore();
			if (item is BusinessObjectMapping)
			{
				((BusinessObjectMapping)item).Registry = this.m_registry;
			}

			return item;
		}

		protected override void InsertItem(int index, BusinessObjectMapping item)
		{
			base.InsertItem(index, item);
			item.Registry = this.m_registry;
		}

		protected override void SetItem(int index, BusinessObjectMapping item)
		{
			base.SetItem(index, item);
			item.Registry = this.m_registry;
		}

		#endregion
	}
}
