using Belveza.Forms.Attributes;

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
			if (instance != null)
				instance.Install();
		}
	}
}
