using System;

namespace Belveza.Ftp4Elo.Configuration {
	/// <summary>
	/// The parameters a plugin descriptor (plugin.xml) passes to its program.
	/// </summary>
	[Serializable]
	public class PluginParameterCollection : ParameterCollection {
	}
}
