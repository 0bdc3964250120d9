/*
 * Workflow part of a simulation: a template name and an instance name, each a SimulationExpression
 * serialized as its own XML element. Assigning either raises PropertyChanged, while changes inside
 * an expression do not.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
	public class SimulationWorkflow : INotifyPropertyChanged
	{
		private SimulationExpression m_templateName = null;
		[XmlElement("templatename")]
		public SimulationExpression TemplateName
		{
			set
			{
				m_templateName = value;
				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("TemplateName"));
			}

			get { return m_templateName; }
		}

		private SimulationExpression m_instanceName = null;
		[XmlElement("instancename")]
		public SimulationExpression InstanceName
		{
			set
			{
				m_instanceName = value;
				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("InstanceName"));
			}

			get { return m_instanceName; }
		}

		public event PropertyChangedEventHandler PropertyChanged;
	}
}
