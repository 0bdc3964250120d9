/*
 * Turns one SearchQuery into a concrete search request: either a plugin search whose criteria are
 * arrays of values, or a FindInfo with mask, object keys, date range and an optional child search.
 * Both public methods first call CompileInternal, which evaluates metadata values and the min/max
 * date expressions into the shared fields m_criteria, m_minDate and m_maxDate. Each public method
 * then formats those fields for its own target.
 */
using Newtonsoft.Json;
using Belveza.Parsers.Expressions;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Belveza.Ftp4Elo.Configuration
{
	public class SearchQueryCompiler
	{
		/// <summary>
		/// The wrapper is optional; when it is null, CompileFindInfo formats decimal values with
		/// the current culture instead of the connection culture.
		/// </summary>
		public SearchQueryCompiler(SearchQuery sq, ELOIXWrapper ixWrapper = null)
		{
			m_searchQuery = sq;
			m_ixWrapper = ixWrapper;
		}

		/// <summary>
		/// Compile metadata parameters and mindate/maxdate 
		/// </summary>
		protected void CompileInternal()
		{
			ExpressionDictionary ed = new ExpressionDictionary();
			ExpressionParser ep = new ExpressionParser();
			List<string> errorValues = new List<string>();
			foreach (Belveza.ECM.Formats.Xml.XMLMetaKey xmk in m_searchQuery.Metadata)
			{
				try
				{
					object rv = null;
					// Only values the parser recognizes as expressions are evaluated; anything
					// else is stored verbatim as a string.
					if (ExpressionParser.IsExpression(xmk.Value)) rv = ep.Eval(xmk.Value, ed);
					else rv = xmk.Value;
					// Indexer assignment means a duplicate metadata name, compared
					// case-insensitively, overwrites the earlier value instead of throwing;
					// entries from an earlier compile on the same instance remain unless
					// overwritten.
					m_criteria[xmk.Name] = rv;
				}
				catch (Exception)
				{
					// Failures are collected rather than thrown at once, so a single exception
					// names every bad entry, while the successful entries stay in m_criteria.
					errorValues.Add(xmk.Name);
				}
			}
			try
			{
				// Dates are always passed to the parser, so even a plain date text must parse as
				// an expression; callers handle a DateTime or string result, and other types
				// become null through their "as string" casts.
				if (!string.IsNullOrEmpty(m_searchQuery.MinDate)) m_minDate = ep.Eval(m_searchQuery.MinDate, ed);
			}
            catch (Exception)
            {
				errorValues.Add("MinDate");
            }
			try
			{
                if (!string.IsNullOrEmpty(m_searchQuery.MaxDate)) m_maxDate = ep.Eval(m_searchQuery.MaxDate, ed);
			}
            catch (Exception)
            {
				errorValues.Add("MaxDate");
            }
			// Names appear in the order they were tried, for example "[Amount, MaxDate]".
			if (errorValues.Count > 0)
				throw new Exception("Error while compiling expressions: [" + string.Join(", ",errorValues.ToArray()) +"]");
        }

		/// <summary>
		/// Compile search into an array for plugin remote functions
		/// </summary>
		/// <returns></returns>
		public PluginExecuteSearch CompilePluginSearch()
		{
			PluginExecuteSearch findInfo = new PluginExecuteSearch();
			
			CompileInternal();
			// Mask is always a one-element array, even when MaskName is null.
			findInfo.Mask = new string[] { m_searchQuery.MaskName };
			findInfo.ParentId = m_searchQuery.ParentFolderId;
			findInfo.MainParent = m_searchQuery.MainParent;
			findInfo.Name = m_searchQuery.Name;
			if (m_minDate != null || m_maxDate != null)
			{
				string minDate = m_minDate as string;
				string maxDate = m_maxDate as string;

                if (m_minDate is DateTime)
                {
					DateTime dte = (DateTime)m_minDate;
                    // A date with a time of day keeps it; a date-only minimum becomes the start of
                    // that day, and a date-only maximum below gets 235959 so the whole end day is
                    // included. String results pass through unchanged.
                    if (DateUtils.HasTime(dte)) minDate = ((DateTime)m_minDate).ToString("yyyyMMddHHmmss");
					else minDate= ((DateTime)m_minDate).ToString("yyyyMMdd000000");
				}

				if (m_maxDate is DateTime)
				{
					DateTime dte = (DateTime)m_maxDate;
					if (DateUtils.HasTime(dte)) maxDate = ((DateTime)m_maxDate).ToString("yyyyMMddHHmmss");
					else maxDate = ((DateTime)m_maxDate).ToString("yyyyMMdd235959");
				}
				// The range is a two-element array of minimum and maximum; a side that was not set
				// stays null.
				findInfo.Criteria["$IDate"] = new object[] { minDate, maxDate };
			}
			foreach (var kvp in m_criteria)
			{
				object o = kvp.Value;
				// Array results let one expression supply several values; scalars are wrapped in a
				// one-element array. Because $IDate is written first, a metadata entry named
				// $IDate replaces the date range.
				if (o is object[])
                {
					findInfo.Criteria[kvp.Key] = (object[])o;
                }
				else
				{
					findInfo.Criteria[kvp.Key] =new object[] { o };
                }
			}
			return findInfo;
		}

		/// <summary>
		/// Compile search to findinfo
		/// </summary>
		/// <returns></returns>
		public EloixClient.IndexServer.FindInfo CompileFindInfo()
		{
			EloixClient.IndexServer.FindInfo findInfo = new EloixClient.IndexServer.FindInfo();
			EloixClient.IndexServer.FindByIndex indexInfo = new EloixClient.IndexServer.FindByIndex();
			CultureInfo connectorCulture = null;

			if (m_ixWrapper != null) connectorCulture = m_ixWrapper.ConnectionCulture;
			else connectorCulture = CultureInfo.CurrentCulture;

			CompileInternal();
			findInfo.findByIndex = indexInfo;

			indexInfo.maskId = m_searchQuery.MaskName;
            indexInfo.name = m_searchQuery.Name;
			List<EloixClient.IndexServer.ObjKey> metadata = new List<EloixClient.IndexServer.ObjKey>();
			// Only string, DateTime and decimal, double or float values fill data; other types,
			// such as int or arrays, produce a key with a name but no data. A value of 12.5
			// becomes "12.50", or "12,50" under a culture that uses a decimal comma.
			foreach (KeyValuePair<string, object> kvp in m_criteria)
            {
				EloixClient.IndexServer.ObjKey objkey = new EloixClient.IndexServer.ObjKey() { name = kvp.Key };
				object oValue = kvp.Value;
				if (oValue is string) objkey.data = new string[] { (string)oValue };
				else if (oValue is DateTime) objkey.data = new string[] { ((DateTime)oValue).ToString("yyyyMMdd") };
				else if (oValue is decimal || oValue is double || oValue is float) objkey.data = new string[] { Convert.ToDecimal(oValue).ToString("0.00", connectorCulture) };
				metadata.Add(objkey);
            }
            indexInfo.objKeys = metadata.ToArray();
			if (m_minDate != null || m_maxDate != null)
			{
				// Here the time of day is dropped; the result has the form "min...max", and a
				// missing side leaves its text empty, so a missing minimum yields a value that
				// starts with "...".
				string minDate = m_minDate is DateTime ? ((DateTime)m_minDate).ToString("yyyyMMdd") : m_minDate as string;
				string maxDate = m_maxDate is DateTime ? ((DateTime)m_maxDate).ToString("yyyyMMdd") : m_maxDate as string;
				indexInfo.iDateIso = minDate + "..." + maxDate;
			}

			// A child search is added only when a parent folder is configured.
			if (!string.IsNullOrEmpty(m_searchQuery.ParentFolderId))
            {
				EloixClient.IndexServer.FindChildren findChildren = new EloixClient.IndexServer.FindChildren();
				findChildren.parentId = m_searchQuery.ParentFolderId;
				findChildren.mainParent = m_searchQuery.MainParent;
				findInfo.findChildren = findChildren;
            }
			return findInfo;

        }

		/// <summary>
		/// Keys compare case-insensitively under the current culture, and the dictionary persists
		/// across compile calls on the same instance.
		/// </summary>
		private Dictionary<string, object> m_criteria = new Dictionary<string, object>(StringComparer.CurrentCultureIgnoreCase);
		private SearchQuery m_searchQuery = null;
		private object m_minDate = null;
		private object m_maxDate = null;

		private ELOIXWrapper m_ixWrapper = null;
    }
}
