/*
 * A named, described set of properties belonging to a solution, serializable to XML. Assigning a
 * registry hands the object's property collection to that registry.
 */
using System;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
	[Serializable()]
	public class BusinessObject : IDObjectBase
	{
		private string m_name = null;
		private string m_description = null;
		private BusinessObjectPropertyCollection m_properties = new BusinessObjectPropertyCollection();
		private BusinessObjectRegistry m_registry = null;
		private string m_solutionName = null;

		[XmlElement("description")]
		public string Description
		{
			get { return m_description; }
			set
			{
				m_description = value;
				RaisePropertyChanged("Description");
			}
		}

		[XmlElement("name")]
		public string Name
		{
			get { return m_name; }
			set
			{
				m_name = value;
				RaisePropertyChanged("Name");
			}
		}

		[XmlArray("properties")]
		[XmlArrayItem("property")]
		public BusinessObjectPropertyCollection Properties
		{
			get { return m_properties; }
			set
			{
				m_properties = value;
				RaisePropertyChanged("Properties");
			}
		}

		/// <summary>
		/// Excluded from both XML and JSON output. The registry link is therefore rebuilt by
		/// whoever holds the object, for example BusinessObjectCollection when the object is added.
		/// </summary>
		[XmlIgnore()]
		[Newtonsoft.Json.JsonIgnore]
		public BusinessObjectRegistry Registry
		{
			get { return m_registry; }
			set
			{
				// Only a non-null registry that differs from the current one triggers
				// registration. Assigning the same registry again does not register the properties
				// twice, and assigning null just detaches.
				if(value != null && !value.Equals(m_registry))
				{
					m_registry = value;
					m_registry.Register(m_properties);
					
				}
				else m_registry = value;
			}
		}

		[XmlElement("solutionname")]
		public string SolutionName
		{
			get { return m_solutionName; }
			set
			{
				m_solutionName = value;
				RaisePropertyChanged("SolutionName");
			}
		}

		public override string ToString()
		{
			return Name;
		}

    }
}
