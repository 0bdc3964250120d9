/*
 * Attribute carrying a display name and a sort rank, which defaults to 0.
 */
using System;

namespace Belveza.Ftp4Elo.Configuration
{
	public class ConfigEditorAttribute : Attribute
	{
		public ConfigEditorAttribute(String displayName)
		{
			this.DisplayName = displayName;
		}

		public String DisplayName { get; set; }

		public int Rank { get; set; } = 0;
	}
}
