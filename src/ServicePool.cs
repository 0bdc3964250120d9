using System;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
	/// <summary>
	/// Defines display types for service pools, they can be generic, for various OS types
	/// or represent an FTP4ELO instance or a DDI4ELO instance
	/// </summary>
	public enum ServicePoolType
	{
		GenericWindowsService, GenericLinuxService, GenericMacService, FTP4ELO, DDI4ELO
	}


	/// <summary>
	/// A named pool of services with a display type. Edits to the serialized fields are reported
	/// through RaisePropertyChanged.
	/// </summary>
	[Serializable()]
	public class ServicePool:CloningBase<ServicePool>
	{
		private string m_caption = null;
		string m_name = null;
		string m_services = null;
		ServicePoolType m_type = ServicePoolType.GenericWindowsService;
		/// <summary>
		/// Kept out of binary and XML serialization. After deserialization it stays null until the
		/// pool is inserted into a ServicePoolCollection.
		/// </summary>
		[NonSerialized]
		private ServicePoolCollection m_parent = null;

		[XmlElement("caption")]
		public string Caption
		{
			get { return m_caption; }
			set { m_caption = value; RaisePropertyChanged("Caption");}
		}

		[XmlElement("name")]
		public string Name
		{
			get { return m_name; }
			set { m_name = value; RaisePropertyChanged("Name");}
		}

		[XmlElement("services")]
		public string Services
		{
			get { return m_services; }
			set { m_services = value; RaisePropertyChanged("Services");}
		}

		/// <summary>
		/// Unlike the other setters, setting Parent raises no change notification.
		/// </summary>
		[XmlIgnore]
		public ServicePoolCollection Parent
		{
			get { return m_parent; }
			set { m_parent = value; }
		}

		[XmlElement("Type")]
		public ServicePoolType Type
		{
			get { return m_type; }
			set { m_type = value; RaisePropertyChanged("Type");}
		}

	}
}
