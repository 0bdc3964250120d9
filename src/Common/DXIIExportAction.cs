/*
 * Holds the settings of a DXII export step as an XML-serialisable configuration object that
 * reports its edits. Each property maps to one lowercase XML element, and each setter stores the
 * value first and then raises a change notification carrying the exact property name, so a bound
 * editor re-reads the new value.
 */
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
	[System.Serializable()]
	[JavaClassName("eu.belveza.ftp4elo.activeimport.dxii.DXIIExportAction")]
	public class DXIIExportAction : Action, System.ComponentModel.INotifyPropertyChanged
	{

		[XmlElement("category")]
		public string Category
		{
			get
			{
				return m_category;
			}
			set
			{
				m_category = value; RaisePropertyChanged("Category");
			}
		}

		[XmlElement("copyexportfile")]
		public bool CopyExportFile
		{
			get { return m_copyExportFile; }
			set { m_copyExportFile = value; RaisePropertyChanged("CopyExportFile"); }
		}

		[XmlElement("dpicount")]
		public int DpiCount
		{
			get { return m_dpiCount; }
			set { m_dpiCount = value; RaisePropertyChanged("DpiCount"); }
		}

		[XmlElement("mandatoryfieldname")]
		public string MandatoryFieldName
		{
			get { return m_mandatoryFieldName; }
			set { m_mandatoryFieldName = value; RaisePropertyChanged("MandatoryFieldName"); }
		}


		[XmlElement("repositoryobjectid")]
		public string  RepositoryObjectId
		{
			get { return m_repositoryObjectId; }
			set { m_repositoryObjectId = value; RaisePropertyChanged("RepositoryObjectId"); }
		}

		[XmlElement("subsystem")]
		public string SubSystem
		{
			get { return m_subSystem; }
			set
			{
				m_subSystem = value; RaisePropertyChanged("SubSystem");
			}
		}

        [XmlElement("stackidfieldname")]
		public string StackIdFieldName
		{
			get { return m_stackIdFieldName; }
			set { m_stackIdFieldName = value; RaisePropertyChanged("StackIdFieldName"); }
		}

        [XmlElement("updatefields")]
		public string UpdateFields
		{
			get { return m_updateFields; }
			set { m_updateFields = value; RaisePropertyChanged("UpdateFields"); }
		}


        /// <summary>
        /// Returns a fixed label rather than any setting, so every instance shows the same text
        /// wherever it is listed.
        /// </summary>
        public override string ToString()
        {
            return "DXII export action";
        }


        private string m_category = null;
        private bool m_copyExportFile = false;
        /// <summary>
        /// Defaults to 300, and a document with no dpicount element keeps it, because XmlSerializer
        /// leaves members it does not find at their initialised values.
        /// </summary>
        private int m_dpiCount = 300;
        private string m_mandatoryFieldName = null;
        /// <summary>
        /// Starts as an empty string, as does m_stackIdFieldName, while the other string settings
        /// start as null, so code testing for an unset value must accept both.
        /// </summary>
        private string m_repositoryObjectId = string.Empty;
        private string m_subSystem = null;
        private string m_stackIdFieldName = string.Empty;
        private string m_updateFields = null;
	}


}
