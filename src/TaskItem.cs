/*
 * Settings record for a task, holding an executable file name, arguments, working directory and
 * log file name, along with an enabled flag, a description, backup target mappings and a list of
 * triggers. Every property maps to an XML element, and the two collections are wrapped lists such
 * as <triggers><trigger/></triggers>. Each setter stores the value and raises a change
 * notification through the inherited RaisePropertyChanged, even when a whole collection is
 * replaced; edits inside a collection do not pass through these setters.
 */
using System.ComponentModel;
using System;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
    [Serializable]
    public class TaskItem : CloningBase<TaskItem>
    {
        /// <summary>
        /// Both collections are empty, not null, on a new instance; XML reading or a setter can
        /// still replace them.
        /// </summary>
        private BackupTargetMappingCollection m_backupTargets = new BackupTargetMappingCollection();
        /// <summary>
        /// New tasks start enabled.
        /// </summary>
        private bool m_enabled = true;
        /// <summary>
        /// Text fields start null, and nothing here checks that the named file or directories
        /// exist.
        /// </summary>
        private string m_arguments = null;
        private string m_exeFileName = null;
        private string m_name = null;
        private string m_description = null;
        private string m_logFileName = null;
        private TaskItemTriggerCollection m_triggers = new TaskItemTriggerCollection();
        private string m_workingDir = null;

        [XmlElement("arguments")]
        public string Arguments
        {
            get
            {
                return this.m_arguments;
            }
            set
            {
                this.m_arguments = value;
                RaisePropertyChanged("Arguments");
            }
        }
        
        [XmlArray("backuptargets")]
        [XmlArrayItem("backuptarget")]
        public BackupTargetMappingCollection BackupTargets
        {
            get
            {
                return this.m_backupTargets;
            }
            set
            {
                this.m_backupTargets = value;
                RaisePropertyChanged("BackupTargets");
            }
        }
        
        [XmlElement("description")]
        public string Description
        {
            get
            {
                return this.m_description;
            }
            set
            {
                this.m_description = value;
                RaisePropertyChanged("Description");
            }
        }
        
        /// <summary>
        /// Serialized as an XML boolean, so reading accepts true/false or 1/0.
        /// </summary>
        [XmlElement("enabled")]
        public bool Enabled
        {
            get
            {
                return this.m_enabled;
            }
            set
            {
                this.m_enabled = value;
                RaisePropertyChanged("Enabled");
            }
        }
        /// <summary>
        /// The capitalized EXE prefix is also the name passed to RaisePropertyChanged, so bindings
        /// must use EXEFileName.
        /// </summary>
        [XmlElement("exefilename")]
        public string EXEFileName
        {
            get
            {
                return this.m_exeFileName;
            }
            set
            {
                this.m_exeFileName = value;
                RaisePropertyChanged("EXEFileName");
            }
        }
        
        [XmlElement("logfilename")]
        public string LogFileName
        {
            get
            {
                return this.m_logFileName;
            }
            set
            {
                this.m_logFileName = value;
                RaisePropertyChanged("LogFileName");
            }
        }

        [XmlElement("name")]
        public string Name
        {
            get
            {
                return this.m_name;
            }
            set
            {
                this.m_name = value;
                RaisePropertyChanged("Name");
            }
        }

        /// <summary>
        /// Each trigger becomes its own &lt;trigger&gt; element inside &lt;triggers&gt;.
        /// </summary>
        [XmlArray("triggers")]
        [XmlArrayItem("trigger")]
        public TaskItemTriggerCollection Triggers
        {
            get
            {
                return this.m_triggers;
            }
            set
            {
                this.m_triggers = value;
                RaisePropertyChanged("Triggers");
            }
        }
        [XmlElement("workingdir")]
        public string WorkingDir
        {
            get
            {
                return this.m_workingDir;
            }
            set
            {
                this.m_workingDir = value;
                RaisePropertyChanged("WorkingDir");
            }
        }
    }
}
