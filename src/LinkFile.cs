/*
 * Models a tree of link categories read from XML: a links root holds categories, and each category
 * holds URLs and nested categories. FromResource opens an embedded resource and passes the stream
 * to FromStream, which deserializes it with XmlSerializer. GetCategoryById then searches the
 * resulting tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.ComponentModel;
using System.IO;
using System.Reflection;

namespace Belveza.Ftp4Elo.Configuration {
	public class LinkCategory {
		[XmlAttribute("name")]
		public string Name {
			set;
			get;
		}

		[XmlAttribute("id")]
		public string Id {
			set;
			get;
		}

		/// <summary>
		/// XmlElement on a list makes each item a repeated child element with no wrapper. The
		/// initializer keeps the list non-null when no such element is present.
		/// </summary>
		[XmlElement("url")]
		public BindingList<LinkURL> Urls {
			set;
			get;
		} = new BindingList<LinkURL>();

		[XmlElement("category")]
		public BindingList<LinkCategory> Categories {
			set;
			get;
		} = new BindingList<LinkCategory>();

		public override string ToString() {
			return this.Name;
		}
	}

	[XmlRoot("links")]
	public class LinkFile {
		[XmlElement("category")]
		public BindingList<LinkCategory> Categories {
			set;
			get;
		} = new BindingList<LinkCategory>();

		public static LinkFile FromResource(string resName = "DeveloperLinks.xml") {
			// The resource name is built from the type's namespace, so the default resolves to
			// Belveza.Ftp4Elo.Configuration.Resources.DeveloperLinks.xml. A missing resource
			// yields a null stream and an ArgumentException.
			string resourceName = (typeof(LinkFile).Namespace) + ".Resources." + resName;
			LinkFile res = null;
			using(Stream stm = typeof(LinkFile).Assembly.GetManifestResourceStream(resourceName)) {
				if (stm != null)
					res = FromStream(stm);
				else
					throw new ArgumentException("Cannot find resources " + resourceName);
			}
			return(res);
		}
		public static LinkFile FromStream(Stream stm) {
			XmlSerializer ser = new XmlSerializer(typeof(LinkFile));
			return(ser.Deserialize(stm) as LinkFile);
		}

		/// <summary>
		/// Checks the given level first, then descends into each category's children in list order,
		/// and returns the first match or null. Ids are compared with ordinal string equality.
		/// </summary>
		public LinkCategory GetCategoryById(string id, IList<LinkCategory> cats = null) {
			LinkCategory cat = null;
			if (cats == null)
				cats = this.Categories;

			cat = cats.FirstOrDefault(i => i.Id == id);
			if (cat == null) {
				foreach(var category in cats) {
					if (category.Categories.Count > 0) {
						cat = GetCategoryById(id, category.Categories);
						if (cat != null)
							break;
					}
				}
			}
			return(cat);
		}
	}

	public class LinkURL {
		[XmlAttribute("name")]
		public string Name {
			set;
			get;
		}

		[XmlAttribute("web")]
		public string Web {
			set;
			get;
		}

		[XmlAttribute("file")]
		public string File {
			set;
			get;
		}

		[XmlIgnore]
		public bool HasWeb {
			get {
				return(!string.IsNullOrEmpty(this.Web));
			}
		}

		[XmlIgnore]
		public bool HasFile {
			get {
				return(!string.IsNullOrEmpty(this.File));
			}
		}

		public override string ToString() {
			string res = this.Name;
			if (!string.IsNullOrEmpty(this.Web))
				res += ", Web (" + this.Web + ")";
			return(res);
		}
	}
}
