/*
 * Contract for a transfer target, made up only of settable strings. These cover the target URI,
 * file directory, import job, postbox, user name and password, archive path, document mask, import
 * rule, business object and e-mail, plus script, mask, name and repository.
 */
namespace Belveza.Ftp4Elo.Configuration.Transfer
{
    public interface ITransferTarget
    {
        string Script { get; set; }
        string TargetUri { get; set; }
        string TargetFileDirectory { get; set; }
        string TargetImportJob { get; set; }
        string TargetPostbox { get; set; }
        string TargetUserName { get; set; }
        string TargetPassword { get; set; }
        string TargetArcPath { get; set; }
        string TargetDocMask { get; set; }
        string TargetImportRule { get; set; }
        string TargetBusinessObject { get; set; }
        string TargetEloIndexEmail { get; set; }
        string Mask { get; set; }
        string Name { get; set; }
        string Repository { get; set; }
    }
}
