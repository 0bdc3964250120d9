/*
 * Keeps import rules in a BindingList and sets each rule's Parent to this collection whenever a
 * rule is inserted, replaced or created through AddNew. This lets a rule reach its definition file
 * through Parent.Parent.
 */
namespace Belveza.Ftp4Elo.Configuration
{
    using System;
    using System.ComponentModel;
    using System.Xml.Serialization;

    [Serializable]
    public class ImportRuleCollection : BindingList<ImportRule>, IParentObject 
    {
        private ImportRulesDefFile m_parent = null;
        public ImportRuleCollection(ImportRulesDefFile parentFile)
        {
            this.m_parent = parentFile;
        }
        /// <summary>
        /// The base call runs first, so ListChanged fires before the item's Parent is updated.
        /// </summary>
        protected override void InsertItem(int index, ImportRule item)
        {
            base.InsertItem(index, item);
            item.Parent = this;
        }

        protected override void OnAddingNew(AddingNewEventArgs e)
        {
            base.OnAddingNew(e);
            if (e.NewObject is ImportRule rule) rule.Parent = this;
        }
        protected override void SetItem(int index, ImportRule item)
        {
            base.SetItem(index, item);
            item.Parent = this;
        }
        [XmlIgnore]
        public ImportRulesDefFile Parent
        {
            get { return this.m_parent; }
            set { this.m_parent = value; }
        }

        object IParentObject.Parent
        {
            get { return this.Parent; }
        }

    }
}
