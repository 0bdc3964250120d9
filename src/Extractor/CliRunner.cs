/*
 * Starts a script or program for an import directory without waiting for it. It passes config,
 * home and import-directory values, plus the environment variables supplied by SysEnvironment,
 * into the child's environment. useCmd and the file extension pick the program: cmd.exe with /k
 * keeps a console open, .ps1 files go to the executable registered for their edit verb, and .cmd
 * and .exe files start themselves. Any other file name is used directly as well.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace Belveza.Ftp4Elo.Configuration
{
	public class CliRunner
	{
		#region public functions

		public static void Run(String fileName, ImportDir importDir, String args = null, bool useCmd = false, String verb = null)
		{
			ProcessStartInfo psi = new ProcessStartInfo();

			String ext = System.IO.Path.GetExtension(fileName);

			String startProgram = null;
			if (useCmd)
			{
				startProgram = "cmd.exe";
				// For C:\s\a.cmd with args -x this gives /k ""C:\s\a.cmd" -x"; cmd strips the
				// outer pair of quotes, leaving the quoted path and its arguments.
				args = String.IsNullOrEmpty(args) ? "/k \"" + fileName + "\"" : "/k \"\"" + fileName + "\" " + args + "\"";
			}
			else
			{
				if (String.Compare(ext, ".ps1", true) == 0)
				{
					startProgram = ShellHelper.GetShellVerbExe(".ps1", "edit");
					if (String.IsNullOrEmpty(args))
						args = "\"" + fileName + "\"";
					else
						args = "\"" + fileName + "\" " + args;
				}
				else if (String.Compare(ext, ".cmd", true) == 0 || String.Compare(ext, ".exe", true) == 0)
				{
					startProgram = fileName;
				}
			}
			if (!String.IsNullOrEmpty(startProgram))
				psi.FileName = startProgram;
			else
				psi.FileName = fileName;

			psi.Arguments = args;
			psi.UseShellExecute = false;

			Dictionary<String, String> environment = new Dictionary<String, String>(StringComparer.CurrentCultureIgnoreCase);
			environment.Add("DDI.ConfigDir", Ftp4EloGlobals.ConfigPath);
			environment.Add("DDI.HomeDir", Ftp4EloGlobals.HomePath);
			environment.Add("DDI.LogDir", "");
			environment.Add("DDI.ImportDir.Alias", importDir.Alias);
			environment.Add("DDI.ImportDir.Path", importDir.PathCompiled);

			String psModulePath = Ftp4EloGlobals.PowerShellModulePath;
			if (Directory.Exists(psModulePath))
			{
				// The module folder is added to the existing PSModulePath only when that folder
				// exists.
				environment.Add("PSModulePath", Tools.JoinPath(Environment.GetEnvironmentVariable("PSModulePath"), psModulePath));
			}

			SysEnvironment.GetInstance().GetEnvironmentVariablesDictionary(environment, true);

			// Values already present in the inherited environment are overwritten instead of added
			// twice.
			foreach (var pair in environment)
			{
				if (psi.EnvironmentVariables.ContainsKey(pair.Key))
					psi.EnvironmentVariables[pair.Key] = pair.Value;
				else
					psi.EnvironmentVariables.Add (pair.Key, pair.Value);
			}

			// The handle is released at once; the process keeps running and its exit code is never
			// observed. A null result from Start is tolerated.
			Process.Start(psi)?.Dispose();
		}

		#endregion
	}
}
