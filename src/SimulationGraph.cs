/*
 * XML-serializable graph under a <graph> root that holds a short-name expression, a memo
 * expression, a collection of metadata keys and a collection of workflows. Each setter stores the
 * new value and then raises PropertyChanged with the property's name, so a handler already sees
 * the new value. It implements INotifyPropertyChanged itself rather than calling an inherited
 * RaisePropertyChanged as the other classes here do.
 */
using System.Xml.Serialization;
using System.ComponentModel;

namespace Belveza.Ftp4Elo.Configuration
{
    [XmlRoot("graph")]
    public class SimulationGraph : INotifyPropertyChanged
    {
        /// <summary>
        /// Both expressions start null, so a graph read from XML without &lt;shortname&gt; or
        /// &lt;memo&gt; leaves them null.
        /// </summary>
        protected SimulationExpression m_shortName = null;
        protected SimulationExpression m_memo = null;
        /// <summary>
        /// The collections start empty rather than null, so items can be added at once; a setter
        /// can still replace them with null.
        /// </summary>
        protected SimulationMetaKeyCollection m_metaKeys = new SimulationMetaKeyCollection();
        protected SimulationWorkflowCollection m_workflows = new SimulationWorkflowCollection();

        [XmlElement("shortname")]
        public SimulationExpression ShortName
        {
            get
            {
                return this.m_shortName;
            }
            set
            {
                this.m_shortName = value;
                // Raised only when at least one handler is attached.
                if (this.PropertyChanged != null)
                    this.PropertyChanged(this, new PropertyChangedEventArgs("ShortName"));
            }
        }
        [XmlElement("memo")]
        public SimulationExpression Memo
        {
            get
            {
                return this.m_memo;
            }
            set
            {
                this.m_memo = value;
                if (this.PropertyChanged != null)
                    this.PropertyChanged(this, new PropertyChangedEventArgs("Memo"));
            }
        }
        /// <summary>
        /// Serialized as a &lt;metadata&gt; wrapper with one &lt;metakey&gt; child per item.
        /// </summary>
        [XmlArray("metadata")]
        [XmlArrayItem("metakey")]
        public SimulationMetaKeyCollection Metadata
        {
            get
            {
                return this.m_metaKeys;
            }
            set
            {
                this.m_metaKeys = value;
                if (this.PropertyChanged != null)
                    this.PropertyChanged(this, new PropertyChangedEventArgs("Metadata"));
            }
        }
        /// <summary>
        /// Eine Kollektion der existierenden Workflows.
        /// </summary>
        [XmlArray("workflows")]
        [XmlArrayItem("workflow")]
        public SimulationWorkflowCollection Workflows
        {
            get
            {
                return this.m_workflows;
            }
            set
            {
                this.m_workflows = value;
                if (this.PropertyChanged != null)
                    this.PropertyChanged(this, new PropertyChangedEventArgs("Workflows"));
            }
        }

        /// <summary>
        /// Raised by each of the four setters after its field is assigned.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
