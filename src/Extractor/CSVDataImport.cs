/*
 * Describes one CSV import target as an XML object rooted at csvdataimport: source, condition,
 * table names, import mode and field mappings. Unlike the CloningBase classes, its setters only
 * store values and raise no change notification or dirty flag. String fields start empty except
 * ImportMode, which starts null, and Enabled starts true.
 */
using System;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
	[Serializable]
	[XmlRoot ("csvdataimport")]
	public class CSVDataImport
	{
		#region protected fields

		protected String m_condition = String.Empty;
		protected String m_dataSource = String.Empty;
		protected bool m_enabled = true;
		protected FieldMappingCollection m_fieldMappings = new FieldMappingCollection();
		protected String m_metadataTableName = String.Empty;
		protected CSVDataSourceType m_sourceType = CSVDataSourceType.MetaData;
		protected String m_tableName = String.Empty;
		protected bool m_updateTableDefinition = false;
		protected String m_importMode = null;

		#endregion

		#region public properties

		[XmlElement ("condition")]
		public String Condition
		{
			get { return this.m_condition; }
			set { this.m_condition = value; }
		}

		[XmlElement ("datasource")]
		public String DataSource
		{
			get { return this.m_dataSource; }
			set { this.m_dataSource = value; }
		}

		[XmlElement ("enabled")]
		public bool Enabled
		{
			get { return this.m_enabled; }
			set { this.m_enabled = value; }
		}

		[XmlArray ("fieldmappings")]
		[XmlArrayItem ("fieldmapping")]
		public FieldMappingCollection FieldMappings
		{
			get { return this.m_fieldMappings; }
			set { this.m_fieldMappings = value; }
		}

		[XmlElement ("importmode")]
		public String ImportMode
		{
			get { return this.m_importMode; }
			set { this.m_importMode = value; }
		}

		[XmlElement ("metadatatablename")]
		public String MetadataTableName
		{
			get { return this.m_metadataTableName; }
			set { this.m_metadataTableName = value; }
		}

		[XmlElement ("sourcetype")]
		public CSVDataSourceType SourceType
		{
			get { return this.m_sourceType; }
			set { this.m_sourceType = value; }
		}

		[XmlElement ("tablename")]
		public String TableName
		{
			get { return this.m_tableName; }
			set { this.m_tableName = value; }
		}

		[XmlElement ("updatetabledefinition")]
		public bool UpdateTableDefinition
		{
			get { return this.m_updateTableDefinition; }
			set { this.m_updateTableDefinition = value; }
		}

		#endregion

		#region public methods

		/// <summary>
		/// TableName "Orders" with MetadataTableName "Meta" gives "Orders (Meta)", and with no
		/// metadata name gives "Orders (Document)".
		/// </summary>
		public override String ToString()
		{
			String ret = String.Empty;
			if (!String.IsNullOrEmpty(this.TableName)) ret = this.TableName;
			if (!String.IsNullOrEmpty(this.MetadataTableName)) ret += " (" + this.MetadataTableName + ")";
			else ret += " (Document)";

			// With an empty TableName the text starts with a space; trimming turns " (Document)"
			// into "(Document)".
			ret = ret.Trim();

			return ret;
		}

		#endregion
	}
}
