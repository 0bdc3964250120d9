/*
 * Installs the ServiceInstance passed as data context, and does nothing for any other context. An
 * exception from the install is shown in an error box instead of being thrown to the caller.
 */
using System;
using System.Windows.Forms;
using Belveza.Forms.Attributes;
using DevExpress.XtraEditors;

namespace Belveza.Ftp4Elo.Configuration
{
	/// <summary>
	/// Installs the selected service instance as a Windows service.
	/// </summary>
	public class ServiceInstallAction : IDataAction
	{
		public void Execute(object dataContext = null)
		{
			ServiceInstance instance = dataContext as ServiceInstance;
			try
			{
				if (instance != null)
					instance.Install();
			}
			catch (Exception ex)
			{
				XtraMessageBox.Show(ex.Message, "Cannot install service instance", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
	}
}
