/*
 * Holds a nullable property ID together with an import mapping string, an export mapping string,
 * and its own optional primary-key flag and validity check ID. Every field starts null, and each
 * setter raises a change notification through the inherited RaisePropertyChanged, which marks the
 * object dirty.
 */
using System;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
	[Serializable]
	public class BusinessObjectPropertyMapping : IDObjectBase
	{
		#region private fields

		private Nullable<Guid> m_propertyId = null;
		private String m_importMapping = null;
		private String m_exportMapping = null;
		private Nullable<Guid> m_validityCheckId = null;
		private Nullable<bool> m_primaryKey = null;

		#endregion


		#region public properties

		[XmlElement ("exportmapping")]
		public String ExportMapping
		{
			get { return this.m_exportMapping; }
			set
			{
				this.m_exportMapping = value;
				this.RaisePropertyChanged("ExportMapping");
			}
		}

		[XmlElement ("importmapping")]
		public String ImportMapping
		{
			get { return this.m_importMapping; }
			set
			{
				this.m_importMapping = value;
				this.RaisePropertyChanged("ImportMapping");
			}
		}

		[XmlElement ("primarykey")]
		public Nullable<bool> PrimaryKey
		{
			get { return this.m_primaryKey; }
			set
			{
				this.m_primaryKey = value;
				this.RaisePropertyChanged("PrimaryKey");
			}
		}

		[XmlElement ("propertyid")]
		public Nullable<Guid> PropertyID
		{
			get { return this.m_propertyId; }
			set
			{
				this.m_propertyId = value;
				this.RaisePropertyChanged("PropertyID");
			}
		}

		/// <summary>
		/// Uses the same XML element name, spelled the same way, as
		/// BusinessObjectProperty.ValidityCheckID.
		/// </summary>
		[XmlElement ("validitiycheckid")]
		public Nullable<Guid> ValidityCheckID
		{
			get { return this.m_validityCheckId; }
			set
			{
				this.m_validityCheckId = value;
				this.RaisePropertyChanged("ValidityCheckID");
			}
		}

		#endregion


	}
}
