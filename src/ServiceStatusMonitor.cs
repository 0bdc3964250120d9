/*
 * Polls the status of a fixed set of Windows services on a thread that the constructor starts.
 * Each round stores every service's current status in ServiceStatus and clears its entry in
 * ServiceExceptions on success, or records the exception on failure. It then waits refreshInterval
 * milliseconds. Shutdown or Dispose sets the stop flag and signals the wait handle, so the thread
 * exits at once instead of after the next interval.
 */
using System;

using System.Collections.Generic;


using System.Threading;
using System.ServiceProcess;
namespace Belveza.Ftp4Elo.Configuration
{
	public class ServiceStatusMonitor:IDisposable
	{
		private int m_refreshInterval;
		private AutoResetEvent m_waitHandle = new AutoResetEvent(false);
		private string[] m_serviceNames = null;
		private bool m_shutdown = false;
		private Dictionary<string, ServiceControllerStatus> m_serviceStatus
			= new Dictionary<string, ServiceControllerStatus>();
		private Dictionary<string, Exception> m_serviceExceptions
			= new Dictionary<string, Exception>();

		public ServiceStatusMonitor(string[] serviceNames, int refreshInterval = 1000)
		{
			m_serviceNames = serviceNames;
			m_refreshInterval = refreshInterval;
			Thread thread = new Thread(threadProc);
			thread.Start();
		}

		/// <summary>
		/// These are the live dictionaries the polling thread writes to, not snapshots.
		/// </summary>
		public Dictionary<string, ServiceControllerStatus> ServiceStatus => m_serviceStatus;
		public Dictionary<string, Exception> ServiceExceptions => m_serviceExceptions;

		void threadProc()
		{
			while (!m_shutdown)
			{
				foreach(string service in m_serviceNames)
				{
					try
					{
						using (ServiceControllerDirect controller = new ServiceControllerDirect(service))
						{
							ServiceControllerStatus status = controller.Status;
							if (m_serviceStatus.ContainsKey(service))
							{
								m_serviceStatus[service] = status;
							}
							else
							{
								m_serviceStatus.Add(service, status);
							}
						}
						if (m_serviceExceptions.ContainsKey(service))
							m_serviceExceptions.Remove(service);
					}
					catch(Exception ex)
					{
						// A failed read keeps the last known status in ServiceStatus.
						m_serviceExceptions[service] = ex;
					}
				}
				if (m_waitHandle.WaitOne(m_refreshInterval))
					return;
			}
		}

        public void Dispose()
        {
			Shutdown();
        }

        public void Shutdown()
		{
			m_shutdown = true;
			m_waitHandle.Set();
		}
	}
}
