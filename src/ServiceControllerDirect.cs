using System;
using System.ServiceProcess;

namespace Belveza.Ftp4Elo.Configuration
{
	/// <summary>
	/// Reads the current status of one Windows service from the service control manager.
	/// </summary>
	public class ServiceControllerDirect : IDisposable
	{
		private readonly ServiceController m_controller;

		public ServiceControllerDirect(string serviceName)
		{
			m_controller = new ServiceController(serviceName);
		}

		public ServiceControllerStatus Status
		{
			get
			{
				// ServiceController caches its status, so without Refresh every read would repeat
				// the first value.
				m_controller.Refresh();
				return m_controller.Status;
			}
		}

		/// <summary>
		/// Releases the wrapped controller; Status must not be read afterwards.
		/// </summary>
		public void Dispose()
		{
			m_controller.Dispose();
		}
	}
}
