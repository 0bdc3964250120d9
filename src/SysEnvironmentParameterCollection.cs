/*
 * Bindable list of environment parameters that keeps each item's ParentObject pointing at the
 * owning SysEnvironment. Insertions and replacements set the parent on the new item, and removals
 * clear it and mark the owner dirty. Assigning Parent re-parents all current items.
 */
using System.ComponentModel;

namespace Belveza.Ftp4Elo.Configuration {
    public class SysEnvironmentParameterCollection : BindingList<SysEnvironmentParameter> {
        private SysEnvironment m_parent = null;
        public SysEnvironmentParameterCollection(SysEnvironment env = null) {
            m_parent = env;
        }

        [Newtonsoft.Json.JsonIgnore]
        public SysEnvironment Parent {
            get {
                return m_parent;
            }
            set {
                m_parent = value;
                // A null parent leaves the existing items' ParentObject unchanged.
                if (m_parent != null) {
                    foreach (SysEnvironmentParameter param in this) {
                        param.ParentObject = m_parent;
                    }
                }
            }
        }

        protected override object AddNewCore() {
            return base.AddNewCore();
        }

        protected override void InsertItem(int index, SysEnvironmentParameter item) {
            base.InsertItem(index, item);
            // The parent is set after insertion, so while the owner is null new items get a null
            // ParentObject until Parent is assigned.
            item.ParentObject = m_parent;
        }

        protected override void RemoveItem(int index) {
            // The parent link is cleared first, while the index still addresses the item; removal
            // is the only change in this class that marks the owner dirty.
            this[index].ParentObject = null;
            base.RemoveItem(index);
            if (m_parent != null) m_parent.IsDirty = true;
        }

        protected override void SetItem(int index, SysEnvironmentParameter item) {
            base.SetItem(index, item);
            item.ParentObject = m_parent;
        }
    }
}
