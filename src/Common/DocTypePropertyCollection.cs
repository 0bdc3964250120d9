/*
 * Holds a document type's property definitions and keeps each item's ParentDocType equal to the
 * collection's parent, whether items are inserted, replaced, created through AddNew or the parent
 * itself changes.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace Belveza.Ftp4Elo.Configuration
{
    /// <summary>
    /// DocTypePropertyCollection defines the format of property definitions contained in a docType.
    /// </summary>
    [System.SerializableAttribute()]
	public class DocTypePropertyCollection : BindingList<DocTypeProperty>
    {
        public DocTypePropertyCollection()
        {
        }

        public DocTypePropertyCollection(DocTypeDefinition parent)
        {
            Parent = parent;
        }

        /// <summary>
        /// Excluded from binary, XML and JSON serialisation, so after loading it is null until the
        /// owning definition reassigns it; until then items fall back to the General schema.
        /// </summary>
        [System.NonSerialized]
        private DocTypeDefinition m_parent;
        [XmlIgnore]
        [JsonIgnore]
        public DocTypeDefinition Parent
        {
            get { return m_parent; }
            set
            {
                m_parent = value;
                foreach (var docTypeProperty in from i in this where i!=null select i as DocTypeProperty)
                {
                    docTypeProperty.ParentDocType = m_parent;
                }
                
            }
        }

        protected override object AddNewCore()
        {
            object newItem =  base.AddNewCore();
            DocTypeProperty i = newItem as DocTypeProperty;
            if (i != null) i.ParentDocType = m_parent;
            return newItem;
        }
        protected override void InsertItem(int index, DocTypeProperty item)
        {
          // Parent is set before the base call so ListChanged handlers already see the right
          // schema; null entries are accepted and skipped.
          if(item!=null)  item.ParentDocType =m_parent;
          base.InsertItem(index, item);
        }

        protected override void SetItem(int index, DocTypeProperty item)
        {
            if (item != null) item.ParentDocType = m_parent;
            base.SetItem(index, item);
        }
    }
}
