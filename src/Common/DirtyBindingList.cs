/*
 * Extends BindingList so that each insertion, replacement or removal marks an owning IDirty object
 * as changed and points each CloningParentBase item's ParentObject at that owner. The owner comes
 * from the constructor or the Parent property and may be null, in which case items get a null
 * parent and nothing is marked dirty.
 */
using System.ComponentModel;

namespace Belveza.Ftp4Elo.Configuration
{
    /// <summary>
    /// A version of the BindingList class the list object can notify at changes
    /// </summary>
    /// <typeparam name="T"></typeparam>
   [System.SerializableAttribute()   ]
    public class DirtyBindingList<T> : BindingList<T>
    {
        private IDirty m_parent = null;

        public DirtyBindingList(IDirty parent=null)
        {
            m_parent = parent;
        }


        protected override object AddNewCore()
        {
            return base.AddNewCore();
        }


        /// <summary>
        /// The base call raises ListChanged before ParentObject is assigned, so handlers see the
        /// new item without its parent yet.
        /// </summary>
        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            CloningParentBase newItem = item as CloningParentBase;
            if (newItem != null)
                newItem.ParentObject = m_parent;

            if (m_parent != null)
                m_parent.IsDirty = true;
        }
        protected override void RemoveItem(int index)
        {
            // Read before the base removal, since afterwards the index points at a different item
            // or past the end.
            CloningParentBase oldItem = this[index] as CloningParentBase;
            if (oldItem != null)
                oldItem.ParentObject = null;

            base.RemoveItem(index);

            if (m_parent != null)
                m_parent.IsDirty = true;
        }

        protected override void SetItem(int index, T item)
        {
            base.SetItem(index, item);
            CloningParentBase newItem = item as CloningParentBase;
            if (newItem != null)
                newItem.ParentObject = m_parent;

            if (m_parent != null)
                m_parent.IsDirty = true;
        }

        public IDirty Parent
        {
            get
            {
                return m_parent;
            }
            // Re-points every current item at the new owner but does not mark anything dirty.
            set
            {
                m_parent = value;
                foreach (T item in this)
                {
                    CloningParentBase newItem = item as CloningParentBase;
                    if (newItem != null)
                        newItem.ParentObject = m_parent;
                }

            }
        }

    }
}
