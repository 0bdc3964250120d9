/*
 * Contract for actions exposing a settable ImportRulesFile string property.
 */
namespace Belveza.Ftp4Elo.Configuration
{
    public interface IImportRuleAction
    {
        string ImportRulesFile { get; set; }
    }
}
