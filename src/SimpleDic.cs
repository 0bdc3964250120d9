/*
 * String-to-string list with case-insensitive key lookup by linear scan, bindable like any
 * BindingList.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;

namespace Belveza.Ftp4Elo.Configuration
{
	[Serializable()]
	public class SimpleDic : BindingList<SimpleDicEntry>
	{
		
		public string this[string key]
		{
			set
			{
				// Setting a value updates the first entry whose key matches in any case, or
				// appends a new entry. For example, after dic["Host"] = "a", dic["HOST"] returns
				// "a".
				SimpleDicEntry entry = this.getEntry(key);
				if (entry == null)
					this.Add(new SimpleDicEntry(key, value));
				else
					entry.Value = value;
			}
			
			get
			{
				// A missing key reads as null.
				if (this.getEntry(key) != null)
					return this.getEntry(key).Value; else return null;
			}
		}

		private SimpleDicEntry getEntry(string key)
		{
			SimpleDicEntry result = null;
			foreach(SimpleDicEntry entry in this.Items)
			{
				if(String.Compare(entry.Key,key,true)==0)
				{
					result = entry;
					break;
				}
			}
			return result;
		}
	}
}
