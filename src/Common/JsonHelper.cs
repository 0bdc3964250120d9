/*
 * Builds the Json.NET settings used for configuration files: camelCase property names with
 * dictionary keys left as written, and dates as digits from year down to seconds with no
 * separators. Nulls are omitted unless includeNullValues is set, and output is indented unless
 * formatted is false.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
    public static class JsonHelper
    {
        public static JsonSerializerSettings GetSettings(bool includeNullValues = false, bool formatted = true)
        {
            JsonSerializerSettings settings = new JsonSerializerSettings();

            DefaultContractResolver contractResolver = new DefaultContractResolver
            {
                NamingStrategy = new CamelCaseNamingStrategy
                {
                    ProcessDictionaryKeys = false
                }
            };
            settings.DateFormatString = "yyyyMMddHHmmss";
            if (includeNullValues)
                settings.NullValueHandling = NullValueHandling.Include;
            else
                settings.NullValueHandling = NullValueHandling.Ignore;
            if (formatted)
                settings.Formatting = Newtonsoft.Json.Formatting.Indented;
            settings.ContractResolver = contractResolver;

            return settings;
        }

    }
}
