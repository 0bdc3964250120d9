using System;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace Belveza.Ftp4Elo.Configuration
{
    /// <summary>
    /// A DocTypeProperty contains a type specific definition for a property contained in a DocType.
    /// </summary>
	[System.SerializableAttribute()]
	public class DocTypeProperty : IDObjectBase
	{
		private string m_name;
		private string m_aspectAliasName;
		private string m_aspectName;
		/// <summary>
		/// Excluded from binary serialization. A deserialized property has no parent until a
		/// DocTypePropertyCollection links it, so until then it resolves as General.
		/// </summary>
		[System.NonSerialized]
		private DocTypeDefinition m_parentDocType;

		/// <summary>
		/// Gets or sets the name. (Aspectname)
		/// </summary>
		/// <value>The name.</value>
		[XmlElement("name")]
		public string Name
		{
			get
			{
				return m_name;
			}
			set
			{
				m_name = value;
				RaisePropertyChanged("Name");
			}
		}

		/// <summary>
		/// Gets or sets the name of the aspect alias.
		/// </summary>
		/// <value>The name of the aspect alias.</value>
		[XmlElement("aspectaliasname")]
		public string AspectAliasName
		{
			get
			{
				return m_aspectAliasName;
			}
			set
			{
				m_aspectAliasName = value;
				RaisePropertyChanged("AspectAliasName");
			}
		}

		/// <summary>
		/// Gets or sets the name of the aspect.
		/// </summary>
		/// <value>The name of the aspect.</value>
		[XmlElement("aspectname")]
		public string AspectName
		{
			get
			{
				return m_aspectName;
			}
			set
			{
				m_aspectName = value;
				RaisePropertyChanged("AspectName");
			}
		}

		/// <summary>
		/// Gets or sets the general type of the property.
		/// </summary>
		/// <value>The type of the prop.</value>
		[XmlElement("generaltype")]
		public GeneralPropertyType GeneralPropertyType
		{
			get
			{
				return m_generalPropType;
			}
			set
			{
				m_generalPropType = value;
				RaisePropertyChanged("GeneralPropertyType");
				// PropertyTypeValue is derived from the three type fields. It is notified even
				// when the changed field is not the one the current schema uses.
				RaisePropertyChanged("PropertyTypeValue");
			}
		}


		/// <summary>
		/// Gets or sets the type of the elo gen1 property.
		/// </summary>
		/// <value>The type of the elo gen1 property.</value>
		[XmlElement("gen1type")]
		public EloGen1PropertyType EloGen1PropertyType
		{
			get
			{
				return m_gen1PropType;
			}
			set
			{
				m_gen1PropType = value;
				RaisePropertyChanged("EloGen1PropertyType");
				RaisePropertyChanged("PropertyTypeValue");
			}
		}


		/// <summary>
		/// Gets or sets the type of the elo gen2 property.
		/// </summary>
		/// <value>The type of the elo gen2 property.</value>
		[XmlElement("gen2type")]
		public EloGen2PropertyType EloGen2PropertyType
		{
			get
			{
				return m_gen2PropType;
			}
			set
			{
				m_gen2PropType = value;
				RaisePropertyChanged("EloGen2PropertyType");
				RaisePropertyChanged("PropertyTypeValue");
			}
		}

        [XmlIgnore]
	    [JsonIgnore]
        public DocTypeDefinition ParentDocType
        {
            get { return m_parentDocType; }
            set { m_parentDocType = value; }
        }

        /// <summary>
        /// The three type values are stored independently, and only the one for the effective
        /// schema is read or written. Example: under EloGeneration2, setting 5 stores
        /// (EloGen2PropertyType)5 and leaves the Gen1 and General types unchanged. Values are cast
        /// without any range check.
        /// </summary>
        [XmlIgnore]
        [JsonIgnore]
        public int PropertyTypeValue
		{
			get
			{
				switch (GetEffectiveSchema())
				{
				case DocTypeSchema.EloGeneration1:
					return (int)this.EloGen1PropertyType;
				case DocTypeSchema.EloGeneration2:
					return (int)this.EloGen2PropertyType;
				}
				// General, and any schema without its own case, falls back to GeneralPropertyType.
				return (int)this.GeneralPropertyType;
			}
			set
			{
				switch (GetEffectiveSchema())
				{
				case DocTypeSchema.EloGeneration1:
					this.EloGen1PropertyType = (EloGen1PropertyType)value;
					break;
				case DocTypeSchema.EloGeneration2:
					this.EloGen2PropertyType = (EloGen2PropertyType)value;
					break;
				default:
					this.GeneralPropertyType = (GeneralPropertyType)value;
					break;
				}
			}
		}


        /// <summary>
        /// A missing parent and the Auto schema are both treated as General. Callers therefore
        /// never receive Auto.
        /// </summary>
        public DocTypeSchema GetEffectiveSchema()
        {
            if (ParentDocType == null || ParentDocType.DocTypeSchema == DocTypeSchema.Auto)
                return DocTypeSchema.General;
            return ParentDocType.DocTypeSchema;
        }

        /// <summary>
        /// The defaults apply separately per schema, so switching schema exposes a different
        /// default.
        /// </summary>
        private EloGen1PropertyType m_gen1PropType = EloGen1PropertyType.String;
		private EloGen2PropertyType m_gen2PropType = EloGen2PropertyType.Text;
		private GeneralPropertyType m_generalPropType = GeneralPropertyType.String;
	}
}
