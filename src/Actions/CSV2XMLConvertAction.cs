/*
 * Holds the settings of a CSV-to-XML conversion step as an XML-serializable configuration object
 * bound to a Java class name. Each setter stores its value and then calls the inherited
 * RaisePropertyChanged with the property's name, so listeners are told about every change.
 */
using System;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
	[Serializable]
	[JavaClassName ("eu.belveza.ftp4elo.activeimport.csv.CSV2XMLConvertAction")]
	public class CSV2XMLConvertAction : FileBasedAction
	{
		#region protected fields

		/// <summary>
		/// Column headers are on by default. Every string setting starts null until it is assigned
		/// or read from XML.
		/// </summary>
		protected bool m_columnHeaders = true;
		protected string m_quotes = null;
		protected string m_delimiter = null;
		protected string m_tableIndex = null;
		protected string m_tableName = null;
		protected string m_encoding = null;
		protected String m_fileNameExpression = null;

		#endregion

		#region c'tors

		public CSV2XMLConvertAction()
		{
			// Puts the same name as the JavaClassName attribute above into the inherited
			// m_className field.
			m_className = "eu.belveza.ftp4elo.activeimport.csv.CSV2XMLConvertAction";
		}

		#endregion

		#region public properties

		[XmlElement ("columnheaders")]
		public bool ColumnHeaders
		{
			get { return this.m_columnHeaders; }
			set
			{
				this.m_columnHeaders = value;
				this.RaisePropertyChanged("ColumnHeaders");
			}
		}

		[XmlElement ("delimiter")]
		public string Delimiter
		{
			get { return this.m_delimiter; }
			set
			{
				this.m_delimiter = value;
				this.RaisePropertyChanged("Delimiter");
			}
		}

		[XmlElement ("encoding")]
		public string Encoding
		{
			get { return this.m_encoding; }
			set
			{
				this.m_encoding = value;
				this.RaisePropertyChanged("Encoding");
			}
		}

		[XmlElement ("filenameexpression")]
		public String FileNameExpression
		{
			get { return this.m_fileNameExpression; }
			set 
			{ 
				this.m_fileNameExpression = value;
				this.RaisePropertyChanged("FileNameExpression");
			}
		}

		[XmlElement ("quotes")]
		public string Quotes
		{
			get { return this.m_quotes; }
			set
			{
				this.m_quotes = value;
				this.RaisePropertyChanged("Quotes");
			}
		}

		[XmlElement ("tableindex")]
		public string TableIndex
		{
			get { return this.m_tableIndex; }
			set
			{
				this.m_tableIndex = value;
				this.RaisePropertyChanged("TableIndex");
			}
		}

		[XmlElement ("tablename")]
		public string TableName
		{
			get { return this.m_tableName; }
			set
			{
				this.m_tableName = value;
				this.RaisePropertyChanged("TableName");
			}
		}

		#endregion

		#region public methods

		/// <summary>
		/// Returns fixed text that is the same for every instance, whatever its settings.
		/// </summary>
		public override string ToString()
		{
			return "CSV to XML conversion action";
		}
		#endregion
	}
}
