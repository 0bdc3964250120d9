/*
 * Holds settings for each LPR port and a bindable list of them that links each entry back to its
 * server configuration. Every property setter stores the value, raises PropertyChanged, then goes
 * through Parent to ParentConfig and calls SetDirty. Edits therefore mark the configuration dirty
 * only once the entry sits in a collection whose ParentConfig is set. The collection sets Parent
 * whenever an item is inserted or replaced, and offers a case-insensitive lookup by alias.
 */
using System;
using Belveza.Forms.Attributes;
using System.Xml.Serialization;
using System.ComponentModel;

namespace Belveza.Ftp4Elo.Configuration {
	[Serializable]
	public class LPRPortSettings : INotifyPropertyChanged {
		private string m_aliasName				= null;
		private bool m_enabled					= false;
		private int? m_port						= null;
		private LPRPortMode m_mode				= LPRPortMode.Raw;
		private string m_outputDir				= null;
		
		/// <summary>
		/// Back-reference to the owning list. It is kept out of binary serialization here and out
		/// of XML by XmlIgnore on Parent, so only the collection's insert and replace hooks restore
		/// it.
		/// </summary>
		[NonSerialized]
		private LPRPortSettingsCollection m_parent = null;

		/// <summary>
		/// The field: target keeps event subscribers out of binary serialization of the settings
		/// object.
		/// </summary>
		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;

		public LPRPortSettings() {
		}

		/// <summary>
		/// Counts the entry as empty when alias and output directory are both null or empty and no
		/// port is set. Enabled and Mode are not checked, so an entry with only Enabled true still
		/// counts as empty.
		/// </summary>
		public bool IsEmpty() {
			bool res = true;
			if (!string.IsNullOrEmpty(m_aliasName))
				res = false;
			if (!string.IsNullOrEmpty(m_outputDir))
				res = false;
			if (this.m_port != null)
				res = false;

			return(res);
		}
		#region Property pages
		
		[XmlElement("aliasname")]
		public string AliasName {
			set {
				m_aliasName = value;
				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("AliasName"));
				if (this.Parent != null && this.Parent.ParentConfig != null)
					this.Parent.ParentConfig.SetDirty();
			}
			get {
				return(m_aliasName);
			}
		}

		[XmlElement("enabled")]
		public bool Enabled {
			set {
				m_enabled = value;
				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("Enabled"));
				if (this.Parent != null && this.Parent.ParentConfig != null)
					this.Parent.ParentConfig.SetDirty();
			}
			get { return(m_enabled); }
		}

		[XmlElement("mode")]
		public LPRPortMode Mode {
			set {
				m_mode = value;
				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("Mode"));
				if (this.Parent != null && this.Parent.ParentConfig != null)
					this.Parent.ParentConfig.SetDirty();
			}
			get { return(m_mode); }
		}

		[XmlElement("port")]
		public int? Port {
			set {
				m_port = value;
				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("Port"));
				if (this.Parent != null && this.Parent.ParentConfig != null)
					this.Parent.ParentConfig.SetDirty();
			}
			get { return(m_port); }
		}

		[XmlElement("outputdir")]
		public string OutputDir {
			set {
				m_outputDir = value;
				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("OutputDir"));
				if (this.Parent != null && this.Parent.ParentConfig != null)
					this.Parent.ParentConfig.SetDirty();
			}
			get {
				return(m_outputDir);
			}
		}

		[XmlIgnore]
		public LPRPortSettingsCollection Parent {
			get { return m_parent; }
			set { m_parent = value; }
		}

		#endregion
	}

	[Serializable]
	public class LPRPortSettingsCollection : BindingList<LPRPortSettings>, IAssociatedServerConfig {
		private ServerConfig m_parentConfig = null;

		[XmlIgnore]
		public ServerConfig ParentConfig {
			get { return m_parentConfig; }
			set { m_parentConfig = value; }
		}

		public ServerConfig GetServerConfig() {
			return(m_parentConfig);
		}

		protected override void InsertItem(int index, LPRPortSettings item) {
			base.InsertItem(index, item);
			item.Parent = this;
		}

		protected override void SetItem(int index, LPRPortSettings item) {
			base.SetItem(index, item);
			item.Parent = this;
		}

		protected override object AddNewCore() {
			object res = base.AddNewCore();
			((LPRPortSettings) res).Parent = this;
			return res;
		}

		/// <summary>
		/// Returns the first entry whose alias matches, ignoring case, or null when none does. A
		/// null argument matches the first entry with a null alias, since string.Compare ranks two
		/// nulls as equal.
		/// </summary>
		public LPRPortSettings GetByAliasName(string aliasName) {
			LPRPortSettings res = null;
			foreach (var i in this) {
				if (string.Compare(i.AliasName, aliasName, true) == 0) {
					res = i;
					break;
				}
			}
			return(res);
		}
	}
}
