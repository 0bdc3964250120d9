/*
 * Holds client-level settings: a list of user assignments, written to XML as a userassignments
 * element wrapping userassignment items. Replacing the list raises a change notification and marks
 * the object dirty through CloningBase.
 */
using System.Xml.Serialization;
using System;

namespace Belveza.Ftp4Elo.Configuration
{
    [Serializable]
    public class ClientSettings : CloningBase<ClientSettings>
    {
        #region private fields
        /// <summary>
        /// The list starts empty, so it is not null unless the setter is given null.
        /// </summary>
        private UserAssignmentCollection m_userAssignments = new UserAssignmentCollection();
        #endregion

        #region public properties
        [XmlArray ("userassignments")]
        [XmlArrayItem ("userassignment")]
        public UserAssignmentCollection UserAssignments
        {
            get { return this.m_userAssignments; }
            set
            {
                this.m_userAssignments = value;
                this.RaisePropertyChanged("UserAssignments");
            }
        }
        #endregion
    }
}
