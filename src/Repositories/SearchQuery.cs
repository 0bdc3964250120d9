using Belveza.ECM.Formats.Xml;
using System;
using System.Collections.Generic;

namespace Belveza.Ftp4Elo.Configuration
{
    /// <summary>
    /// Every property raises a change notification named after itself, so renaming a property means
    /// renaming its string too.
    /// </summary>
    [Serializable]
    public class SearchQuery : CloningBase<SearchQuery>
    {

        /// <summary>
        /// Timestamp of the maximum date to search from (body in the getdate transaction by default)
        /// </summary>
        [System.Xml.Serialization.XmlElement("maxdate")]
        public string MaxDate
        {
            get
            {
                return m_maxDate;
            }
            set
            {
                m_maxDate = value;
                RaisePropertyChanged("MaxDate");
            }
        }

        /// <summary>
        /// Timestamp of the minimum date to search from (header in the getdate transaction by default)
        /// </summary>
        [System.Xml.Serialization.XmlElement("mindate")]
        public string MinDate
        {
            get
            {
                return m_minDate;
            }
            set
            {
                m_minDate = value;
                RaisePropertyChanged("MinDate");
            }
        }

        /// <summary>
        /// For findchildren actionid only. See http://help.elo.com/max/20/en/webservice/index.html?method_findchildren_description.htm#method_findchildren_description
        /// </summary>
        [System.Xml.Serialization.XmlElement("mainparent")]
        public bool MainParent
        {
            get
            {
                return m_mainParent;
            }
            set
            {
                m_mainParent = value;
                RaisePropertyChanged("MainParent");
            }
        }

        /// <summary>
        /// Mask name to use, eg $Kontakt for datenblatt
        /// </summary>
        [System.Xml.Serialization.XmlElement("maskname")]
        public string MaskName
        {
            get
            {
                return m_maskName;
            }
            set
            {
                m_maskName = value;
                RaisePropertyChanged("MaskName");
            }
        }

        /// <summary>
        /// Metadata conditions. These must be present for the action to be triggered, otherwise, trigger will fail or skip the file.
        /// If remotefunction is set, these are ignored.
        /// </summary>
        [System.Xml.Serialization.XmlArray("metadata"), System.Xml.Serialization.XmlArrayItem("metakey")]
        public XMLMetaKeyCollection Metadata
        {
            get
            {
                return m_metadata;
            }
            set
            {
                m_metadata = value;
                RaisePropertyChanged("Metadata");
            }
        }

        /// <summary>
        /// Filter name
        /// </summary>
        [System.Xml.Serialization.XmlElement("name")]
        public string Name
        {
            get
            {
                return m_name;
            }
            set
            {
                m_name = value;
                RaisePropertyChanged("Name");
            }
        }

        /// <summary>
        /// Source folder (not path, ID)
        /// </summary>
        [System.Xml.Serialization.XmlElement("parentfolderid")]
        public string ParentFolderId
        {
            get
            {
                return m_parentFolderId;
            }
            set
            {
                m_parentFolderId = value;
                RaisePropertyChanged("ParentFolderId");
            }
        }

        /// <summary>
        /// Name of the PIMIA plugin function (as found in pimiaconfig.xml) to use for the search. Overrides other search values.
        /// </summary>
        [System.Xml.Serialization.XmlElement("remotefunction")]
        public string RemoteFunction
        {
            get
            {
                return m_remoteFunction;
            }
            set
            {
                m_remoteFunction = value;
                RaisePropertyChanged("RemoteFunction");
            }
        }

        /// <summary>
        /// Workflow template ID
        /// </summary>
        [System.Xml.Serialization.XmlElement("workflowtemplateid")]
        public string WorkflowTemplateId
        {
            get
            {
                return m_workflowTemplateId;
            }
            set
            {
                m_workflowTemplateId = value;
                RaisePropertyChanged("WorkflowTemplateId");
            }
        }

        // for debug purpose
        public override string ToString()
        {
            // This mirrors the rule that RemoteFunction overrides the other search values: when it
            // is set, only it is listed. Name, MainParent and Metadata never appear, and with
            // nothing set the result is an empty string.
            List<string> parts = new List<string>();
            if (!string.IsNullOrEmpty(RemoteFunction)) parts.Add(string.Format("RemoteFunction: {0}", RemoteFunction));
            else
            {
                if (!string.IsNullOrEmpty(ParentFolderId)) parts.Add(string.Format("ParentFolderId: {0}", ParentFolderId));
                if (!string.IsNullOrEmpty(MaskName)) parts.Add(string.Format("MaskName: {0}", MaskName));
                if (!string.IsNullOrEmpty(WorkflowTemplateId)) parts.Add(string.Format("WorkflowTemplateId: {0}", WorkflowTemplateId));
                // The dates are checked only for null, so an empty MinDate still prints as
                // "MinDate: ".
                if (MinDate != null) parts.Add(string.Format("MinDate: {0}", MinDate));
                if (MaxDate != null) parts.Add(string.Format("MaxDate: {0}", MaxDate));
            }
            // Example: ParentFolderId "12" and MaskName "M" give "ParentFolderId: 12, MaskName:
            // M".
            return string.Join(", ", parts.ToArray());
        }


        private string m_maskName = null;

        /// <summary>
        /// False unless the mainparent element is present and true.
        /// </summary>
        private bool m_mainParent = false;

        private string m_parentFolderId = null;

        private string m_remoteFunction = null;

        private string m_name = null;

        /// <summary>
        /// Starts as an empty collection, so keys can be added to a new query without a null check.
        /// The setter does not stop null from being assigned.
        /// </summary>
        private XMLMetaKeyCollection m_metadata = new XMLMetaKeyCollection();

        private string m_workflowTemplateId = null;

        /// <summary>
        /// Both dates are kept as raw strings. Nothing here parses or validates them, or checks
        /// that MinDate comes before MaxDate.
        /// </summary>
        private string m_minDate = null;

        private string m_maxDate = null;

    }
}
