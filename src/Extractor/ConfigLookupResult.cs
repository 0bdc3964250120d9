/*
 * Plain holder for an import rule, a rules definition file, a business object and an import
 * directory, all null until set.
 */
namespace Belveza.Ftp4Elo.Configuration
{
	public class ConfigLookupResult
	{
		public ImportRule ImportRule { get; set; }

		public ImportRulesDefFile RuleFile { get; set; }

		public BusinessObject BusinessObject { get; set; }

		public ImportDir ImportDir { get; set; }
	}
}
