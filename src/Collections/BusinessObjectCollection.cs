/*
 * Bindable list of business objects tied to one registry. The collection registers itself at
 * construction and hands the registry to every object it adds, inserts or replaces, which
 * registers that object's properties. Lookups return the first match or null.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;


namespace Belveza.Ftp4Elo.Configuration
{
	[Serializable()]
	public class BusinessObjectCollection : BindingList<BusinessObject>
	{
		private BusinessObjectRegistry m_registry = null;

		public BusinessObjectCollection(BusinessObjectRegistry registry)
		{
			registry.Register(this);
			m_registry = registry;
		}

		/// <summary>
		/// Rows created through AddNew already pass through InsertItem. Assigning the same registry
		/// again here is ignored by BusinessObject, so nothing is registered twice.
		/// </summary>
		protected override object AddNewCore()
		{
			object retVal = base.AddNewCore();
			if(retVal is BusinessObject)
			{
				((BusinessObject)retVal).Registry = m_registry;
			}
            return retVal;
        }

		protected override void InsertItem(int index, BusinessObject item)
		{
			base.InsertItem(index, item);
			item.Registry = m_registry;
		}

		protected override void SetItem(int index, BusinessObject item)
		{
			base.SetItem(index, item);
			item.Registry = m_registry;
		}
		public BusinessObject GetById(Guid id)
		{
			BusinessObject result = null;
            foreach(BusinessObject obj in this)
			{
				if(obj.ID.Equals(id))
				{
					result = obj;
					break;
				}
			}
			return result;
		}
		/// <summary>
		/// Names compare ignoring case.
		/// </summary>
		public BusinessObject GetByName(string name)
		{
			BusinessObject result = null;
            foreach (BusinessObject obj in this)
			{
				if(string.Compare(obj.Name, name, true) == 0)
				{
					result = obj;
					break;
				}
			}
			return result;
		}
	}
}
