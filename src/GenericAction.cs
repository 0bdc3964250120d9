/*
 * Gives a configurable action a dynamic property bag: GenericAction pairs a
 * GenericActionDefinition with a GenericPropertyObject that stores values by name. The constructor
 * links the bag back to its action, so SetMember can consult that action's Definition to convert
 * values; Definition must therefore be set before any value is written. Both members are left out
 * of XML serialization.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Dynamic;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace Belveza.Ftp4Elo.Configuration
{
    [Serializable]
    public class GenericPropertyObject : DynamicObject
    {
		private GenericAction m_parentAction = null;
		/// <summary>
		/// Keys ignore case, so Properties.Timeout and Properties.timeout reach the same value.
		/// </summary>
		private Dictionary<String, Object> m_values = new Dictionary<String, Object>(StringComparer.CurrentCultureIgnoreCase);

		public GenericPropertyObject()
		{
		}

		/// <summary>
		/// Aktion, zu der die Eigenschaften gehoeren
		/// </summary>
		public GenericAction ParentAction
		{
			get { return m_parentAction; }
			set { m_parentAction = value; }
		}

		public override bool TryGetMember(GetMemberBinder binder, out Object result)
		{
			// Always reports success, so reading an unknown member through dynamic gives null
			// instead of a binder exception.
			bool success = true;
			result = GetMember(binder.Name);
			return success;
		}

		public override bool TrySetMember(SetMemberBinder binder, Object value)
		{
			SetMember(binder.Name, value);
			return true;
		}

		public Object GetMember(String name)
		{
			Object val = null;
			if (m_values.ContainsKey(name))
				val = m_values[name];
			else
				val = null;
			return val;
		}

		public void SetMember(String name, Object value)
		{
			// Unlike the value dictionary, this lookup compares names exactly; SingleOrDefault
			// throws if the definition lists the same name twice.
			GenericActionPropertyDefinition propDef = m_parentAction.Definition.Properties.SingleOrDefault(p => p.Name == name);
			if (propDef != null) {
				if (propDef.Type == GenericActionPropertyType.Boolean && value is String) {
					// A string for a Boolean property becomes a bool: "TRUE" or "true" gives true,
					// and any other text, such as "yes", gives false.
					if (String.Compare((String)value, "true", true) == 0)
						value = true;
					else
						value = false;
				}
			}

			if (m_values.ContainsKey(name))
				m_values[name] = value;
			else
				m_values.Add(name, value);
		}

		public override IEnumerable<String> GetDynamicMemberNames()
		{
			// Lists only the names set so far, not every property in the definition.
			return m_values.Keys;
		}
    }

	[Serializable]
	public class GenericAction : Action
	{
		private GenericPropertyObject m_properties = new GenericPropertyObject();
		private GenericActionDefinition m_definition = null;

		public GenericAction()
		{
			m_properties.ParentAction = this;
		}

		[XmlIgnore]
		public GenericActionDefinition Definition
		{
			get { return m_definition; }
			set
			{
				m_definition = value;
				// Copies the definition's class name into the inherited ClassName; assigning null
				// leaves ClassName unchanged.
				if (value != null)
					ClassName = value.ClassName;
			}
		}

		[XmlIgnore]
		public GenericPropertyObject Properties
		{
			get { return m_properties; }
			set { m_properties = value; }
		}

		public override String ToString()
		{
			if (m_definition != null)
				return m_definition.Caption;
			else
				return base.ToString();
		}
	}
}
