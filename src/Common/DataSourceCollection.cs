/*
 * Keeps the configured data sources as a bindable list, remembers the server configuration owning
 * it and finds entries by name.
 */
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
	/// <summary>
	/// BindingList collection of Data sources
	/// </summary>
	[System.SerializableAttribute()]
	public class DataSourceCollection : BindingList<DataSource>, IAssociatedServerConfig
	{
		/// <summary>
		/// Parent server configuration
		/// </summary>
		[XmlIgnore]
		public ServerConfig ParentConfig
		{
			get
			{
				return m_parentConfig;
			}
			set
			{
				m_parentConfig = value;
			}
		}
		/// <summary>
		/// Case-insensitive, so "Main" finds an entry named "MAIN"; with duplicate names the first
		/// in list order wins, and no match returns null.
		/// </summary>
		public DataSource GetByName(string dataSourceName)
		{
			return this.FirstOrDefault(i => string.Compare(i.Name, dataSourceName, true) == 0);
		}


		#region IAssociatedServerConfig Members

		ServerConfig IAssociatedServerConfig.GetServerConfig()
		{
			return m_parentConfig;
		}

		#endregion

		/// <summary>
		/// Marked XmlIgnore, so it stays null after loading until the owner assigns it.
		/// </summary>
		protected ServerConfig m_parentConfig = null;
	}
}
