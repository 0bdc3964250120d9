/*
 * Action settings naming a Windows service and a control code, both kept as plain strings and
 * serialized as XML elements.
 */
using System;
using System.Drawing.Design;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
    [Serializable]
    [JavaClassName("eu.belveza.ftp4elo.activeimport.win32.ServiceControlAction")]
    public class ServiceControlAction : Action
    {
        [XmlElement("control")]
        public string ControlCode
        {
            get { return m_controlCode; }
            set { m_controlCode = value; }
        }

        [XmlElement("servicename")]
        public string ServiceName
        {
            get { return m_serviceName; }
            set { m_serviceName = value; }
        }

        /// <summary>
        /// Fixed display label, independent of the configured service and control code.
        /// </summary>
        public override string ToString()
        {
            return "Windows Service Controller";
        }

        protected string m_controlCode = string.Empty;
        protected string m_serviceName = string.Empty;
    }
}
