/*
 * Pairs an expression with its value, raising PropertyChanged whenever either property is set.
 */
using System.ComponentModel;

namespace Belveza.Ftp4Elo.Configuration
{
	public class SimulationExpression:INotifyPropertyChanged
	{
		private string m_expression = null;
		public string Expression
		{
			set 
			{
				m_expression = value;
				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("Expression"));
			}
			get { return m_expression; }
		}
		private string m_value = null;

		public string Value
		{
			set 
			{
				m_value = value;
				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("Value"));
			}
			get { return m_value; }
		}

        public override string ToString()
        {
            // Returns object's default text, the type name, rather than the expression or the
            // value.
            return base.ToString();
        }
        public event PropertyChangedEventHandler PropertyChanged;
	}
}
