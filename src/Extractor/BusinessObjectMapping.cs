/*
 * Maps a business object, held by a nullable ID, to a mask name and a list of property mappings.
 * It resolves the object's display name through its registry. The registry is excluded from XML
 * and JSON; the owning BusinessObjectMappingCollection sets it when an item is added or replaced,
 * and without it BusinessObjectName is null.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
	[Serializable]
	public class BusinessObjectMapping : IDObjectBase
	{
		#region private fields

		private Guid? m_objectId = null;
		private string m_maskName = null;
		private BusinessObjectPropertyMappingCollection m_propertyMappings = new BusinessObjectPropertyMappingCollection();
		private BusinessObjectRegistry m_registry = null;

		#endregion

		#region public properties

		[XmlIgnore]
		public String BusinessObjectName
		{
			get
			{
				String ret = null;

				// The name is resolved by ID through the registry's import rule each time it is
				// read. It stays null if either the registry or the ID is missing, or if no object
				// has that ID.
				if (this.m_registry != null && this.m_objectId != null)
				{
					BusinessObject busObj = this.m_registry.ImportRule.BusinessObjects.GetById(m_objectId.Value);
					if (busObj != null)
					{
						ret = busObj.Name;
					}
				}

				return ret;
			}
		}

		[XmlIgnore]
		public String DisplayName
		{
			get { return this.ToString(); }
		}

		[XmlElement ("maskname")]
		public String MaskName
		{
			get { return this.m_maskName; }
			set
			{
				this.m_maskName = value;
				this.RaisePropertyChanged("MaskName");
			}
		}

		[XmlElement ("objectid")]
		public Nullable<Guid> ObjectID
		{
			get { return this.m_objectId; }
			set
			{
				this.m_objectId = value;
				this.RaisePropertyChanged("ObjectID");
			}
		}

		[XmlArray ("propertymappings")]
		[XmlArrayItem ("propertymapping")]
		public BusinessObjectPropertyMappingCollection PropertyMappings
		{
			get { return this.m_propertyMappings; }
			set
			{
				this.m_propertyMappings = value;
				this.RaisePropertyChanged("PropertyMappings");
			}
		}

		[XmlIgnore]
		[Newtonsoft.Json.JsonIgnore]
		public BusinessObjectRegistry Registry
		{
			get { return this.m_registry; }
			set
			{
				// Both branches store the value. Unlike the other setters, no change notification
				// is raised, so a new registry does not mark the object dirty.
				if (value != null && !value.Equals(this.m_registry))
				{
					this.m_registry = value;
				}
				else
					this.m_registry = value;
			}
		}

		#endregion

		#region public methods

		/// <summary>
		/// Object name "Customer" with mask "Invoice" gives "Customer (Invoice)". Only the mask
		/// gives "Invoice", and neither gives "&lt;invalid&gt;".
		/// </summary>
		public override string ToString()
		{
			String ret = "<invalid>";
			if (!String.IsNullOrEmpty(this.MaskName))
				ret = this.MaskName;
			if (!String.IsNullOrEmpty(this.BusinessObjectName))
			{
				ret = this.BusinessObjectName;
				if (!String.IsNullOrEmpty(this.MaskName))
					ret += " (" + this.MaskName + ")";
			}
			return ret;
		}

		#endregion
	}
}
