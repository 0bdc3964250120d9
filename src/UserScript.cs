/*
 * Describes a user script, with its name, description, language, code and type, serialized as XML
 * elements. Each setter raises a change notification after storing the value.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;

namespace Belveza.Ftp4Elo.Configuration
{
    [Serializable]
    public class UserScript : CloningBase<UserScript>
    {
        #region member variables

        private string m_name = null;
        private string m_description = null;
        /// <summary>
        /// New scripts default to JavaScript and to the Event type until these are set.
        /// </summary>
        private string m_language = "JavaScript";
        private string m_scriptCode = null;
        private UserScriptType m_scriptType = UserScriptType.Event;

        #endregion

        #region properties

        [XmlElement("description")]
        public String Description
        {
            get { return m_description; }
            set { m_description = value;
            RaisePropertyChanged("Description"); }
        }
        [XmlElement("name")]
        public String Name
        {
            get { return m_name; }
            set { m_name = value;
            RaisePropertyChanged("Name"); }
        }
        [XmlElement("language")]
        public String Language
        {
            get { return m_language; }
            set { m_language = value;
            RaisePropertyChanged("Language"); }
        }
        [XmlElement("scriptcode")]
        public String ScriptCode
        {
            get { return m_scriptCode; }
            set { m_scriptCode = value;
            RaisePropertyChanged("ScriptCode"); }
        }
        [XmlElement("scripttype")]
        public UserScriptType ScriptType
        {
            get { return m_scriptType; }
            set { m_scriptType = value;
            RaisePropertyChanged("ScriptType"); }
        }
        /// <summary>
        /// Integer view of the same field as ScriptType; XmlIgnore keeps it out of the XML, so the
        /// type is serialized once, through ScriptType. Setting it raises only "ScriptTypeInt". An
        /// int with no matching UserScriptType member is stored without error, since enum casts do
        /// not check the value.
        /// </summary>
        [XmlIgnore]
        public int ScriptTypeInt
        {
            get { return (int)m_scriptType; }
            set { m_scriptType = (UserScriptType)value;
            RaisePropertyChanged("ScriptTypeInt"); }
        }
        #endregion
    }

    [Serializable]
    public class UserScriptCollection : BindingList<UserScript>{}
}
