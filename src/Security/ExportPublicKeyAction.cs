/*
 * Exports the public certificate of an AzureClientSecret to a .cer file the user chooses. The PFX
 * comes from the embedded data or, when that is empty, from the file named by PfxFileName after
 * environment expansion. It is opened with PfxPassword, and only the certificate part is written.
 * Any exception is reported as an alert with its message.
 */
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

using Belveza.Forms.Attributes;

namespace Belveza.Ftp4Elo.Configuration.Security
{
	public class ExportPublicKeyAction : IDataAction
	{
		public void Execute(object dataContext = null)
		{
			var tools = FormsGlobals.QueryDialogTools();
			if (dataContext is not AzureClientSecret secret)
				return;

			try
			{
				var pfxBytes = secret.PfxFileData;
				if (pfxBytes is null || pfxBytes.Length == 0)
				{
					var pfxfileName = SysEnvironment.GetInstance().ExpandEnvironment(secret.PfxFileName);
					if(string.IsNullOrWhiteSpace(pfxfileName) || !File.Exists(pfxfileName))
					{
						tools.ShowAlertBox("No embedded PFX data or valid PFX file is available.");
						return;
					}
					pfxBytes = File.ReadAllBytes(pfxfileName);
				}

				// EphemeralKeySet keeps the private key in memory only, and the using declarations
				// dispose the certificate and dialog when the method returns, including when the
				// dialog is cancelled.
				using var certificate = new X509Certificate2(pfxBytes,secret.PfxPassword,X509KeyStorageFlags.EphemeralKeySet);
				using var dialog = new SaveFileDialog();
				dialog.Title = "Export public certificate";
				dialog.Filter = "Certificate files (*.cer)|*.cer|All files (*.*)|*.*";
				dialog.DefaultExt = "cer";
				dialog.AddExtension = true;
				dialog.FileName = CreateDefaultFileName(secret);
				if (dialog.ShowDialog() != DialogResult.OK)
					return;

				File.WriteAllBytes(dialog.FileName,certificate.Export(X509ContentType.Cert));
				tools.ShowInfoBox("Public certificate exported to:\r\n" + dialog.FileName);
			}
            catch (Exception exc)
			{
				tools.ShowAlertBox("Could not export the public certificate:\r\n" + exc.Message);
			}
		}

		private static string CreateDefaultFileName(AzureClientSecret secret)
		{
			// The base name is ApplicationName, then ApplicationId, then certificate; characters
			// invalid in file names become underscores, so App/Test gives App_Test.cer.
			var baseName = !string.IsNullOrWhiteSpace(secret.ApplicationName)
				? secret.ApplicationName
				: secret.ApplicationId;

			if (string.IsNullOrWhiteSpace(baseName))
				baseName = "certificate";

			foreach (var invalidChar in Path.GetInvalidFileNameChars())
				baseName = baseName.Replace(invalidChar,'_');

			return baseName + ".cer";
		}
	}
}
