/*
 * Describes an action type as XML, with an action root holding caption, classname and repeated
 * property elements, and loads such descriptions. FromAssembly first collects embedded resources
 * whose names end in .xml and contain ActionDefinitions, then reads the .xml files in
 * [ConfigPath]/ActionDefinitions. Definitions are returned in that order, and duplicates are not
 * merged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.IO;
using System.Reflection;

namespace Belveza.Ftp4Elo.Configuration
{
    [Serializable]
    [XmlRoot("action")]
    public class GenericActionDefinition : CloningBase<GenericActionDefinition>
    {
		[XmlElement("caption")]
		public String Caption { get; set; }

		[XmlElement("classname")]
		public String ClassName { get; set; }

		[XmlElement("property")]
		public List<GenericActionPropertyDefinition> Properties { get; set; } = new List<GenericActionPropertyDefinition>();

		/// <summary>
		/// Liest alle Aktionsdefinitionen aus den eingebetteten Ressourcen und aus [ConfigPath]/ActionDefinitions
		/// </summary>
		public static GenericActionDefinition[] FromAssembly()
		{
			return FromAssembly(typeof(GenericActionDefinition));
		}

		public static GenericActionDefinition[] FromAssembly(Type searchType)
		{
			List<GenericActionDefinition> definitions = new List<GenericActionDefinition>();
			// A failure in the resource pass, or while reading ConfigPath, ends loading silently
			// but keeps the definitions collected so far.
			try {
				foreach (String resourceName in searchType.Assembly.GetManifestResourceNames()) {
					if (resourceName.EndsWith(".xml") && resourceName.Contains("ActionDefinitions")) {
						using (Stream stm = searchType.Assembly.GetManifestResourceStream(resourceName)) {
							definitions.Add(FromStream(stm));
						}
					}
				}

				String definitionsDir = Path.Combine(Ftp4EloGlobals.ConfigPath, "ActionDefinitions");
				if (Directory.Exists(definitionsDir)) {
					foreach (String file in Directory.GetFiles(definitionsDir, "*.xml")) {
						// A single unreadable or invalid file is skipped, so the remaining files
						// still load.
						try {
							definitions.Add(FromFile(file));
						}
						catch (Exception) {
						}
					}
				}
			}
			catch (Exception) {
			}
			return definitions.ToArray();
		}

		public static GenericActionDefinition FromStream(Stream stm)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(GenericActionDefinition));
			return (GenericActionDefinition)serializer.Deserialize(stm);
		}

		public static GenericActionDefinition FromFile(String fileName)
		{
			using (FileStream stm = File.OpenRead(fileName)) {
				return FromStream(stm);
			}
		}

		public override String ToString()
		{
			return Caption;
		}
    }
}
