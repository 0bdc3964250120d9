/*
 * Starts a service instance from the configuration UI. StartServiceInstanceAction takes a
 * ServiceInstance as its data context and asks ServiceInstanceRunnerCommand to resolve paths and
 * validate the setup. It then shows a preflight summary and, if the user confirms, runs the built
 * Java command line in a visible console window. Hard failures such as a missing library
 * directory, java.exe or server.xml throw and are shown as an error box. Softer problems become
 * warnings that the user can accept.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Belveza.Forms.Attributes;

namespace Belveza.Ftp4Elo.Configuration
{
	public sealed class StartServiceInstanceAction : IDataAction
	{
		/// <summary>
		/// Does nothing unless the data context is a ServiceInstance. Any exception from building
		/// the command or starting the process is caught and reported in a message box.
		/// </summary>
		public void Execute(object dataContext = null)
		{
			var instance = dataContext as ServiceInstance;
			if (instance == null) return;

			try
			{
				var command = ServiceInstanceRunnerCommand.Create(instance);
				string jobList = command.ImportJobs.Count == 0
					? "  [No enabled import jobs are assigned]"
					: string.Join("\r\n", command.ImportJobs.Select(i => "  • " + i));
				string hints = command.PreflightWarnings.Count == 0
					? string.Empty
					: "\r\n\r\nPreflight warnings:\r\n" + string.Join("\r\n", command.PreflightWarnings.Select(i => "  ⚠ " + i));

				var confirmation = XtraMessageBox.Show(
					"Service instance preflight\r\n\r\n" +
					"Instance: " + command.InstanceName + "\r\n" +
					"Java: " + command.JavaExecutable + "\r\n" +
					"Libraries: " + command.LibDirectory + "\r\n" +
					"Configuration: " + command.ConfigDirectory + "\r\n" +
					"Status page: " + command.StatusUrl + "\r\n\r\n" +
					"Import jobs attached to this instance:\r\n" + jobList + hints + "\r\n\r\n" +
					(command.PreflightWarnings.Count == 0 ? "Start the instance now?" : "Start the instance despite these warnings?"),
					"Start service instance",
					MessageBoxButtons.YesNo,
					command.PreflightWarnings.Count == 0 ? MessageBoxIcon.Question : MessageBoxIcon.Warning);
				// Only an explicit Yes continues; closing the dialog cancels.
				if (confirmation != DialogResult.Yes) return;

				// Falls back to cmd.exe when COMSPEC is not set.
				string comSpec = Environment.GetEnvironmentVariable("COMSPEC") ?? "cmd.exe";
				// /d skips cmd AutoRun commands, /s with the outer quotes lets the quoted command
				// line pass through unchanged, and /k keeps the console open after Java exits so
				// its output stays visible.
				var psi = new ProcessStartInfo
				{
					FileName = comSpec,
					Arguments = "/d /s /k \"" + command.CommandLine + "\"",
					WorkingDirectory = command.WorkingDirectory,
					UseShellExecute = true,
					CreateNoWindow = false,
					WindowStyle = ProcessWindowStyle.Normal,
				};
				// The returned Process is disposed right away, since the launched console runs on
				// its own and is not tracked.
				Process.Start(psi)?.Dispose();
			}
			catch (Exception ex)
			{
				XtraMessageBox.Show(ex.Message, "Cannot start service instance", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
	}

	/// <summary>
	/// Immutable result of Create: the full command line plus the resolved paths, status URL,
	/// matching import jobs and warnings used in the preflight dialog.
	/// </summary>
	public sealed class ServiceInstanceRunnerCommand
	{
		private const string RunnerClassName = "eu.belveza.ftp4elo.ELOFtpDaemonImplRunner";

		public string CommandLine { get; private set; }
		public string WorkingDirectory { get; private set; }
		public string JavaExecutable { get; private set; }
		public string LibDirectory { get; private set; }
		public string ConfigDirectory { get; private set; }
		public string InstanceName { get; private set; }
		public string StatusUrl { get; private set; }
		public System.Collections.Generic.IList<string> ImportJobs { get; private set; }
		public System.Collections.Generic.IList<string> PreflightWarnings { get; private set; }

		/// <summary>
		/// Missing lib directory, java.exe or server.xml throw. A missing core jar or a maximum
		/// memory below the minimum only adds warnings. A blank instance name becomes "ftp4elo".
		/// </summary>
		public static ServiceInstanceRunnerCommand Create(ServiceInstance instance)
		{
			if (instance == null) throw new ArgumentNullException("instance");

			string instanceName = string.IsNullOrWhiteSpace(instance.Name) ? "ftp4elo" : instance.Name.Trim();
			// The instance's own LibPath wins over the global one, and the resolver then picks the
			// latest lib directory under that path.
			string lib = RuntimePathResolver.ResolveLatestLibDirectory(string.IsNullOrWhiteSpace(instance.LibPath) ? Ftp4EloGlobals.LibPath : instance.LibPath);
			if (string.IsNullOrWhiteSpace(lib) || !Directory.Exists(lib))
				throw new DirectoryNotFoundException("Cannot resolve the library directory for service instance '" + instanceName + "'.");
			var warnings = new System.Collections.Generic.List<string>();
			string coreJar = Path.Combine(lib, "belveza-ftp4elo.jar");
			if (!File.Exists(coreJar)) warnings.Add("Core library is missing: " + coreJar);
			if (instance.MinMemory.HasValue && instance.MaxMemory.HasValue && instance.MaxMemory.Value < instance.MinMemory.Value)
				warnings.Add("Maximum memory (" + instance.MaxMemory.Value + " MB) must not be below minimum memory (" + instance.MinMemory.Value + " MB).");

			string java = RuntimePathResolver.ResolveJavaExecutable(instance.JdkRuntimePath);
			// A resolver result of "auto" means no concrete executable was found, so it is handled
			// the same as a missing file.
			if (string.Equals(java, "auto", StringComparison.OrdinalIgnoreCase) || !File.Exists(java))
				throw new FileNotFoundException("No java.exe was found for service instance '" + instanceName + "'.");

			string config = Ftp4EloGlobals.ConfigPath;
			string serverXml = Path.Combine(config, "server.xml");
			if (!File.Exists(serverXml))
				throw new FileNotFoundException("The server configuration was not found.", serverXml);

			// The home path is two levels above the config directory. For example,
			// "C:\App\etc\conf" gives "C:\App". The global HomePath is used when no such ancestor
			// exists.
			string home = System.IO.Directory.GetParent(config)?.Parent?.FullName ?? Ftp4EloGlobals.HomePath;
			var serverConfig = ServerConfig.FromFile(serverXml);
			// Lists enabled jobs that have at least one action and are either unassigned or
			// assigned to this instance, comparing names without regard to case. Each job is
			// labelled with its assignment.
			var importJobs = serverConfig.ImportDirectories
				.Where(i => i.Enabled && i.Actions != null && i.Actions.Count > 0)
				.Where(i => string.IsNullOrWhiteSpace(i.InstanceName) || string.Equals(i.InstanceName, instanceName, StringComparison.OrdinalIgnoreCase))
				.Select(i => i.Alias + (string.IsNullOrWhiteSpace(i.InstanceName) ? " (unassigned/global)" : " (instance " + i.InstanceName + ")"))
				.ToList();
			int basePort = serverConfig.HttpServer == null || serverConfig.HttpServer.Port == null ? 8040 : serverConfig.HttpServer.Port.Value;
			int port = basePort + (instance.PortOffset ?? 0);
			string statusUrl = "http://localhost:" + port + "/status";
			var sb = new System.Text.StringBuilder();
			sb.Append(Quote(java));
			if (instance.MinMemory.HasValue) sb.Append(" -Xms").Append(instance.MinMemory.Value).Append("m");
			if (instance.MaxMemory.HasValue) sb.Append(" -Xmx").Append(instance.MaxMemory.Value).Append("m");
			// JVM options are appended as raw trimmed text without quoting, so they can carry
			// several flags.
			if (!string.IsNullOrWhiteSpace(instance.JvmOptions)) sb.Append(" ").Append(instance.JvmOptions.Trim());
			sb.Append(" -Dcatalina.instanceName=").Append(Quote(instanceName));
			sb.Append(" -cp ").Append(Quote(Path.Combine(lib, "*")));
			sb.Append(" ").Append(RunnerClassName);
			sb.Append(" --home ").Append(Quote(home));
			sb.Append(" --instance ").Append(Quote(instanceName));
			sb.Append(" --portoffset ").Append(instance.PortOffset ?? 0);
			sb.Append(" --statusurl ").Append(Quote(statusUrl));

			return new ServiceInstanceRunnerCommand
			{
				CommandLine = sb.ToString(),
				WorkingDirectory = config,
				JavaExecutable = java,
				LibDirectory = lib,
				ConfigDirectory = config,
				InstanceName = instanceName,
				StatusUrl = statusUrl,
				ImportJobs = importJobs,
				PreflightWarnings = warnings,
			};
		}

		/// <summary>
		/// Wraps a value in double quotes and escapes embedded quotes with a backslash. For
		/// example, a"b becomes "a\"b", and null becomes "".
		/// </summary>
		private static string Quote(string value)
		{
			return "\"" + (value ?? string.Empty).Replace("\"", "\\\"") + "\"";
		}
	}
}
