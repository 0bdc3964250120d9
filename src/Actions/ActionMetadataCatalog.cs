/*
 * Looks up per-action metadata by the full type name of an action type or action instance. The
 * entries come from an embedded JSON resource, which is read once through a lazy dictionary on
 * first use. Any lookup that finds nothing returns a fresh default entry.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System;
using System.Linq;

namespace Belveza.Ftp4Elo.Configuration
{
	public sealed class ActionMetadata
	{
		public string Type { get; set; }
		public string Category { get; set; } = "Standard";
		public string[] SupportedRepositoryTypes { get; set; } = new string[0];
	}

	/// <summary>
	/// Read-only catalog whose only public entry point is Get; the dictionary is built once on
	/// first access and never reloaded.
	/// </summary>
	public static class ActionMetadataCatalog
	{
		private static readonly System.Lazy<IReadOnlyDictionary<string, ActionMetadata>> s_entries = new System.Lazy<IReadOnlyDictionary<string, ActionMetadata>>(Load);

		/// <summary>
		/// A Type argument is matched by its own FullName; any other object is matched by its
		/// runtime type. Hits return the shared cached entry, while misses and null input return a
		/// new ActionMetadata with Category "Standard" and no repository types.
		/// </summary>
		public static ActionMetadata Get(object definition)
		{
			string type = (definition as System.Type)?.FullName;
			if (string.IsNullOrEmpty(type)) type = definition?.GetType().FullName;
			if (!string.IsNullOrEmpty(type) && s_entries.Value.TryGetValue(type, out ActionMetadata entry))
				return entry;

			return new ActionMetadata();
		}

		private static IReadOnlyDictionary<string, ActionMetadata> Load()
		{
			try
			{
				var assembly = typeof(ActionMetadataCatalog).Assembly;
				// Takes the first manifest resource whose name ends with ActionMetadata.json,
				// ignoring case, so a namespace prefix on the resource name does not matter.
				string resource = assembly.GetManifestResourceNames().FirstOrDefault(name => name.EndsWith("ActionMetadata.json", System.StringComparison.OrdinalIgnoreCase));
				if (resource == null) return new Dictionary<string, ActionMetadata>(System.StringComparer.Ordinal);

				using (var stream = assembly.GetManifestResourceStream(resource))
				using (var reader = new System.IO.StreamReader(stream))
				{
					var metadata = JsonConvert.DeserializeObject<List<ActionMetadata>>(reader.ReadToEnd()) ?? new List<ActionMetadata>();
					// Entries with a blank Type are dropped. Duplicate Type values make
					// ToDictionary throw, and the catch below then turns the whole catalog into an
					// empty one.
					return metadata.Where(entry => !string.IsNullOrWhiteSpace(entry.Type)).ToDictionary(entry => entry.Type, entry => entry, System.StringComparer.Ordinal);
				}
			}
			catch
			{
				return new Dictionary<string, ActionMetadata>(System.StringComparer.Ordinal);
			}
		}
	}
}
