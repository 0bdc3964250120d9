/*
 * Keeps a flat list of every property of every business object in one import rule. The list is
 * rebuilt whenever a registered binding list reports a change. This class offers no way to
 * unsubscribe a list once it is registered.
 */
using System;
using Belveza.Ftp4Elo.Configuration;
using System.ComponentModel;

namespace Belveza.Ftp4Elo.Configuration
{
	[Serializable]
	public class BusinessObjectRegistry
	{
		#region private fields

		private BusinessObjectPropertyCollection m_allProperties = new BusinessObjectPropertyCollection();
		private ImportRule m_importRule = null;

		#endregion

		#region c'tors

		public BusinessObjectRegistry(ImportRule importRule)
		{
			this.m_importRule = importRule;
		}

		#endregion

		#region public properties

		public ImportRule ImportRule
		{
			get { return this.m_importRule; }
		}

		#endregion

		#region public methods

		public void Register(IBindingList bl)
		{
			bl.ListChanged += new ListChangedEventHandler(bl_ListChanged);
		}

		public BusinessObjectPropertyCollection AllProperties
		{
			get { return this.m_allProperties; }
		}

		private void bl_ListChanged(object sender, ListChangedEventArgs e)
		{
			this.RefreshAllProperties();
		}

		public void RefreshAllProperties()
		{
			// With no import rule, the existing list is left untouched rather than cleared.
			if (this.m_importRule != null)
			{
				// Clear and then one Add per property, so listeners on AllProperties see a reset
				// followed by one added item each.
				this.m_allProperties.Clear();

				foreach (BusinessObject busObj in this.m_importRule.BusinessObjects)
				{
					foreach (BusinessObjectProperty prop in busObj.Properties)
					{
						this.m_allProperties.Add(prop);
					}
				}
			}
		}

		#endregion
	}
}
