/*
 * Configuration action that carries a wait time in Timeout, is mapped to a Java class by its
 * attribute, and shows a fixed label.
 */
using System;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
    [Serializable]
    [JavaClassName("eu.belveza.ftp4elo.activeimport.SleepAction")]
    public class SleepAction : Action
    {
        /// <summary>
        /// Defaults to 1000; no unit or range is enforced here.
        /// </summary>
        private int m_timeout = 1000;

        [XmlElement("timeout")]
        public int Timeout
        {
            get
            {
                return this.m_timeout;
            }
            set
            {
                this.m_timeout = value;
                RaisePropertyChanged("Timeout");
            }
        }

        public override string ToString()
        {
            return "Sleep action";
        }
    }
}
