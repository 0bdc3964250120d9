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
		/// The file name of the service's executable; quotes and command-line arguments of the image path are left out.
		/// </summary>
		public string GetExeName()
		{
			if (string.IsNullOrEmpty(ImagePath)) return null;
			// "\"C:\\Program Files\\svc.exe\" -k x" gives "C:\Program Files\svc.exe". With no
			// closing quote, the whole rest is kept.
			string path = ImagePath.StartsWith("\"") ? ImagePath.Substring(1).Split('"')[0] : ImagePath;
			int exe = path.IndexOf(".exe", System.StringComparison.OrdinalIgnoreCase);
			// Cuts off arguments after ".exe": "C:\dir\svc.exe -run" becomes "C:\dir\svc.exe".
			// Without ".exe", any arguments stay.
			if (exe >= 0) path = path.Substring(0, exe + 4);
			// With no separator, LastIndexOfAny returns -1, so the whole path is returned.
			return path.Substring(path.LastIndexOfAny(new[] { '\\', '/' }) + 1);
		}
	}
}
