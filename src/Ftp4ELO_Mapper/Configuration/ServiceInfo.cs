namespace Belveza.Ftp4Elo.Configuration
{
	/// <summary>
	/// A Windows service as registered under HKLM\SYSTEM\CurrentControlSet\Services.
	/// </summary>
	public class ServiceInfo
	{
		public string Name { get; set; }

		public string Description { get; set; }

		public string ImagePath { get; set; }

		/// <summary>
		/// The file name of the service's executable.
		/// </summary>
		public string GetExeName()
		{
			return string.IsNullOrEmpty(ImagePath) ? null : ImagePath.Substring(ImagePath.LastIndexOfAny(new[] { '\\', '/' }) + 1);
		}
	}
}
