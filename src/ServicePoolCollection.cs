/*
 * Binding list of ServicePool items that sets each item's Parent to this list whenever one is
 * inserted, replaced or created through AddNew. It also carries the owning ServerConfig, which
 * GetServerConfig returns for IAssociatedServerConfig.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;

namespace Belveza.Ftp4Elo.Configuration
{
	[Serializable()]
	public class ServicePoolCollection : BindingList<ServicePool>, IAssociatedServerConfig
	{
		[XmlIgnore]
		public ServerConfig ParentConfig
		{
			get { return m_parentConfig; }
			set { m_parentConfig = value; }
		}

		public ServerConfig GetServerConfig()
		{
			return m_parentConfig;
		}

		private ServerConfig m_parentConfig = null;

		protected override void InsertItem(int index, ServicePool item)
		{
			base.InsertItem(index, item);
			item.Parent = this;
		}

		protected override void SetItem(int index, ServicePool item)
		{
			base.SetItem(index, item);
			item.Parent = this;
		}

		protected override object AddNewCore()
		{
			object result = base.AddNewCore();
			((ServicePool)result).Parent = this;
			return result;
		}
	}
}
