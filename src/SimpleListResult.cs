/*
 * Response envelope parsed from JSON: a list of result objects, a code that defaults to OK, and
 * optional detail, id and exception text.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Belveza.Ftp4Elo.Configuration
{
	public class SimpleListResult
	{
		public List<object> Result { get; set; }=new List<object>();

		public ResponseCode Code { get; set; } = ResponseCode.OK;
		public string Detail { get; set; }
		public string Id { get; set; }

		public string ExceptionText { get; set; }

		public static SimpleListResult FromJson(string json)
		{
			return JsonConvert.DeserializeObject<SimpleListResult>(json,JsonHelper.GetSettings(false,true));
		}
	}
}
