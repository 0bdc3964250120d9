/*
 * Defines a tree of configured elements that works with XML serialization and data binding. Each
 * Element has a type, value, condition, mask, meta mappings and ACL items, and keeps its children
 * in an ElementCollection. The links run both ways: the collection's Parent is the owning Element,
 * and inserting an item sets that item's Parent to the collection, so moving upward goes from
 * Element to ElementCollection to Element. Most property setters raise PropertyChanged so that
 * bound views refresh. Clone deep-copies a subtree, and FindByType searches the descendants
 * depth-first.
 */
using System;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
	[Serializable]
	[XmlRoot("element")]
	public class Element : ICloneable, System.ComponentModel.INotifyPropertyChanged
    {

        /// <summary>
        /// The field: target keeps the event's backing delegate out of binary serialization, so
        /// subscribers are not serialized with the element.
        /// </summary>
        [field: NonSerialized]
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        Guid? m_businessObjectMappingID = null;
        /// <summary>
        /// Created in the constructor with this element as its owner.
        /// </summary>
        ElementCollection m_children = null; 
		string m_condition = string.Empty;
        string m_maskId = string.Empty;
        bool m_mustExist = false;
		MetaMappingCollection m_metaMappings = new MetaMappingCollection();
        /// <summary>
        /// The collection that contains this element, set by ElementCollection.InsertItem; null for
        /// an element that was never inserted.
        /// </summary>
        ElementCollection m_parent = null;
        bool m_partialName = false;
        SortMode m_sortMode = SortMode.Manual;
        ElementType m_type = ElementType.Folder;
		string m_value = string.Empty;
        ElementAclItemCollection m_aclItems = new ElementAclItemCollection();
        EmptyFolderBehavior m_emptyFolderBehavior = EmptyFolderBehavior.Keep;

        /// <summary>
        /// Unlike the other strings this starts as null, so XmlSerializer leaves out objecttype
        /// until a value is set.
        /// </summary>
        string m_objectType = null;

		public Element()
		{
            m_children = new ElementCollection(this);
		}

		#region Implementation of ICloneable

		object ICloneable.Clone()
		{
			return this.Clone();
		}

		/// <summary>
		/// Makes a deep copy. ACL items and meta mappings are copied item by item, and children are
		/// cloned recursively; adding each cloned child to the new Children sets its Parent, so the
		/// copy gets its own parent links. The initializer writes the fields directly, so no
		/// PropertyChanged is raised, and the copy's own Parent is null.
		/// </summary>
		public Element Clone()
		{
			Element retVal =
				new Element()
				{
					m_type = this.m_type,
					m_value = this.m_value,
					m_businessObjectMappingID = this.m_businessObjectMappingID,
					m_condition = this.m_condition,
					m_maskId = this.m_maskId,
					m_mustExist = this.m_mustExist,
					m_partialName = this.m_partialName,
					m_sortMode = this.m_sortMode,
					m_emptyFolderBehavior = this.m_emptyFolderBehavior,
					m_objectType = this.m_objectType,
					m_aclItems = this.m_aclItems.Clone()
				};
			// Only these four properties of each mapping are copied into the new MetaMapping.
			foreach (MetaMapping mapping in m_metaMappings)
				retVal.m_metaMappings.Add(new MetaMapping { Condition = mapping.Condition, Caption = mapping.Caption, Source = mapping.Source, Destination = mapping.Destination });
			foreach (Element child in m_children)
				retVal.m_children.Add(child.Clone());
			return retVal;
		}

		#endregion

		/// <summary>
		/// Searches descendants only, never this element itself. Returns the first match in
		/// depth-first pre-order, or null.
		/// </summary>
		public Element FindByType(ElementType elementType)
		{
			return findByType(elementType, m_children);
		}

		private Element findByType(ElementType elementType, ElementCollection coll)
		{
			Element retVal = null;
			foreach (Element e in coll)
			{
				if(e.Type == elementType)
				{
					retVal = e;
					break;
				}
				else if(e.Children.Count > 0)
				{
					retVal = findByType(elementType, e.Children);
					if(retVal != null)
					{
						break;
					}
				}
			}
			return retVal;
		}



        [XmlArray("aclitems")]
        [XmlArrayItem("aclitem")]
        public ElementAclItemCollection AclItems
        {
            get
            {
                return m_aclItems;
            }
            set
            {
                m_aclItems = value;
                // AclItemsString depends on this list, so both property names are raised. Adding
                // or removing items inside the list raises nothing here.
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("AclItems"));
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("AclItemsString"));
                }
            }
        }

        /// <summary>
        /// Display only: null when there are no ACL items, otherwise the comma-separated text from
        /// ElementAclItemCollection.ToString.
        /// </summary>
        [XmlIgnore]
        public string AclItemsString
        {
            get
            {
                return m_aclItems.ToString();
            }
        }

		[XmlElement("businessobjectmappingid")]
		public Guid? BusinessObjectMappingID
		{
			get
			{
				return m_businessObjectMappingID;
			}
			set
			{
				 m_businessObjectMappingID = value;
                if (PropertyChanged != null) { PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("BusinessObjectMappingID")); }
            }
		}

		[XmlArray("children")]
		[XmlArrayItem("element")]
		public ElementCollection Children
		{
			get
			{
				return this.m_children;
			}
			// Makes this element the owner of the assigned collection. Unlike most setters here,
			// it raises no PropertyChanged.
			set
			{
				this.m_children = value;
				this.m_children.Parent = this;
			}
        }

		[XmlAttribute("condition")]
		public string Condition
		{
			get
			{
				return this.m_condition;
			}
			set
			{
                this.m_condition = value;
                if (PropertyChanged != null) { PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Condition")); }
            }
        }

        [XmlAttribute("emptyfolderbehavior")]
        public EmptyFolderBehavior EmptyFolderBehavior
        {
            get
            {
                return this.m_emptyFolderBehavior;
            }
            set
            {
                this.m_emptyFolderBehavior = value;
                if (PropertyChanged != null) { PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("EmptyFolderBehavior")); }
            }
        }

		[XmlAttribute("maskid")]
		public string MaskId
		{
			get
			{
				return this.m_maskId;
			}
			set
			{
                this.m_maskId = value;
                if (PropertyChanged != null) { PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("MaskId")); }
            }
        }

        [XmlArray("metamappings")]
		[XmlArrayItem("mapping")]
		public MetaMappingCollection MetaMappings
		{
			get
			{
				return this.m_metaMappings;
			}
			set
			{
                this.m_metaMappings = value;
                if (PropertyChanged != null) { PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("MetaMappings")); }
            }
        }

		[XmlElement("mustexist")]
		public bool MustExist
		{
			get
			{
				return this.m_mustExist;
			}
			set
			{
                this.m_mustExist = value;
                if (PropertyChanged != null) { PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("MustExist")); }
            }
        }

        [XmlElement("objecttype")]
        public string ObjectType
        {
            get
            {
                return m_objectType;
            }

            set
            {
                m_objectType = value;
                if (PropertyChanged != null) { PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ObjectType")); }
            }
        }

		/// <summary>
		/// Left out of XML and JSON because it points back up the tree; serializing it would loop
		/// from child to parent and back.
		/// </summary>
		[XmlIgnore]
		[Newtonsoft.Json.JsonIgnore]
		public ElementCollection Parent
		{
			get
			{
				return this.m_parent;
			}
			set
			{
                this.m_parent = value;
                if (PropertyChanged != null) { PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Parent")); }
            }
        }

        [XmlAttribute("partialname")]
        public bool PartialName
        {
            get
            {
                return m_partialName;
            }
            set
            {
                m_partialName = value;
                if (PropertyChanged != null) { PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("PartialName")); }
            }
        }

        [XmlAttribute("sortmode")]
        public SortMode SortMode
        {
            get
            {
                return m_sortMode;
            }
            set
            {
                m_sortMode = value;
                if (PropertyChanged != null) { PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("SortMode")); }
            }
        }

        [XmlAttribute("type")]
		public ElementType Type
		{
			get
			{
				return this.m_type;
			}
			set
			{
                this.m_type = value;
                if (PropertyChanged != null) { PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Type")); }
            }
        }

        [XmlElement("value")]
		public string Value
		{
			get
			{
				return this.m_value;
			}
			set
			{
                this.m_value = value;
                if (PropertyChanged != null) { PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Value")); }
            }
        }


		/// <summary>
		/// Lists bound to elements show their Value.
		/// </summary>
		public override string ToString()
		{
			return m_value;
		}
	}


    /// <summary>
    /// One ACL entry for an element: a user or group id, rights flags, an item type and an optional
    /// condition. Clone and RaisePropertyChanged come from the base class.
    /// </summary>
    [Serializable]
    public class ElementAclItem : CloningBase<ElementAclItem>
    {
        string m_condition = null;
        string m_userOrGroupId = null;
        AclRights m_rights = AclRights.NONE;
        AclItemType m_itemType = AclItemType.MustExist;

        [System.Xml.Serialization.XmlElement("condition")]
        public string Condition
        {
            get
            {
                return m_condition;
            }
            set
            {
                m_condition = value;
                RaisePropertyChanged("Condition");
            }
        }

        [System.Xml.Serialization.XmlElement("itemtype")]
        public AclItemType ItemType
        {
            get
            {
                return m_itemType;
            }
            set
            {
                m_itemType = value;
                RaisePropertyChanged("ItemType");
            }
        }

        [System.Xml.Serialization.XmlElement("rights")]
        public AclRights Rights
        {
            get
            {
                return m_rights;
            }
            set
            {
                m_rights = value;
                RaisePropertyChanged("Rights");
            }
        }


        [System.Xml.Serialization.XmlElement("userorgroupid")]
        public string UserOrGroupId
        {
            get
            {
                return m_userOrGroupId;
            }
            set
            {
                m_userOrGroupId = value;
                RaisePropertyChanged("UserOrGroupId");
            }
        }


        /// <summary>
        /// Formats the id followed by one letter per granted right, in the fixed order R, W, D, E,
        /// L. For example READ|WRITE|LIST gives "id (RWL)", and NONE gives "id (none)". A null id
        /// produces only the suffix.
        /// </summary>
        public override string ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append(this.UserOrGroupId);
            if (this.Rights != AclRights.NONE)
            {
                sb.Append(" (");
                
                if (this.Rights.HasFlag(AclRights.READ)) sb.Append("R");
                if (this.Rights.HasFlag(AclRights.WRITE)) sb.Append("W");
                if (this.Rights.HasFlag(AclRights.DELETE)) sb.Append("D");
                if (this.Rights.HasFlag(AclRights.EDIT)) sb.Append("E");
                if (this.Rights.HasFlag(AclRights.LIST)) sb.Append("L");

                sb.Append(")");
            }
            else
            {
                sb.Append(" (none)");
            }

            return sb.ToString();
        }

    }
    [Serializable]
    public class ElementAclItemCollection : System.ComponentModel.BindingList<ElementAclItem>
    {
        /// <summary>
        /// Each item is copied through its own Clone rather than shared with the source list.
        /// </summary>
        public ElementAclItemCollection Clone()
        {
            ElementAclItemCollection retVal = new ElementAclItemCollection();

            foreach (ElementAclItem aci in this)
            {
                retVal.Add((ElementAclItem)aci.Clone());
            }

            return retVal;
        }

        public override string ToString()
        {
            // An empty list gives null, not an empty string.
            string retVal = null;

            if (this.Count > 0)
            {
                string[] arr = new string[this.Count];

                int i = 0;
                foreach (ElementAclItem aci in this)
                {
                    arr[i++] = aci.ToString();
                }

                retVal = string.Join(", ", arr);
            }

            return retVal;
        }
    }

    /// <summary>
    /// Bindable list of child elements that knows its owning element and sets itself as Parent on
    /// every element inserted.
    /// </summary>
    [Serializable]
	public class ElementCollection : System.ComponentModel.BindingList<Element>
	{
        Element m_parent = null;

        /// <summary>
        /// Leaves Parent null until Element.Children assigns an owner.
        /// </summary>
        public ElementCollection()
		{
		}

        public ElementCollection(Element parentElement)
		{
			m_parent = parentElement;
		}



        /// <summary>
        /// In BindingList both Add and Insert go through InsertItem, so every added element gets
        /// its Parent set. Removing an element does not clear its Parent.
        /// </summary>
        protected override void InsertItem(int index, Element item)
        {
            base.InsertItem(index, item);
            item.Parent = this;
        }


		/// <summary>
		/// Checks direct items only, using a culture-sensitive, case-sensitive comparison. Returns
		/// the first match or null.
		/// </summary>
		public Element FindByValue(string val)
		{
			Element retVal = null;
			foreach (Element e in this.Items)
			{
				if (string.Compare(e.Value, val) == 0)
				{
					retVal = e;
					break;
				}
			}
			return retVal;
		}

        [System.Xml.Serialization.XmlIgnore]
        public Element Parent
        {
            get
            {
                return this.m_parent;
            }
            set
            {
                this.m_parent = value;
            }
        }
    }
}
