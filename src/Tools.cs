/*
 * Resolves Java installation paths on Windows from procrun service parameters in the registry,
 * from JavaSoft registry keys and from the JRE_HOME or JAVA_HOME variables. It also reads and
 * writes the procrun JVM memory values and builds two-column Caption/Name data tables of cultures
 * for list binding. GetBestJVMPath is the central resolver: it tries Ftp4EloGlobals.JVMPath, then
 * GetProcRunVMPath, then GetJavaVMPath, and turns a jvm.dll path into the installation folder.
 * InstallCertToJavaKeystore and PrepareJVMProcess search beneath that folder for keytool.exe,
 * cacerts, java.exe or javaw.exe. The class keeps no state of its own.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Data;
using System.Runtime.InteropServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Diagnostics;
using Newtonsoft.Json.Serialization;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace Belveza.Ftp4Elo.Configuration
{
    /// <summary>
    /// Util class for converting segments
    /// </summary>
    public class Tools
    {
        /// <summary>
        /// Escape the given filename
        /// </summary>
        /// <param name="fn"></param>
        /// <returns></returns>
        public static String EscapeFileName(String fn)
        {
            // Each character is copied, and any character the file system rejects in file names is
            // replaced by an underscore, so the length never changes; for example "a:b?.txt"
            // becomes "a_b_.txt". A null argument fails at fn.Length.
            String result = String.Empty;
            char[] invalid = System.IO.Path.GetInvalidFileNameChars();

            for (int i = 0; i < fn.Length; i++)
            {
                char c = fn[i];
                if (invalid.Contains(c))
                    c = '_';
                result += c.ToString();
            }

            return result;
        }

        /// <summary>
        /// Get the path of the JVM used in the given procrun
        /// </summary>
        /// <param name="serviceName"></param>
        /// <returns></returns>
        public static string GetProcRunVMPath(string serviceName)
        {
            // Both registry views are read in turn, 32-bit first, without stopping, so when both
            // hold the procrun key the 64-bit value is returned. A key without a Jvm value yields
            // an empty string.
            string vmPath = string.Empty;
            string procRunKeyName = @"SOFTWARE\Apache Software Foundation\Procrun 2.0\" + serviceName + @"\Parameters\Java";

            foreach (RegistryView regView in new RegistryView[] { RegistryView.Registry32, RegistryView.Registry64 })
            {
                RegistryKey rootKey =
                    RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, regView);

                using (RegistryKey procRunKey = rootKey.OpenSubKey(procRunKeyName, false))
                {
                    if (procRunKey != null)
                    {
                        vmPath = (string)procRunKey.GetValue("Jvm", string.Empty);
                    }
                }
            }
            return vmPath;
        }


        /// <summary>
        /// Get the memory settings of the JVM used in the given procrun
        /// </summary>
        /// <param name="serviceName"></param>
        /// <returns></returns>
        public static int[] GetProcRunVMMemory(string serviceName)
        {
            // Index 0 receives JvmMs and index 1 JvmMx. Both stay 0 when a value is absent or when
            // neither registry view holds the key. The loop stops at the first view that has the
            // key, 32-bit before 64-bit.
            int[] memSettings = new int[2];
            string procRunKeyName = @"SOFTWARE\Apache Software Foundation\Procrun 2.0\" + serviceName + @"\Parameters\Java";

            foreach (RegistryView regView in new RegistryView[] { RegistryView.Registry32, RegistryView.Registry64 })
            {
                RegistryKey rootKey =
                    RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, regView);

                using (RegistryKey procRunKey = rootKey.OpenSubKey(procRunKeyName))
                {
                    if (procRunKey != null)
                    {
                        // The cast expects the values to be stored as DWORD, which is how
                        // SetProcRunVMMemory writes them from int.
                        memSettings[0] = (int)procRunKey.GetValue("JvmMs", 0);
                        memSettings[1] = (int)procRunKey.GetValue("JvmMx", 0);
                        break;
                    }
                }
                rootKey.Dispose();
            }
            return memSettings;
        }

        /// <summary>
        /// Get the installed language names as combobox items
        /// </summary>
        /// <returns></returns>
        public static DataTable GetLanguageNames()
        {
            // Rows are deduplicated by two-letter language code, so the first culture met for a
            // language supplies the caption. For example a culture named "English (United States)"
            // gives Caption "English (United States) [en]" and Name "en", and later English
            // cultures are skipped.
            System.Globalization.CultureInfo[] info =
                System.Globalization.CultureInfo.GetCultures(
                    System.Globalization.CultureTypes.SpecificCultures |
                    System.Globalization.CultureTypes.InstalledWin32Cultures);

            DataTable result = new DataTable();
            result.Columns.Add("Caption", typeof(string));
            result.Columns.Add("Name", typeof(string));

            List<string> addedNames = new List<string>();
            foreach (CultureInfo inf in info)
            {
                DataRow dr = result.NewRow();
                // Skipped rows were created by NewRow but never added, so they do not reach the
                // table.
                if (addedNames.Contains(inf.TwoLetterISOLanguageName))
                    continue;
                dr["Caption"] = inf.EnglishName + " [" + inf.TwoLetterISOLanguageName + "]";
                dr["Name"] = inf.TwoLetterISOLanguageName;
                addedNames.Add(inf.TwoLetterISOLanguageName);
                result.Rows.Add(dr);
            }
            // AcceptChanges marks all rows as unchanged, so the returned table carries no pending
            // additions.
            result.AcceptChanges();
            return result;
        }

        /// <summary>
        /// Get the installed culture ids as combobox items
        /// </summary>
        /// <returns></returns>
        public static DataTable GetCultureIds()
        {
            // Only culture names containing a hyphen pass, and only the first culture per
            // two-letter language code is kept. Each language therefore appears once, with one
            // full culture name such as "en-US" as its Name.
            System.Globalization.CultureInfo[] info =
                System.Globalization.CultureInfo.GetCultures(
                    System.Globalization.CultureTypes.SpecificCultures |
                    System.Globalization.CultureTypes.InstalledWin32Cultures);

            DataTable result = new DataTable();
            result.Columns.Add("Caption", typeof(string));
            result.Columns.Add("Name", typeof(string));

            List<string> addedNames = new List<string>();
            foreach (CultureInfo inf in info)
            {
                DataRow dr = result.NewRow();
                if (!inf.TextInfo.CultureName.Contains("-"))
                    continue;
                if (addedNames.Contains(inf.TwoLetterISOLanguageName))
                    continue;
                dr["Caption"] = inf.EnglishName + " [" + inf.TextInfo.CultureName + "]";
                dr["Name"] = inf.TextInfo.CultureName;
                addedNames.Add(inf.TwoLetterISOLanguageName);
                result.Rows.Add(dr);
            }
            result.AcceptChanges();
            return result;
        }

        /// <summary>
        /// Get the installed country names as combobox items
        /// </summary>
        /// <returns></returns>
        public static DataTable GetCountryNames()
        {
            System.Globalization.CultureInfo[] info =
                System.Globalization.CultureInfo.GetCultures(
                    System.Globalization.CultureTypes.SpecificCultures |
                    System.Globalization.CultureTypes.InstalledWin32Cultures);

            DataTable result = new DataTable();
            // Captures the text inside the first parenthesised group of a culture's English name,
            // e.g. "United States" from "English (United States)"; names without parentheses are
            // used whole.
            Regex rxParentheses = new Regex(@"\(([^\)]+)\)");

            result.Columns.Add("Caption", typeof(string));
            result.Columns.Add("Name", typeof(string));

            List<string> addedNames = new List<string>();
            foreach (CultureInfo inf in info)
            {
                DataRow dr = result.NewRow();
                // Only names with exactly two hyphen-separated parts are used, and the second part
                // is the region code: "de-AT" yields Name "AT" and Caption "Austria [AT]". A
                // three-part name such as "sr-Latn-RS" is skipped, and each region code is added
                // once.
                string[] cultureNameParts = inf.TextInfo.CultureName.Split('-');
                string caption = inf.EnglishName;
                if (rxParentheses.IsMatch(inf.EnglishName))
                    caption = rxParentheses.Match(inf.EnglishName).Groups[1].Value;
                if (cultureNameParts.Length != 2)
                    continue;
                if (addedNames.Contains(cultureNameParts[1]))
                    continue;
                dr["Caption"] = caption + " [" + cultureNameParts[1] + "]";
                dr["Name"] = cultureNameParts[1];
                addedNames.Add(cultureNameParts[1]);
                result.Rows.Add(dr);
            }
            result.AcceptChanges();
            return result;
        }

        /// <summary>
        /// Machine-wide registry path whose subkeys GetJavaVMPath enumerates, reading each for a
        /// RuntimeLib value.
        /// </summary>
        private const string JAVA_RTL_KEY = @"SOFTWARE\JavaSoft\Java Runtime Environment";

        /// <summary>
        /// Get the JAVA Virtual Machine path
        /// </summary>
        /// <returns></returns>
        public static string GetJavaVMPath()
        {
            // Returns the first RuntimeLib value found under the JavaSoft subkeys. When that file
            // does not exist, the client folder is swapped for the server folder without checking
            // the result again. Only when no registry entry yields a value are JRE_HOME and then
            // JAVA_HOME tried, each preferring bin\server\jvm.dll over bin\client\jvm.dll. An
            // empty string means nothing was found.
            string fileLocation = string.Empty;
            // Registry.LocalMachine opens in the process's default registry view, unlike the
            // procrun lookups, which read both views explicitly.
            RegistryKey jreKey = Registry.LocalMachine.OpenSubKey(JAVA_RTL_KEY);
            if (jreKey != null)
            {
                // get the runtime library key
                string[] javaRTLSubkeyNames = jreKey.GetSubKeyNames();
                foreach (String javaRTLKeyName in javaRTLSubkeyNames)
                {
                    RegistryKey javaRTLKey = jreKey.OpenSubKey(javaRTLKeyName);
                    string fileName = (string)javaRTLKey.GetValue("RuntimeLib", null);
                    javaRTLKey.Close();
                    if (fileName != null)
                    {
                        // For example "...\bin\client\jvm.dll" becomes "...\bin\server\jvm.dll"
                        // when the client file is missing.
                        if (!File.Exists(fileName))
                            fileName = fileName.Replace("\\client\\", "\\server\\");
                        fileLocation = fileName;
                        break;
                    }
                }
                jreKey.Close();
            }

            // try java/jre home if the process not running as service (user context)
            if (string.IsNullOrEmpty(fileLocation))
            {
                foreach (string env in new string[] { "JRE_HOME", "JAVA_HOME" })
                {
                    string envValue = Environment.GetEnvironmentVariable(env);
                    if (!string.IsNullOrEmpty(envValue) && Directory.Exists(envValue))
                    {
                        string jvmDll = @"bin\server\jvm.dll";
                        string jvmDllPath = Path.Combine(envValue, jvmDll);
                        if (File.Exists(jvmDllPath))
                        {
                            fileLocation = jvmDllPath;
                            break;
                        }
                        else
                        {
                            jvmDll = @"bin\client\jvm.dll";
                            jvmDllPath = Path.Combine(envValue, jvmDll);
                            if (File.Exists(jvmDllPath))
                            {
                                fileLocation = jvmDllPath;
                                break;
                            }

                        }
                    }
                }
            }
            return fileLocation;
        }

        /// <summary>
        /// Get service names with ftp4elo keyword
        /// </summary>
        /// <returns></returns>
        public static string[] GetServiceNames()
        {
            // Service key names are matched case-insensitively by the prefix "ftp4elo" or
            // "ddi4elo", so "FTP4ELO_Test" is included. The Services key is read without a null
            // check.
            List<string> srvs = new List<string>();
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services", false))
                srvs = key.GetSubKeyNames().Where(i => i.ToLower().StartsWith("ftp4elo") || i.ToLower().StartsWith("ddi4elo")).ToList();

            return srvs.ToArray();
        }


        /// <summary>
        /// Join the given path, attaching path to the other path if not contained
        /// </summary>
        /// <param name="path"></param>
        /// <param name="otherPath"></param>
        /// <returns></returns>
        public static string JoinPath(string path, string otherPath)
        {
            // Both arguments are semicolon-separated lists, and entries of otherPath that are
            // non-empty and not already present, ignoring case, are appended in order. Example:
            // path "a;B" and otherPath "b;c;" give "a;B;c". Entries already in path, including
            // duplicates and empty ones, are kept as they are, and an empty otherPath returns path
            // unchanged.
            if (!string.IsNullOrEmpty(otherPath))
            {
                List<string> paths = new List<string>();
                paths.AddRange(path.Split(';'));
                foreach (string oPath in otherPath.Split(';'))
                {
                    if (!string.IsNullOrEmpty(oPath))
                        if (!paths.Contains(oPath, StringComparer.CurrentCultureIgnoreCase))
                            paths.Add(oPath);
                }
                path = string.Join(";", paths.ToArray());
            }
            return path;
        }

        /// <summary>
        /// Install certificate to keystore at the given keystore file
        /// </summary>
        /// <param name="certFile"></param>
        /// <param name="alias"></param>
        /// <param name="keystoreFile"></param>
        /// <param name="keyToolPath"></param>
        /// <param name="deleteExistingEntry"></param>
        public static bool InstallCertToJavaKeystore(string certFile, string alias = null, string keystoreFile = null, string keyToolPath = null, bool deleteExistingEntry = false)
        {
            // The alias defaults to the certificate file name without extension. Double quotes are
            // removed from it and from the keystore path because both are placed inside quoted
            // keytool arguments.
            bool installed = false;
            if(string.IsNullOrEmpty(alias))
                alias = Path.GetFileNameWithoutExtension(certFile);
            if (alias != null)
                alias = alias.Replace("\"", string.Empty);

            if (string.IsNullOrEmpty(keyToolPath))
            {
                // Both keytool.exe and cacerts are located by a recursive search under the folder
                // that GetBestJVMPath resolves for the configured service.
                keyToolPath = GetBestJVMPath(null, "keytool.exe");
            }

            if (string.IsNullOrEmpty(keystoreFile))
            {
                // find the JAVA Keystore
                keystoreFile = GetBestJVMPath(null, "cacerts");
            }
            if(string.IsNullOrEmpty(keystoreFile))
                throw new ArgumentException("Cannot find keystore file automatically, or no file passed");
            if (string.IsNullOrEmpty(keyToolPath))
                throw new ArgumentException("Cannot find key tool path file automatically, or no file passed");
            if (!File.Exists(certFile))
                throw new FileNotFoundException("Cannot find cert file specified", certFile);
            keystoreFile = keystoreFile.Replace("\"", string.Empty);

            // Each entry is one keytool command line, run in list order. The optional delete comes
            // before the import so that an existing entry with the same alias is replaced. Both
            // commands use a fixed store password.
            List<string> parms = new List<string>();
            if (deleteExistingEntry)
            {
                // Delete entry if exists
                parms.Add($"-delete -storepass changeit -noprompt -alias \"{alias}\" -keystore \"{keystoreFile}\"");
            }

            // Import new cert
            parms.Add($"-importcert -storepass changeit -noprompt -alias \"{alias}\" -keystore \"{keystoreFile}\" -file \"{certFile}\"");

            int index = 0;
            foreach (string parm in parms)
            {
                ProcessStartInfo keyToolInfo = new ProcessStartInfo(keyToolPath, parm);
                keyToolInfo.UseShellExecute = false;
                keyToolInfo.WindowStyle = ProcessWindowStyle.Hidden;
                keyToolInfo.CreateNoWindow = true;
                using (Process proc = Process.Start(keyToolInfo))
                {
                    proc.WaitForExit();
                    // Only the last command, the import, has its exit code checked, so a delete
                    // that fails because the alias is absent does not stop the import. A non-zero
                    // import exit code throws; otherwise true is returned.
                    if (index == parms.Count - 1)
                    {
                        if (proc.ExitCode != 0)
                        {
                            throw new Exception("Unexpected keytool exit code: " + proc.ExitCode);
                        }
                        installed = true;
                    }
                }
                index++;
            }
            return installed;
        }


        /// <summary>
        /// Get Best JVM path for the given service, and - if not null - the find path (for java.exe, javaw.exe or others
        /// </summary>
        /// <param name="serviceName"></param>
        /// <param name="findPath"></param>
        /// <returns></returns>
        public static string GetBestJVMPath(string serviceName = null, string findPath = null)
        {
            // Precedence is Ftp4EloGlobals.JVMPath, then the procrun Jvm value of the service,
            // then GetJavaVMPath when the procrun value is empty or "auto" in any case. A jvm.dll
            // result loses three directory levels, e.g. "C:\jre\bin\server\jvm.dll" becomes
            // "C:\jre". An empty serviceName falls back to Ftp4EloGlobals.ServiceName.
            string fileLocation = Ftp4EloGlobals.JVMPath;
            if (string.IsNullOrEmpty(serviceName))
                serviceName = Ftp4EloGlobals.ServiceName;

            if (string.IsNullOrEmpty(fileLocation))
            {
                fileLocation = GetProcRunVMPath(serviceName);
                if (string.IsNullOrEmpty(fileLocation) || fileLocation.ToLower().CompareTo("auto") == 0)
                    fileLocation = GetJavaVMPath(); // fallback

            }



            // check for jvm.dll and modify path if necessary
            if (!string.IsNullOrEmpty(fileLocation) && fileLocation.ToLower().EndsWith("jvm.dll"))
            {
                // the jvm.dll is in the folder
                // VersionName\bin\server - we just need "up-two"
                fileLocation = Path.GetDirectoryName(Path.GetDirectoryName(Path.GetDirectoryName(fileLocation)));
            }

            // When findPath is set and the folder exists, the first match of a recursive search is
            // returned, or null when nothing matches; "first" follows the order Directory.GetFiles
            // yields. If the folder does not exist, the unsearched location is returned even when
            // findPath is set.
            if (Directory.Exists(fileLocation) && !string.IsNullOrEmpty(findPath))
            {
                var files = Directory.GetFiles(fileLocation, findPath, SearchOption.AllDirectories);
                if (files.Length > 0)
                {
                    fileLocation = files[0];
                }
                else
                {
                    fileLocation = null;
                }
            }

            return fileLocation;
        }

        /// <summary>
        /// Smart way to figure out if it is an uri
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static bool IsUri(string url)
        {
            bool result = false;
            try
            {
                Uri ur = new Uri(url);
                if (ur.Scheme != "file")
                    result = true;
            }
            catch (Exception)
            {
                // if we catch an exception, we have
                // an illegal uri so it either is a file: or not
                // an uri at all
            }
            return result;
        }


        /// <summary>
        /// Prepare JRE process for executing a class
        /// </summary>
        /// <param name="serviceName"></param>
        /// <param name="libPath"></param>
        /// <param name="jarFile"></param>
        /// <param name="className"></param>
        /// <param name="useConsole"></param>
        /// <returns></returns>
        public static Process PrepareJVMProcess(string serviceName, string libPath, string jarFile, string className, bool useConsole = false)
        {
            // java.exe is chosen when console output is wanted and javaw.exe otherwise; either is
            // searched for under the resolved JVM folder.
            string javaw = "javaw.exe";
            if (useConsole)
            {
                javaw = "java.exe";
            }

            string fileLocation = GetBestJVMPath(serviceName, javaw);

            if (string.IsNullOrEmpty(fileLocation))
                throw new Exception("Cannot find JAVA installation on system");

            // The jar path is taken relative to libPath, and its folder becomes the working
            // directory.
            jarFile = Path.Combine(libPath, jarFile);

            if (File.Exists(fileLocation))
            {
                if (File.Exists(jarFile))
                {
                    Process p = new Process();
                    string dir = Path.GetDirectoryName(jarFile);
                    string libDir = Path.Combine(dir, "lib");
                    // dirs and paths run in parallel: each folder scanned for jars has its name
                    // prefix at the same index. The class path therefore holds names relative to
                    // the working directory, e.g. "app.jar;util.jar;lib\dep.jar", and the jar
                    // passed in is included through this scan.
                    List<string> dirs = new List<string>();
                    List<string> paths = new List<string>();
                    List<string> jars = new List<string>();
                    dirs.Add(dir);
                    paths.Add("");
                    if (Directory.Exists(libDir))
                    {
                        dirs.Add(libDir);
                        paths.Add(@"lib\");
                    }

                    for (int i = 0; i < dirs.Count; i++)
                    {
                        string[] jarPaths = Directory.GetFiles(dirs[i], "*.jar");
                        for (int f = 0; f < jarPaths.Length; f++)
                            jars.Add(paths[i] + Path.GetFileName(jarPaths[f]));
                    }


                    // The process is returned unstarted with standard error redirected, so the
                    // caller starts it and reads error output from it.
                    p.StartInfo.UseShellExecute = false;
                    p.StartInfo.RedirectStandardError = true;
                    p.StartInfo.FileName = fileLocation;
                    p.StartInfo.WorkingDirectory = Path.GetDirectoryName(jarFile);

                    p.StartInfo.Arguments = "-cp \"" + string.Join(";", jars.ToArray()) + "\" " + className;
                    return p;
                }
                else
                    throw new FileNotFoundException("Unable to locate JAR file: " + jarFile);
            }
            else
                throw new FileNotFoundException("Unable to find JAVAW at path: " + fileLocation);
        }

        /// <summary>
        /// Set the procrun memory setting
        /// </summary>
        /// <param name="serviceName"></param>
        /// <param name="memSettings"></param>
        public static void SetProcRunVMMemory(string serviceName, int[] memSettings)
        {
            // Writes JvmMs from index 0 and JvmMx from index 1 into the first registry view that
            // holds the procrun key, 32-bit before 64-bit, opened for writing. Nothing is written
            // when neither view has the key, and memSettings needs at least two elements.
            string procRunKeyName = @"SOFTWARE\Apache Software Foundation\Procrun 2.0\" + serviceName + @"\Parameters\Java";

            foreach (RegistryView regView in new RegistryView[] { RegistryView.Registry32, RegistryView.Registry64 })
            {
                RegistryKey rootKey =
                    RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, regView);

                using (RegistryKey procRunKey = rootKey.OpenSubKey(procRunKeyName, true))
                {
                    if (procRunKey != null)
                    {
                        // The int values are stored as DWORD, which GetProcRunVMMemory casts back
                        // to int.
                        procRunKey.SetValue("JvmMs", memSettings[0]);
                        procRunKey.SetValue("JvmMx", memSettings[1]);
                        break;
                    }
                }
                rootKey.Dispose();
            }
        }

        /// <summary>
        /// Write the given stream to the file location
        /// </summary>
        /// <param name="stm"></param>
        /// <param name="fileName"></param>
        public static void WriteStreamToFile(Stream stm, string fileName)
        {
            // FileMode.Create replaces any existing file. The stream is read from its current
            // position in 16 KiB chunks until Read returns 0.
            using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                byte[] buffer = new byte[16384];

                while (true)
                {
                    int read = stm.Read(buffer, 0, buffer.Length);
                    if (read > 0)
                    {
                        fs.Write(buffer, 0, read);
                    }
                    else
                    {
                        break;
                    }
                }
                fs.Flush();
                fs.Close();
            }
        }
    }


}
