/*
 * Builds the Java command line that runs the import runner for a single import job, then either
 * copies it to the clipboard or starts it in a console window. Both actions pass the ImportDir
 * they receive to ImportDirRunnerCommand.Create. Create finds the job's service instance in the
 * JSON configuration store, resolves and checks the library directory, java.exe and config
 * directory, and joins them into a quoted command. Any exception from that work is shown in an
 * error box rather than propagated, and a data context that is not an ImportDir is ignored
 * silently.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Newtonsoft.Json;
using Belveza.Forms.Attributes;

namespace Belveza.Ftp4Elo.Configuration
{
	/// <summary>
	/// Creates the java.exe command line for the currently selected FTP-server import job and copies it to the clipboard.
	/// </summary>
	public sealed class GetImportDirRunnerCommandLineAction : IDataAction
	{
		public void Execute(object dataContext = null)
		{
			ImportDir importDir = dataContext as ImportDir;
			if (importDir == null)
				return;

			try
			{
				ImportDirRunnerCommand command = ImportDirRunnerCommand.Create(importDir);
				Clipboard.SetText(command.CommandLine);

				XtraMessageBox.Show(
					command.CommandLine + "\r\n\r\nThe command line was copied to the clipboard.",
					"ImportDirRunner command line",
					MessageBoxButtons.OK,
					MessageBoxIcon.Information);
			}
			catch (Exception exception)
			{
				XtraMessageBox.Show(
					exception.Message,
					"Cannot create ImportDirRunner command line",
					MessageBoxButtons.OK,
					MessageBoxIcon.Error);
			}
		}
	}

	/// <summary>
	/// Starts the created ImportDirRunner command line in a new command prompt window.
	/// </summary>
	public sealed class ExecuteImportDirRunnerAction : IDataAction
	{
		public void Execute(object dataContext = null)
		{
			ImportDir importDir = dataContext as ImportDir;
			if (importDir == null)
				return;

			try
			{
				ImportDirRunnerCommand command = ImportDirRunnerCommand.Create(importDir);

				ProcessStartInfo startInfo = new ProcessStartInfo
				{
					FileName = Environment.GetEnvironmentVariable("COMSPEC") ?? "cmd.exe",
					Arguments = "/d /s /k \"" + command.CommandLine + "\"",
					WorkingDirectory = command.WorkingDirectory,
					UseShellExecute = true,
					CreateNoWindow = false,
					WindowStyle = ProcessWindowStyle.Normal
				};

				Process.Start(startInfo);
			}
			catch (Exception exception)
			{
				XtraMessageBox.Show(
					exception.Message,
					"Cannot execute ImportDirRunner",
					MessageBoxButtons.OK,
					MessageBoxIcon.Error);
			}
		}
	}

	public sealed class ImportDirRunnerCommand
	{
		/// <summary>
		/// Fully qualified Java main class that the command line launches.
		/// </summary>
		private const string RunnerClassName = "eu.belveza.ftp4elo.activeimport.ImportDirRunner";

		public string CommandLine { get; private set; }
		public string WorkingDirectory { get; private set; }
		public string JavaExecutable { get; private set; }
		public string LibDirectory { get; private set; }
		public string ServiceName { get; private set; }

		public static ImportDirRunnerCommand Create(ImportDir importDir)
		{
			if (importDir == null)
				throw new ArgumentNullException("importDir");

			if (string.IsNullOrWhiteSpace(importDir.Alias))
				throw new InvalidOperationException("The import job has no alias.");

			// Inside the cmd /k argument, a double quote would end the quoted alias early and a
			// percent sign could be expanded as an environment variable, so both are rejected up
			// front.
			if (importDir.Alias.IndexOfAny(new[] { '"', '%' }) >= 0)
				throw new InvalidOperationException("The import job alias contains characters that cannot be passed on a command line.");

			ServiceInstance instance = ResolveServiceInstance(importDir);
			// If no instance matched or its name is blank, the default name is used, for example
			// "FTP4ELO" when Ftp4EloGlobals.ServiceName is empty.
			string serviceName = instance != null && !string.IsNullOrWhiteSpace(instance.Name)
				? instance.Name
				: GetDefaultServiceName();

			string libPath = instance != null && !string.IsNullOrWhiteSpace(instance.LibPath)
				? instance.LibPath
				: Ftp4EloGlobals.LibPath;

			string libDirectory = RuntimePathResolver.ResolveLatestLibDirectory(libPath);
			if (string.IsNullOrWhiteSpace(libDirectory) || !Directory.Exists(libDirectory))
				throw new DirectoryNotFoundException("Cannot find the assigned PIMIA library directory for service '" + serviceName + "'. Configured path: " + libPath);

			// Without an instance, the literal "auto" is passed to the resolver. If the resolver
			// still returns "auto", no java.exe was found and the method throws.
			string javaPath = instance != null ? instance.JdkRuntimePath : "auto";
			string javaExecutable = RuntimePathResolver.ResolveJavaExecutable(javaPath);
			if (string.Equals(javaExecutable, "auto", StringComparison.OrdinalIgnoreCase) || !File.Exists(javaExecutable))
				throw new FileNotFoundException("No JDK java.exe was found. Configure JdkRuntimePath on service '" + serviceName + "' or set JAVA_HOME.");

			string configDirectory = Ftp4EloGlobals.ConfigPath;
			if (string.IsNullOrWhiteSpace(configDirectory) || !Directory.Exists(configDirectory))
				throw new DirectoryNotFoundException("The PIMIA configuration directory could not be determined.");

			string runnableDirectory = RuntimePathResolver.ResolveRunnableDirectory(libDirectory);
			// Java expands a classpath ending in "*" to every jar in that directory, so "C:\lib"
			// becomes "C:\lib\*".
			string classpath = Path.Combine(libDirectory, "*");

			// The result looks like "java.exe" -cp "C:\lib\*" eu.belveza...ImportDirRunner
			// --importjob "ALIAS" -d "C:\config".
			StringBuilder builder = new StringBuilder();
			builder.Append(Quote(javaExecutable));
			builder.Append(" -cp ").Append(Quote(classpath));
			builder.Append(" ").Append(RunnerClassName);
			builder.Append(" --importjob ").Append(Quote(importDir.Alias));
			builder.Append(" -d ").Append(Quote(configDirectory));

			return new ImportDirRunnerCommand
			{
				CommandLine = builder.ToString(),
				WorkingDirectory = configDirectory,
				JavaExecutable = javaExecutable,
				LibDirectory = libDirectory,
				ServiceName = serviceName
			};
		}

		/// <summary>
		/// Returns null when the store, the config or its instance list is missing, or when no name
		/// matches. Names are compared case-insensitively, and a job without an InstanceName looks
		/// up the default service name.
		/// </summary>
		private static ServiceInstance ResolveServiceInstance(ImportDir importDir)
		{
			JsonConfigStore store = JsonConfigStore.GetSingleton();
			ServerConfigFile config = store != null ? store.Query<ServerConfigFile>() as ServerConfigFile : null;
			if (config == null || config.ServiceInstances == null)
				return null;

			string requestedName = !string.IsNullOrWhiteSpace(importDir.InstanceName)
				? importDir.InstanceName
				: GetDefaultServiceName();

			return config.ServiceInstances.FirstOrDefault(i => string.Equals(i.Name, requestedName, StringComparison.OrdinalIgnoreCase));
		}

		private static string GetDefaultServiceName()
		{
			return string.IsNullOrWhiteSpace(Ftp4EloGlobals.ServiceName) ? "FTP4ELO" : Ftp4EloGlobals.ServiceName;
		}

		/// <summary>
		/// Wraps the value in double quotes and escapes inner quotes with a backslash, so a"b
		/// becomes "a\"b", and null becomes "".
		/// </summary>
		private static string Quote(string value)
		{
			return "\"" + (value ?? string.Empty).Replace("\"", "\\\"") + "\"";
		}
	}
}
