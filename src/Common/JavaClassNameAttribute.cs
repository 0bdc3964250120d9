/*
 * Attribute that tags a type with a Java class name string; OldClassName is a second name that
 * stays empty unless set through the property.
 */
using System;

namespace Belveza.Ftp4Elo.Configuration
{
	public class JavaClassNameAttribute : Attribute
	{
		private String m_className = String.Empty;
		private String m_oldClassName = String.Empty;

		public JavaClassNameAttribute(String className) 
		{
			m_className = className;
		}

		public String ClassName
		{
			get { return m_className; }
			set { m_className = value; }
		}

		public String OldClassName
		{
			get { return m_oldClassName; }
			set { m_oldClassName = value; }
		}
	}
}
