/*
 * Describes a plugin by name, description, executable file name, type and parameter list, and
 * loads it from a plugin folder or a descriptor file. FromDirectory uses plugin.xml in the folder
 * when it exists and otherwise builds a default descriptor. FromFile deserializes the file with
 * XmlSerializer. The setters store values without change notifications.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.ComponentModel;

using Belveza.Forms.Attributes;
using Belveza.Ftp4Elo.Configuration;
using Belveza.Diagnostics.Loggers;

namespace Belveza.Ftp4Elo.Configuration {
	[XmlRoot("plugin")]
	public class PluginDescriptor : CloningBase<PluginDescriptor> {
		private string m_exeFileName			= null;
		private string m_name					= null;
		private string m_description			= null;
		private PluginType m_type				= PluginType.Executable;

		private PluginParameterCollection m_parameters = new PluginParameterCollection();

		[XmlArray("parameters")]
		[XmlArrayItem("parameter")]
		public PluginParameterCollection Parameters {
			set { m_parameters = value; }
			get { return(m_parameters); }
		}

		[XmlElement("description")]
		public string Description {
			set { m_description = value; }
			get { return(m_description); }
		}

		[XmlElement("exefilename")]
		public string EXEFileName {
			set { m_exeFileName = value; }
			get { return m_exeFileName; }
		}

		[XmlElement("name")]
		public string Name {
			set { m_name = value; }
			get { return(m_name); }
		}

		[XmlElement("type")]
		public PluginType Type {
			set { m_type = value; }
			get { return(m_type); }
		}

		public static PluginDescriptor FromDirectory(string dirPath) {
			string descFile = Path.Combine(dirPath, "plugin.xml");
			if (File.Exists(descFile))
				return(FromFile(descFile));
			else {
				// Without plugin.xml, the descriptor is named after the last path segment and
				// keeps type Executable and an empty parameter list. A path that ends in a
				// separator yields an empty name.
				var pd = new PluginDescriptor();
				pd.Name = Path.GetFileName(dirPath);
				return pd;
			}
		}

		public static PluginDescriptor FromFile(string fileName) {
			XmlSerializer ser = new XmlSerializer(typeof(PluginDescriptor));
			using(FileStream fs = File.OpenRead(fileName)) {
				return((PluginDescriptor) ser.Deserialize(fs));
			}
		}
	}
}
