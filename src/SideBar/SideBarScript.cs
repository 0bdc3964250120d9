/*
 * Holds a named side bar script that has its own source code and an optional repository reference,
 * and raises a change notification whenever a property is set. A matching binding list holds these
 * scripts.
 */
using System;
using System;
using System.Xml.Serialization;
using Belveza.Forms.Attributes;

namespace Belveza.Ftp4Elo.Configuration.SideBar
{
    [Serializable]
    public class SideBarScript : CloningBase<SideBarScript>
    {
        private string m_name = null;
        private string m_sourceCode = null;
        private string m_repository = null;

        #region Binding properties
        [XmlElement("name")]
        public string Name { get { return m_name; } set { m_name = value; RaisePropertyChanged("Name"); } }

        /// <summary>
        /// Holds a repository name that the editor picks from the repository type; null is shown as
        /// the default choice.
        /// </summary>
        [DataEditor(ReferenceType = typeof(Belveza.Ftp4Elo.Configuration.RepositoryBase), NullText = "[Use default repository or source code]")]
        [XmlElement("repository")]
        public string Repository { get { return m_repository; } set { m_repository = value; RaisePropertyChanged("Repository"); } }

        /// <summary>
        /// Edited as multi-line, fixed-width text that accepts tab characters.
        /// </summary>
        [XmlElement("sourcecode")]
        [DataEditor(EditorType = EditorType.Memo, FontName = "Courier New", AcceptsTab = true)]
        public string SourceCode { get { return m_sourceCode; } set { m_sourceCode = value; RaisePropertyChanged("SourceCode"); } }

        #endregion

        /// <summary>
        /// Shows the script by its name, which may be null.
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }
    }

    /// <summary>
    /// Script list that hands its optional parent to the base binding list.
    /// </summary>
    [Serializable]
    public class SideBarScriptCollection : DirtyBindingList<SideBarScript>
    {
        public SideBarScriptCollection(IDirty parent = null) : base(parent) { }
    }
}
