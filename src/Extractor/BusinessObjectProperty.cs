/*
 * Describes one field of a business object: name, caption, data type, default value, layout
 * position, size and an optional validity check, each written as its own XML element. Every field
 * starts null except the type, which starts as String. Setters raise change notifications through
 * the inherited RaisePropertyChanged. Instances sort by Rank, and unranked ones come before ranked
 * ones.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;

namespace Belveza.Ftp4Elo.Configuration
{
	[Serializable]
	public class BusinessObjectProperty : IDObjectBase, IComparable<BusinessObjectProperty>
	{
		#region private fields

		private String m_caption = null;
		private String m_defaultValue = null;
		private String m_name = null;
		private Nullable<int> m_rank = null;
		private BusinessPropertyType m_type = BusinessPropertyType.String;
		private Nullable<Guid> m_validityCheckID = null;
		private Nullable<int> m_row = null;
		private Nullable<int> m_column = null;
		private Nullable<int> m_colSpan = null;
		private String m_chapter = null;
		private Nullable<int> m_size = null;
		private String m_className = null;
		private String m_keyName = null;
		private Nullable<bool> m_primaryKey = null;

		#endregion

		#region public properties

		[XmlElement ("caption")]
		public String Caption
		{
			get { return this.m_caption; }
			set
			{
				this.m_caption = value;
				this.RaisePropertyChanged("Caption");
			}
		}

		[XmlElement ("column")]
		public Nullable<int> Column
		{
			get { return this.m_column; }
			set
			{
				this.m_column = value;
				this.RaisePropertyChanged("Column");
			}
		}

		[XmlElement ("defaultvalue")]
		public String DefaultValue
		{
			get { return this.m_defaultValue; }
			set
			{
				this.m_defaultValue = value;
				this.RaisePropertyChanged("DefaultValue");
			}
		}

		[XmlElement ("keyname")]
		public String KeyName
		{
			get { return this.m_keyName; }
			set
			{
				this.m_keyName = value;
				this.RaisePropertyChanged("KeyName");
			}
		}

		[XmlElement ("name")]
		public String Name
		{
			get { return this.m_name; }
			set
			{
				this.m_name = value;
				this.RaisePropertyChanged("Name");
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

		[XmlElement ("rank")]
		public Nullable<int> Rank
		{
			get { return this.m_rank; }
			set
			{
				this.m_rank = value;
				this.RaisePropertyChanged("Rank");
			}
		}

		[XmlElement ("row")]
		public Nullable<int> Row
		{
			get { return this.m_row; }
			set
			{
				this.m_row = value;
				this.RaisePropertyChanged("Row");
			}
		}
		
		[XmlElement ("colspan")]
		public Nullable<int> ColSpan
		{
			get { return this.m_colSpan; }
			set
			{
				this.m_colSpan = value;
				this.RaisePropertyChanged("ColSpan");
			}
		}

		[XmlElement ("chapter")]
		public String Chapter
		{
			get { return this.m_chapter; }
			set
			{
				this.m_chapter = value;
				this.RaisePropertyChanged("Chapter");
			}
		}

		[XmlElement ("size")]
		public Nullable<int> Size
		{
			get { return this.m_size; }
			set
			{
				this.m_size = value;
				this.RaisePropertyChanged("Size");
			}
		}

		[XmlElement ("classname")]
		public String ClassName
		{
			get { return this.m_className; }
			set 
			{ 
				this.m_className = value;
				this.RaisePropertyChanged("ClassName");
			}
		}

		[XmlElement ("type")]
		public BusinessPropertyType Type
		{
			get { return this.m_type; }
			set
			{
				this.m_type = value;
				this.RaisePropertyChanged("Type");
			}
		}

		/// <summary>
		/// Converts to and from the enum's number without a range check. Setting it goes through
		/// Type, so the change is reported as "Type".
		/// </summary>
		[XmlIgnore]
		public int TypeInt
		{
			get { return (int)this.m_type; }
			set { this.Type = (BusinessPropertyType)value; }
		}

		/// <summary>
		/// The element name is used exactly as spelled when reading and writing XML, so renaming it
		/// changes which element is read.
		/// </summary>
		[XmlElement ("validitiycheckid")]
		public Nullable<Guid> ValidityCheckID
		{
			get { return this.m_validityCheckID; }
			set
			{
				this.m_validityCheckID = value;
				this.RaisePropertyChanged("ValidityCheckID");
			}
		}

		#endregion

		#region public methods

		/// <summary>
		/// Ranks 2 and 5 give a negative result. A null rank against 3 also gives a negative
		/// result, because Nullable.Compare puts null first. Two null ranks give 0, and a null
		/// other counts as a null rank.
		/// </summary>
		public int CompareTo(BusinessObjectProperty other)
		{
			if (this.Rank.HasValue && other != null && other.Rank.HasValue)
				return this.Rank.Value.CompareTo(other.Rank.Value);
			else
				return Nullable.Compare(this.Rank, other?.Rank);
		}

		#endregion

		#region public properties

		[XmlIgnore]
		public bool HasValidityCheck
		{
			get
			{
				// True whenever an ID is set, whether or not that ID matches an existing check.
				return this.m_validityCheckID.HasValue;
			}
		}
		#endregion
	}
}
