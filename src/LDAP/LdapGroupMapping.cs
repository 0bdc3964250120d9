/*
 * Maps a source group to a destination group, stored as src and dst XML attributes and empty by
 * default. ToString shows them as source => destination, and the BindingList collection notifies
 * bound lists when entries change.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
	[Serializable]
	[XmlRoot("groupmapping")]
	public class LdapGroupMapping
	{
		private String m_sourceGroup = String.Empty;
		private String m_destinationGroup = String.Empty;

		public LdapGroupMapping()
		{
		}

		[XmlAttribute("src")]
		public string SourceGroup
		{
			get { return m_sourceGroup; }
			set { m_sourceGroup = value; }
		}


		[XmlAttribute("dst")]
		public string DestinationGroup
		{
			get { return m_destinationGroup; }
			set { m_destinationGroup = value; }
		}

		public override string ToString()
		{
			return m_sourceGroup + " => " + m_destinationGroup;
		}
	}
	
	[Serializable]
	public class LdapGroupMappingCollection : BindingList<LdapGroupMapping>
	{
		public LdapGroupMappingCollection() {}
	}
}
