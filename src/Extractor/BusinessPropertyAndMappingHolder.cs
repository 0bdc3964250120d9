/*
 * Pairs a property with its mapping so pairs can be sorted by the property's Rank. A missing
 * property or rank counts as null, which sorts before any ranked pair.
 */
using System;

namespace Belveza.Ftp4Elo.Configuration
{
	public class BusinessPropertyAndMappingHolder : IComparable<BusinessPropertyAndMappingHolder>
	{
		public BusinessObjectProperty Property;
		public BusinessObjectPropertyMapping Mapping;

		public int? Rank
		{
			get
			{
				int? ret = null;
				if (this.Property != null && this.Property.Rank.HasValue) ret = this.Property.Rank;
				return ret;
			}
		}

		public int CompareTo(BusinessPropertyAndMappingHolder other)
		{
			if (this.Rank.HasValue && other != null && other.Rank.HasValue)
				return this.Rank.Value.CompareTo(other.Rank.Value);
			else
				return Nullable.Compare(this.Rank, other?.Rank);
		}
	}
}
