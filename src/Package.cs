/*
 * Names a package and identifies it by a Guid. Each new instance gets a fresh Id, which
 * deserialization replaces with the stored one.
 */
using System;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Belveza.Forms.Attributes;

namespace Belveza.Ftp4Elo.Configuration {
	[Serializable]
	public class Package : CloningBase<Package> {

		private Guid m_id						= Guid.NewGuid();
		private string m_name					= null;

		[XmlElement("id")]
		public Guid Id {
			set { m_id = value; RaisePropertyChanged("Id"); }
			get { return m_id; }
		}

		[XmlElement("name")]
		public string Name {
			set { m_name = value; RaisePropertyChanged("Name"); }
			get { return m_name; }
		}
	}
}
