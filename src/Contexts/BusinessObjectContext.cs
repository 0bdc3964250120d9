/*
 * Groups a mapping, an import rule, an XML import action, a business object and an IX wrapper. The
 * context owns the wrapper: Dispose disposes it and clears the field, so a second Dispose does
 * nothing, and the other members are left untouched.
 */
using System;

using Belveza.Runtime.Wrappers.ELOIndexServerBS;

namespace Belveza.Ftp4Elo.Configuration
{
	public class BusinessObjectContext : IDisposable
	{
		BusinessObjectMapping m_mapping = null;
		ImportRule m_importRule = null;
		XMLImportAction m_importAction = null;
		ELOIXWrapper m_ixWrapper = null;

		public BusinessObjectMapping Mapping
		{
			get { return m_mapping; }
			set { m_mapping = value; }
		}

		public XMLImportAction ImportAction
		{
			get { return m_importAction; }
			set { m_importAction = value; }
		}

		public ImportRule ImportRule
		{
			get { return m_importRule; }
			set { m_importRule = value; }
		}

		public ELOIXWrapper IXWrapper
		{
			get { return m_ixWrapper; }
			set { m_ixWrapper = value; }
		}

		public BusinessObject Object
		{
			get;
			set;
		}

		#region IDisposable Member

		public void Dispose()
		{
			if(m_ixWrapper != null)
			{
				m_ixWrapper.Dispose();
				m_ixWrapper = null;
			}
		}

		#endregion
	}
}
