/*
 * Records who last changed a configuration file and when, stored as indented JSON. FromFile
 * returns null for a blank or missing path, and Save creates the target directory first when it is
 * missing.
 */
using System;
using System.IO;
using Newtonsoft.Json;

namespace Belveza.Ftp4Elo.Configuration
{
	[Serializable]
	public class ConfigFileChangeInfo
	{
		public string LastChangedBy { get; set; }

		public DateTime LastChangedTime { get; set; }

		public static ConfigFileChangeInfo FromFile(string fileName)
		{
			if (string.IsNullOrWhiteSpace(fileName) || !File.Exists(fileName))
				return null;

			string json = File.ReadAllText(fileName);
			// Malformed JSON makes the deserializer throw; it is not turned into null.
			return JsonConvert.DeserializeObject<ConfigFileChangeInfo>(json);
		}

		public void Save(string fileName)
		{
			string directory = Path.GetDirectoryName(fileName);
			if (!string.IsNullOrWhiteSpace(directory) && !Directory.Exists(directory))
				Directory.CreateDirectory(directory);

			File.WriteAllText(fileName, JsonConvert.SerializeObject(this, Formatting.Indented));
		}
	}
}
