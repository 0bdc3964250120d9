/*
 * Holds one named configuration entry with a generated identifier, a description and a free-text
 * properties block; each setter stores its value and then raises a change notification carrying
 * the property's name, while the attributes show Id read-only, Name and Description as data cells
 * and Properties as a tab-accepting monospace text box.
 */
using System;

using Belveza.Forms.Attributes;

namespace Belveza.Ftp4Elo.Configuration
{
    [Serializable]
    public class Mandatory : CloningBase<Mandatory>
    {
        private string m_id;

        /// <summary>
        /// Each new instance starts with a fresh GUID string, and the Id setter can still replace
        /// it.
        /// </summary>
        public Mandatory()
        {
            m_id = Guid.NewGuid().ToString();
        }

        [DataEditor(ReadOnly = true)]
        public string Id
        {
            get { return m_id; }
            set { m_id = value; RaisePropertyChanged("Id"); }
        }

        private string m_name;

        [DataCell]
        public string Name
        {
            get { return m_name; }
            set { m_name = value; RaisePropertyChanged("Name"); }
        }

        private string m_description;

        [DataCell]
        public string Description
        {
            get { return m_description; }
            set { m_description = value; RaisePropertyChanged("Description"); }
        }

        private string m_properties;
        [DataEditor(EditorType = EditorType.TextBox, AcceptsTab = true, FontName = "Courier New")]
        public string Properties
        {
            get
            {
                return m_properties;
            }
            set
            {
                m_properties = value;
                RaisePropertyChanged("Properties");
            }
        }

        /// <summary>
        /// The display text is the Name, which stays null until one is set.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
