/*
 * Holds the settings for migration import and export actions. MigrationProfile carries the export
 * options as JSON-mapped properties. MigrationExportAction stores that profile as a single JSON
 * string inside its XML configuration. The import action keeps plain XML-mapped flags and a data
 * source, and each action builds its list summary from its own fields.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace Belveza.Ftp4Elo.Configuration
{
	/// <summary>
	/// Export options serialized with Newtonsoft.Json under camelCase names. The properties with
	/// initializers supply defaults whenever a key is missing from the JSON.
	/// </summary>
	[Serializable]
	public sealed class MigrationProfile : Belveza.Ftp4Elo.Configuration.CloningBase<MigrationProfile>
	{
		[JsonProperty("migrationJobId")] public string MigrationJobId { get; set; } = "CarveOut";
		[JsonProperty("docMasks")] public string[] DocMasks { get; set; }
		[JsonProperty("minObjId")] public int? MinObjId { get; set; }
		[JsonProperty("maxObjId")] public int? MaxObjId { get; set; }
		[JsonProperty("minTStamp")] public string MinTStamp { get; set; }
		[JsonProperty("maxTStamp")] public string MaxTStamp { get; set; }
		/// <summary>
		/// The angle-bracket tokens and the date pattern are kept verbatim here as a file name
		/// template, and nothing in this class expands them.
		/// </summary>
		[JsonProperty("outputFileName")] public string OutputFileName { get; set; } = "<migrationJobId>_yyyyMM_HHmmss_<startObjId>_<endObjId>.zip";
		[JsonProperty("includeArcPath")] public bool IncludeArcPath { get; set; } = true;
		[JsonProperty("includeDocHistory")] public bool IncludeDocHistory { get; set; } = true;
		[JsonProperty("includeEloDmDocs")] public bool IncludeEloDmDocs { get; set; } = true;
		[JsonProperty("includeReport")] public bool IncludeReport { get; set; } = true;
		[JsonProperty("includeRelation")] public bool IncludeRelation { get; set; }
		[JsonProperty("includeDocumentContent")] public bool IncludeDocumentContent { get; set; } = true;
		[JsonProperty("includeSchema")] public bool IncludeSchema { get; set; } = true;
		[JsonProperty("mapDomains")] public string[] MapDomains { get; set; }
		/// <summary>
		/// ExportStep and MaxExportFiles default to 1000 and 100 when the JSON omits them.
		/// </summary>
		[JsonProperty("exportStep")] public int ExportStep { get; set; } = 1000;
		[JsonProperty("maxExportFiles")] public int MaxExportFiles { get; set; } = 100;
		/// <summary>
		/// Starts as an empty dictionary so callers can add entries without a null check, unless
		/// the JSON sets it explicitly to null.
		/// </summary>
		[JsonProperty("metaData")] public Dictionary<string, string> MetaData { get; set; } = new Dictionary<string, string>();
	}

	[Serializable]
	[JavaClassName("eu.belveza.ftp4elo.activeimport.migration.MigrationImportAction")]
	public sealed class MigrationImportAction : Belveza.Ftp4Elo.Configuration.Action
	{
		/// <summary>
		/// Backing fields for the import flags. All four import flags default to true, and existing
		/// objects default to Ignore.
		/// </summary>
		private string m_dataSource;
		private bool m_importSchema = true, m_importDocumentFiles = true, m_importDocuments = true, m_importArcPaths = true;
		private MigrationExistingObjectsMethod m_existingObjectsMethod = MigrationExistingObjectsMethod.Ignore;

		[XmlElement("datasource")] public string DataSource { get => m_dataSource; set { m_dataSource = value; RaisePropertyChanged("DataSource"); } }
		[XmlElement("importschema")] public bool ImportSchema { get => m_importSchema; set { m_importSchema = value; RaisePropertyChanged("ImportSchema"); } }
		[XmlElement("importdocumentfiles")] public bool ImportDocumentFiles { get => m_importDocumentFiles; set { m_importDocumentFiles = value; RaisePropertyChanged("ImportDocumentFiles"); } }
		[XmlElement("importdocuments")] public bool ImportDocuments { get => m_importDocuments; set { m_importDocuments = value; RaisePropertyChanged("ImportDocuments"); } }
		[XmlElement("importarcpaths")] public bool ImportArcPaths { get => m_importArcPaths; set { m_importArcPaths = value; RaisePropertyChanged("ImportArcPaths"); } }
		[XmlElement("existingobjectsmethod")] public MigrationExistingObjectsMethod ExistingObjectsMethod { get => m_existingObjectsMethod; set { m_existingObjectsMethod = value; RaisePropertyChanged("ExistingObjectsMethod"); } }
		/// <summary>
		/// Shows the data source when one is set, and otherwise the fixed text "Migration import".
		/// </summary>
		protected override string GetSummary() => string.IsNullOrWhiteSpace(m_dataSource) ? "Migration import" : m_dataSource;
		public override string ToString() => "Migration Importer…";
	}

	[Serializable]
	[JavaClassName("eu.belveza.ftp4elo.activeimport.migration.MigrationExportAction")]
	public sealed class MigrationExportAction : Belveza.Ftp4Elo.Configuration.Action
	{
		/// <summary>
		/// Never null through the public setters: both Profile and ProfileJson replace a null or
		/// blank value with a new default profile.
		/// </summary>
		private MigrationProfile m_profile = new MigrationProfile();
		private string m_dataSource;

		[XmlElement("datasource")] public string DataSource { get => m_dataSource; set { m_dataSource = value; RaisePropertyChanged("DataSource"); } }
		/// <summary>
		/// Excluded from XML, because the profile is persisted only through ProfileJson. Both
		/// notifications are raised because the two properties are views of the same field.
		/// </summary>
		[XmlIgnore] public MigrationProfile Profile { get => m_profile; set { m_profile = value ?? new MigrationProfile(); RaisePropertyChanged("Profile"); RaisePropertyChanged("ProfileJson"); } }
		[XmlElement("profile")] public string ProfileJson
		{
			// Serializes compactly and omits null properties, so unset options such as MinObjId do
			// not appear in the stored JSON.
			get => JsonConvert.SerializeObject(m_profile, Formatting.None, new JsonSerializerSettings{ NullValueHandling = NullValueHandling.Ignore });
			// A blank string, or JSON that deserializes to null such as "null", resets to a
			// default profile instead of leaving the field null.
			set { if (string.IsNullOrWhiteSpace(value)) m_profile = new MigrationProfile(); else m_profile = JsonConvert.DeserializeObject<MigrationProfile>(value) ?? new MigrationProfile(); RaisePropertyChanged("Profile"); RaisePropertyChanged("ProfileJson"); }
		}
		protected override string GetSummary()
		{
			// For example, job id "CarveOut" with data source "Src" gives "CarveOut (Src)".
			// Without a data source, the result is just "CarveOut".
			string source = m_profile?.MigrationJobId ?? string.Empty;
			return string.IsNullOrWhiteSpace(m_dataSource) ? source : source + " (" + m_dataSource + ")";
		}
		public override string ToString() => "Migration Exporter…";
	}
}
