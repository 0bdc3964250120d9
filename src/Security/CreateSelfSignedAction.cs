/*
 * Creates a self-signed certificate for an AzureClientSecret and stores it on the secret as PFX
 * bytes protected by a newly generated password. The user confirms any overwrite and enters a
 * validity period. The password, data, file name and expiry are assigned only after export, so a
 * cancel or failure before that leaves the secret unchanged.
 */
using System;
using System.Security.Cryptography.X509Certificates;

using Belveza.Forms.Attributes;
using Belveza.Security;

namespace Belveza.Ftp4Elo.Configuration.Security
{
	public class CreateSelfSignedAction : IDataAction
	{
		#region IDataAction Members

		public void Execute(object dataContext = null)
		{
			var tools = FormsGlobals.QueryDialogTools();
			if (dataContext is not AzureClientSecret secret)
				return;

            try
            {
                var pfxBytes = secret.PfxFileData;
                if (pfxBytes is not null && pfxBytes.Length > 0 && !tools.ShowQuestionBox("Overwrite existing PFX file data?"))
                {
                    return;
                }

                var validityDaysText = "720";
                if (!tools.PromptInput("Validity in days", ref validityDaysText))
                    return;

                // Input such as 0, -5, abc or a number too large for int is rejected, while 365 is
                // accepted.
                if (!int.TryParse(validityDaysText, out var validityDays) || validityDays <= 0)
                {
                    tools.ShowAlertBox("Validity days must be a positive whole number.");
                    return;
                }

                var subjectName = System.Environment.MachineName;
                var certificate = CertificateTools.CreateSelfSignedCertificate(subjectName, 2048, validityDays);

                var pfxPassword = PasswordGenerator.StrongPassword(12).Generate();
                var pfxData = certificate.Export(X509ContentType.Pfx, pfxPassword);

                secret.PfxPassword = pfxPassword;
                secret.PfxFileData = pfxData;
                // The file name is cleared so that the embedded data, not a file, holds the
                // certificate.
                secret.PfxFileName = "";
                secret.ValidUntil = certificate.NotAfter;
            }
            catch(Exception exc)
            {
                tools.ShowExceptionBox(false, exc);
            }
        }

		#endregion
	}
}
