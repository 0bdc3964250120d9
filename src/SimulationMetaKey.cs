/*
 * A simulated metadata key whose name and value are each a SimulationExpression. Replacing either
 * object raises PropertyChanged here, but edits inside an expression raise only that expression's
 * own event.
 */
using System.ComponentModel;

using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
	public class SimulationMetaKey : INotifyPropertyChanged
	{
		protected SimulationExpression m_name = null;
		[XmlElement("name")]
		public SimulationExpression Name
		{
			set
			{
				m_name = value;
				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("Name"));
			}

			get { return m_name; }
		}

		protected SimulationExpression m_value = null;
		[XmlElement("value")]
		public SimulationExpression Value
		{
			set
			{
				m_value = value;
				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("Value"));
			}

			get { return m_value; }
		}

		public event PropertyChangedEventHandler PropertyChanged;
	}
}
