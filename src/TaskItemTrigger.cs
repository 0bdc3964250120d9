/*
 * Schedule settings for a task: a run interval, an optional repeat interval with its unit, and
 * optional start and end times stored as whole numbers, all mapped to XML elements. Setters raise
 * change notifications through the inherited RaisePropertyChanged.
 */
using System;
using System.Text;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
    [Serializable]
    public class TaskItemTrigger : CloningBase<TaskItemTrigger>
    {
        /// <summary>
        /// Defaults are daily runs and a repeat unit of seconds, with no repeat interval or time
        /// window set.
        /// </summary>
        private RunInterval m_runInterval = RunInterval.Daily;
        private int? m_repeatInterval = null;
        private RepeatUnit m_repeatUnit = RepeatUnit.Seconds;
        /// <summary>
        /// Nullable, so an unset time stays distinct from 0; the unit of these numbers is not fixed
        /// here.
        /// </summary>
        private int? m_startTime = null;
        private int? m_endTime = null;

        [XmlElement("repeatunit")]
        public RepeatUnit RepeatUnit
        {
            get
            {
                return this.m_repeatUnit;
            }
            set
            {
                this.m_repeatUnit = value;
                RaisePropertyChanged("RepeatUnit");
            }
        }
        
        [XmlElement("repeatinterval")]
        public int? RepeatInterval
        {
            get
            {
                return this.m_repeatInterval;
            }
            set
            {
                this.m_repeatInterval = value;
                RaisePropertyChanged("RepeatInterval");
            }
        }
        
        [XmlElement("runinterval")]
        public RunInterval RunInterval
        {
            get
            {
                return this.m_runInterval;
            }
            set
            {
                this.m_runInterval = value;
                RaisePropertyChanged("RunInterval");
            }
        }

        [XmlElement("endtime")]
        public int? EndTime
        {
            get
            {
                return this.m_endTime;
            }
            set
            {
                this.m_endTime = value;
                RaisePropertyChanged("EndTime");
            }
        }

        [XmlElement("starttime")]
        public int? StartTime
        {
            get
            {
                return this.m_startTime;
            }
            set
            {
                this.m_startTime = value;
                RaisePropertyChanged("StartTime");
            }
        }

        /// <summary>
        /// Returns an empty string whatever the trigger's settings are.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            return sb.ToString();
        }
    }
}
