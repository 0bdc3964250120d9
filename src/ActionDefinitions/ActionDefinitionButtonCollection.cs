/*
 * Bindable list of button definitions, searchable by button id.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace Belveza.Ftp4Elo.Configuration
{
	[Serializable()]
	public class ActionDefinitionButtonCollection : BindingList<ActionDefinitionButton>
	{
		/// <summary>
		/// Returns the first button whose id matches while ignoring case, or null when none
		/// matches.
		/// </summary>
		public ActionDefinitionButton GetByButtonId(string buttonId)
		{
			return this.FirstOrDefault(i => string.Equals(i.ButtonId, buttonId, StringComparison.OrdinalIgnoreCase));
		}
	}
}
