/*
 * A named value with a required flag and a parameter set name, serialized as XML attributes, and a
 * list that finds parameters by name.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Xml.Serialization;

using Belveza.Forms.Attributes;

namespace Belveza.Ftp4Elo.Configuration {
	[Serializable]
	public class Parameter : CloningBase<Parameter> {
		private string m_name					= null;
		private string m_value					= null;
		private bool m_required					= false;
		private string m_parameterSetName		= null;

		[XmlAttribute("name")]
		public string Name {
			set { m_name = value; RaisePropertyChanged("Name"); }
			get { return m_name; }
		}

		[XmlAttribute("parametersetname")]
		public string ParameterSetName {
			set { m_parameterSetName = value; RaisePropertyChanged("ParameterSetName"); }
			get { return m_parameterSetName; }
		}

		[XmlAttribute("value")]
		public string Value {
			set { m_value = value; RaisePropertyChanged("Value"); }
			get { return m_value; }
		}
		
		[XmlAttribute("required")]
		public bool Required {
			set { m_required = value; RaisePropertyChanged("Required"); }
			get { return m_required; }
		}

		/// <summary>
		/// Produces "name := value"; a null name or value adds an empty string.
		/// </summary>
		public override string ToString() {
			return this.Name + " := " + this.Value;
		}
	}

	[Serializable]
	public class ParameterCollection : BindingList<Parameter> {
		/// <summary>
		/// Matches names ignoring case and returns null when none match. Two matching entries make
		/// SingleOrDefault throw InvalidOperationException.
		/// </summary>
		public Parameter GetParameter(string paramName) {
			return(this.SingleOrDefault(i => string.Compare(i.Name, paramName, true) == 0));
		}
	}
}
