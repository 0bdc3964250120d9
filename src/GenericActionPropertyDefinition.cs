/*
 * Describes one property of an action as attributes of a property element; GenericPropertyObject
 * matches values to it by Name and uses Type to turn Boolean strings into bools.
 */
using System;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
    [Serializable]
    public class GenericActionPropertyDefinition : CloningBase<GenericActionPropertyDefinition> {

		[XmlAttribute("caption")]
		public String Caption { get; set; }

		[XmlAttribute("columns")]
		public String Columns { get; set; }

		[XmlAttribute("datasource")]
		public String DataSource { get; set; }

		[XmlAttribute("group")]
		public String Group { get; set; }

		[XmlAttribute("name")]
		public String Name { get; set; }

		/// <summary>
		/// Min, Max and DefaultValue are kept as raw text; no conversion happens here.
		/// </summary>
		[XmlAttribute("min")]
		public String Min { get; set; }

		[XmlAttribute("max")]
		public String Max { get; set; }

		[XmlAttribute("default")]
		public String DefaultValue { get; set; }

		[XmlAttribute("extensions")]
		public String Extensions { get; set; }

        [XmlAttribute("verb")]
        public String Verb { get; set; }

		/// <summary>
		/// Defaults to String when the type attribute is missing.
		/// </summary>
		[XmlAttribute("type")]
		public GenericActionPropertyType Type { get; set; } = GenericActionPropertyType.String;

		public override String ToString()
		{
			return Name;
		}
	}
}
