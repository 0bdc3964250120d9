/*
 * Base class for configured actions. The constructor fills the class name from the JavaClassName
 * attribute of the concrete type. GetActionValues uses reflection to turn the type's public
 * properties into a name-to-value map, and GetCommandLineParameters renders that map as switch and
 * value pairs, optionally preceded by an import directory's alias and path.
 */
using System;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
	[Serializable()]
	[XmlRoot("action")]
	public class Action : CloningBase<Action>
	{
		protected string m_className = string.Empty;
		protected bool m_enabled = true;
		/// <summary>
		/// Back-reference to the owning collection, set by ActionCollection when the action is
		/// inserted or replaced; it is excluded from XML.
		/// </summary>
		protected ActionCollection m_parent = null;

		public Action()
		{
			// The runtime type is searched, inherited attributes included, so each subclass gets
			// its class name at construction. When no attribute is found the name stays empty.
			object[]attribs = this.GetType().GetCustomAttributes(typeof(JavaClassNameAttribute), true);
			if (attribs.Length > 0)
			{
				m_className = ((JavaClassNameAttribute)attribs[0]).ClassName;
			}
		}

		virtual protected string GetSummary()		
		{
			return string.Empty;
		}

        /// <summary>
        /// Each map entry becomes a lower-cased switch followed by its value, for example
        /// RetryTimeSeconds = 30 gives "/retrytimeseconds 30". Values that are empty or contain a
        /// space or double quote are quoted with inner quotes doubled, so a"b becomes "a""b" and an
        /// empty value becomes "". The import directory switches come first and are always quoted.
        /// </summary>
        public string GetCommandLineParameters(ImportDir importDir = null)
        {
            System.Collections.Generic.List<string> parameterStrings = new System.Collections.Generic.List<string>();
            var values = GetActionValues(true);
            if (importDir != null)
            {
                parameterStrings.Add("/importdir.alias");
                parameterStrings.Add("\"" + importDir.Alias + "\"");
                parameterStrings.Add("/importdir.path");
                parameterStrings.Add("\"" + importDir.Path + "\"");
            }
            foreach (var kvp in values)
            {
                // List values, including the Parent collection, have no single-token form and are
                // left out.
                if (kvp.Value is System.Collections.IList) continue;
                string key = kvp.Key;
                string value = System.Convert.ToString(kvp.Value);
                if (key == "IsDirty") continue;
                if (key == "Summary") continue;
                key = key.ToLower();
                parameterStrings.Add("/" + key);
                if ((value.Contains(" ") || value.Contains("\"")) || string.IsNullOrEmpty(value))
                {
                    if (value.Contains("\"")) value = value.Replace("\"", "\"\"");
                    value = "\"" + value + "\"";
                }
                parameterStrings.Add(value);
            }
            return string.Join(" ", parameterStrings.ToArray()).Trim();
        }

        /// <summary>
        /// Walks every public instance property. A GenericPropertyObject value is flattened into
        /// its dynamic members, and null values are omitted. With asString, booleans become "true"
        /// or "false" and integers become their digits. Double, float and decimal values pass
        /// through decimal and are written with two fixed decimals in en-US form, so 1.5 becomes
        /// "1.50". Lists stay as objects. A property whose getter throws is silently skipped.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, object> GetActionValues(bool asString = false)
        {
            // Keys compare ignoring case, so a dynamic member named like a declared property
            // shares its entry, and whichever is written later wins.
            System.Collections.Generic.Dictionary<string, object> retVal = new System.Collections.Generic.Dictionary<string, object>(System.StringComparer.CurrentCultureIgnoreCase);
            System.Type type = this.GetType();
            System.Globalization.CultureInfo invCulture = new System.Globalization.CultureInfo("en-US");
            var properties = type.GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
            foreach (var pi in properties)
            {
                System.Type pType = pi.PropertyType;
                try
                {
                    object value = pi.GetValue(this);
                    if (value is GenericPropertyObject)
                    {
                        GenericPropertyObject genericValues = (GenericPropertyObject)value;
                        foreach (string name in genericValues.GetDynamicMemberNames())
                        {
                            object member = genericValues.GetMember(name);
                            if (member is bool && asString) member = (bool)member ? "true" : "false";
                            else if (member != null && asString) member = System.Convert.ToString(member, invCulture);
                            if (member != null) retVal[name] = member;
                        }
                        continue;
                    }
                    if (value != null)
                    {
                        if (asString)
                        {
                            if (value is bool)
                            {
                                bool boolValue = (bool)value;
                                if (boolValue) value = "true";
                                else value = "false";
                            }
                            else if (value is int || value is long) value = value.ToString();
                            else if (value is double || value is float || value is decimal) value = System.Convert.ToDecimal(value).ToString("0.00", invCulture);
                            else if (!(value is System.Collections.IList)) value = value.ToString();
                        }
                        retVal[pi.Name] = value;
                    }
                }
                catch (Exception) { }
            }
            return retVal;
        }

        [XmlElement("classname")]
        public string ClassName
        {
            get { return m_className; }
            set { m_className = value; RaisePropertyChanged("ClassName"); }
        }

        [XmlElement("enabled")]
        public bool Enabled
        {
            get { return m_enabled; }
            set { m_enabled = value; RaisePropertyChanged("Enabled"); }
        }

        [XmlIgnore]
        public ActionCollection Parent
        {
            get { return m_parent; }
            set { m_parent = value; RaisePropertyChanged("Parent"); }
        }

        [XmlIgnore]
        public string TypeName
        {
            get { return ToString(); }
        }

        [XmlIgnore]
        public string Summary
        {
            get { return GetSummary(); }
        }

        public override string ToString()
        {
            return GetType().Name;
        }
	}
}
