/*
 * Models one import job of server.xml and the collection that holds a server's jobs. Each job owns
 * an ActionCollection whose Parent is set to the job on construction, after cloning and on
 * assignment. A job learns its collection when it is inserted, and through the collection's
 * ParentConfig it reaches its ServerConfig. Save writes a single job as its own XML document.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;
using Belveza.Forms.Attributes;

namespace Belveza.Ftp4Elo.Configuration
{
	/// <summary>
	/// An import job of the server: a directory and the actions run on it.
	/// </summary>
	[Serializable()]
	[XmlRoot("importdir")]
	[DataAction(Caption = "Copy runner command line", Tooltip = "Copies the java command line that runs this import job once", ActionType = typeof(GetImportDirRunnerCommandLineAction))]
	[DataAction(Caption = "Run import job", Tooltip = "Runs this import job once in a console", ActionType = typeof(ExecuteImportDirRunnerAction))]
	public class ImportDir : CloningBase<ImportDir>, IAssociatedServerConfig
	{
		/// <summary>
		/// A new job gets a fresh id; a loaded one takes the stored id through the Id setter.
		/// </summary>
		protected Guid m_id = Guid.NewGuid();
		protected string m_alias = string.Empty;
		protected string m_path = string.Empty;
		protected bool m_enabled = true;
		protected string m_instanceName = null;
		protected string m_sapRepositoryID = null;
		protected ActionCollection m_actions = new ActionCollection();
		/// <summary>
		/// Not serialized, and set only by ImportDirCollection.InsertItem, so a job never added to
		/// a collection reports no server config.
		/// </summary>
		[NonSerialized]
		internal ImportDirCollection m_parentCollection = null;

		public ImportDir()
		{
			m_actions.Parent = this;
		}

		protected override void AfterCloning()
		{
			// Whatever parent cloning left on the copied action list, the list now names the copy
			// as its parent.
			m_actions.Parent = this;
		}

		public void Save(string fileName)
		{
			// FileMode.Create replaces an existing file's content, and FileShare.Read lets other
			// readers open the file while it is written.
			using (FileStream stm = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.Read))
			{
				XmlSerializer ser = new XmlSerializer(typeof(ImportDir));
				ser.Serialize(stm, this);
			}
		}

		[XmlElement("id")]
		public Guid Id
		{
			get { return m_id; }
			set { m_id = value; RaisePropertyChanged("Id"); }
		}

		[XmlElement("alias")]
		public string Alias
		{
			get { return m_alias; }
			set { m_alias = value; RaisePropertyChanged("Alias"); }
		}

		[XmlElement("path")]
		public string Path
		{
			get { return m_path; }
			set { m_path = value; RaisePropertyChanged("Path"); }
		}

		[XmlIgnore]
		public string PathCompiled
		{
			// Worked out on each read by ExpandEnvironment from the "Path" property, and left out
			// of the XML.
			get { return ExpandEnvironment("Path"); }
		}

		[XmlElement("enabled")]
		public bool Enabled
		{
			get { return m_enabled; }
			set { m_enabled = value; RaisePropertyChanged("Enabled"); }
		}

		[XmlElement("instancename")]
		public string InstanceName
		{
			get { return m_instanceName; }
			set { m_instanceName = value; RaisePropertyChanged("InstanceName"); }
		}

		[XmlElement("saprepositoryid")]
		public string SAPRepositoryID
		{
			get { return m_sapRepositoryID; }
			set { m_sapRepositoryID = value; RaisePropertyChanged("SAPRepositoryID"); }
		}

		[XmlElement("actions")]
		public ActionCollection Actions
		{
			get { return m_actions; }
			set { m_actions = value; m_actions.Parent = this; RaisePropertyChanged("Actions"); }
		}

		public override string ToString()
		{
			return m_alias;
		}

		ServerConfig IAssociatedServerConfig.GetServerConfig()
		{
			// Null when the job is in no collection or when the collection has no ParentConfig.
			return m_parentCollection?.ParentConfig;
		}
	}

	[Serializable()]
	public class ImportDirCollection : BindingList<ImportDir>, IAssociatedServerConfig
	{
		protected ServerConfig m_parentConfig = null;

		[XmlIgnore]
		public ServerConfig ParentConfig
		{
			get { return m_parentConfig; }
			set { m_parentConfig = value; }
		}

		protected override void InsertItem(int index, ImportDir item)
		{
			base.InsertItem(index, item);
			// Set after the base insert, which Add also goes through. Replacing an item by index
			// or removing one leaves the back reference as it was.
			item.m_parentCollection = this;
		}

		public ImportDir GetByAliasName(string alias)
		{
			foreach (ImportDir dir in this)
			{
				// The match ignores case, and the first job with that alias wins when aliases
				// repeat. Null comes back when none matches.
				if (string.Compare(dir.Alias, alias, true) == 0) return dir;
			}
			return null;
		}

		#region IAssociatedServerConfig Member

		ServerConfig IAssociatedServerConfig.GetServerConfig()
		{
			return m_parentConfig;
		}

		#endregion
	}
}
