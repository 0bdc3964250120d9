/*
 * Exercises the commands and actions that start, install and script the server: Java command lines
 * for import jobs and service instances, installing a Windows service with its logback file,
 * starting the side bar, creating and exporting certificates, and reading ELO services from the
 * registry. Most tests start from a throwaway home made by PrepareHome or TestDir, which also
 * repoints the static Ftp4EloGlobals paths. Messages are either recorded by ScriptedDialogTools or
 * closed by a WinForms timer that ticks while a modal window pumps messages.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Windows.Forms;
using Belveza.Ftp4Elo.Configuration;
using Belveza.Ftp4Elo.Configuration.EditorDataSources;
using Belveza.Ftp4Elo.Configuration.Security;
using Belveza.Ftp4Elo.Configuration.SideBar;
using Belveza.Management.Tomcat;
using DevExpress.XtraEditors.DXErrorProvider;
using Microsoft.Win32;
using Xunit;

namespace Belveza.Ftp4Elo.Configuration.Tests
{
    public class CommandTests
    {
        /// <summary>A home with a lib_NNNNNN folder, a JDK (java.exe, jvm.dll) and the sample configuration.</summary>
        private static string PrepareHome(out string lib, out string jdk)
        {
            string conf = TestDir.CopySample();
            string home = Ftp4EloGlobals.HomePath;
            lib = Path.Combine(home, "lib", "lib_250301");
            Directory.CreateDirectory(lib);
            // A second, lower-named lib folder is created so the tests show that lib_250301 is
            // picked rather than just the only lib folder.
            Directory.CreateDirectory(Path.Combine(home, "lib", "lib_240101"));
            jdk = Path.Combine(home, "java", "jdk-17");
            Directory.CreateDirectory(Path.Combine(jdk, "bin", "server"));
            // Empty files are enough here because the asserted values are only paths built from
            // them.
            File.WriteAllText(Path.Combine(jdk, "bin", "java.exe"), "");
            File.WriteAllText(Path.Combine(jdk, "bin", "server", "jvm.dll"), "");
            // LibPath points at the parent lib folder; the commands are expected to resolve
            // lib_250301 beneath it.
            Ftp4EloGlobals.LibPath = Path.Combine(home, "lib");
            return conf;
        }

        [Fact]
        public void ImportJobRunnerCommandUsesNewestLibJdkAndConfiguration()
        {
            string conf = PrepareHome(out string lib, out string jdk);
            // The instance is discarded; only what its constructor does is needed before the
            // command is built.
            new JsonConfigStore(conf);
            ImportDir job = ServerConfig.FromFile(Path.Combine(conf, "server.xml")).ImportDirectories[0];

            ImportDirRunnerCommand command = ImportDirRunnerCommand.Create(job);

            string java = Path.Combine(jdk, "bin", "java.exe");
            // Expected layout: quoted java.exe from the JDK, a classpath wildcard over the chosen
            // lib folder, the runner class, the quoted job alias and the quoted configuration
            // folder.
            Assert.Equal("\"" + java + "\" -cp \"" + Path.Combine(lib, "*") + "\" eu.belveza.ftp4elo.activeimport.ImportDirRunner --importjob \"Invoices\" -d \"" + conf + "\"", command.CommandLine);
            Assert.Equal(conf, command.WorkingDirectory);
            Assert.Equal("FTP4ELO", command.ServiceName);
            // An alias containing a double quote cannot be quoted safely on the command line, so
            // Create is expected to refuse it with InvalidOperationException.
            job.Alias = "bad\"alias";
            Assert.Throws<InvalidOperationException>(() => ImportDirRunnerCommand.Create(job));
        }

        [Fact]
        public void ServiceInstanceStartCommandListsJobsWarningsAndStatusUrl()
        {
            string conf = PrepareHome(out string lib, out string jdk);
            // Arguments mix -, / and -- prefixes; the parser is expected to accept each form.
            ServiceInstance instance = ServiceInstance.FromArgs(new[] { "-name", "main", "/min", "512", "--max", "256", "-jdk", jdk });
            instance.PortOffset = 2;
            Assert.True(instance.Silent);
            // LibPath is resolved from the global lib folder to the higher-named lib_ directory.
            Assert.Equal(lib, instance.LibPath);

            ServiceInstanceRunnerCommand command = ServiceInstanceRunnerCommand.Create(instance);

            // Each job name is suffixed with the instance it runs in.
            Assert.Equal(new[] { "Invoices (instance main)" }, command.ImportJobs);
            Assert.Equal("http://localhost:8042/status", command.StatusUrl);
            // The lib folder made by PrepareHome is empty, and one of the two expected warnings
            // reports the missing core library.
            Assert.Equal(2, command.PreflightWarnings.Count);
            Assert.Contains(command.PreflightWarnings, w => w.StartsWith("Core library is missing"));
            // Heap values are copied into -Xms and -Xmx as given, in megabytes.
            Assert.Contains(" -Xms512m -Xmx256m ", command.CommandLine);
            Assert.Contains("--instance \"main\" --portoffset 2", command.CommandLine);
        }

        [Fact]
        public void ServiceInstallWritesTheTomcatServiceAndTheLogConfigurationOrShowsTheError()
        {
            PrepareHome(out string lib, out string jdk);
            string home = Ftp4EloGlobals.HomePath;
            // A random suffix keeps each run's service name apart from services left in the
            // registry by earlier runs.
            string name = "inst" + Guid.NewGuid().ToString("N").Substring(0, 6);
            var shown = new System.Collections.Generic.List<string>();
            // A WinForms timer only ticks while a message loop runs, so it fires during the modal
            // error dialog, records each open form's title and closes it.
            var closer = new System.Windows.Forms.Timer { Interval = 100 };
            closer.Tick += (s, e) => { foreach (Form form in Application.OpenForms.Cast<Form>().ToArray()) { shown.Add(form.Text); form.Close(); } };
            closer.Start();
            // A JDK path that does not exist must make the install stop and show exactly one error
            // dialog.
            new ServiceInstallAction().Execute(ServiceInstance.FromArgs(new[] { "--name", name, "--jdkruntimepath", Path.Combine(jdk, "missing") }));
            closer.Stop();
            Assert.Equal(new[] { "Cannot install service instance" }, shown);
            // The valid run gives only the max heap and extra JVM options; the min heap of 200
            // asserted below is not passed in.
            ServiceInstance instance = ServiceInstance.FromArgs(new[] { "--name", name, "--jdkruntimepath", jdk, "--max", "800", "--jvmoptions", "-Xss2m" });

            new ServiceInstallAction().Execute(instance);

            TomcatOptions options = TomcatOptions.FromRegistry().Single(o => o.ServiceName == name);
            Assert.Equal("Belveza FTP4ELO Service [" + name + "]", options.ServiceDisplayName);
            Assert.Equal(Path.Combine(jdk, "bin", "server", "jvm.dll"), options.JvmPath);
            // The service is started with the resolved lib folder as its argument.
            Assert.Equal("start " + lib, options.StartParams);
            Assert.Equal(200, options.MinHeapSize);
            Assert.Equal(800, options.MaxHeapSize);
            // The instance name is passed to the JVM as a system property, ahead of the extra
            // options.
            Assert.Equal("-Dcatalina.instancename=" + name + " -Xss2m", options.OtherJvmOptions);
            Assert.Equal(System.ServiceProcess.ServiceStartMode.Automatic, options.ServiceStartMode);
            Assert.True(new TomcatWindowsConfigurator(options).ServiceExists());
            // The data source gets the first six characters of the name, and the new service must
            // be among its results.
            Assert.Contains(options.ServiceName, new TomcatServiceDataSource(new object[] { name.Substring(0, 6) }).GetDataObjects());
            // The install also writes logback.xml so each instance logs into its own folder under
            // logs.
            string logback = File.ReadAllText(Path.Combine(home, "res", "conf", "logback.xml"));
            Assert.Contains("<file>" + Path.Combine(home, "logs", name, "ftp4elo.log") + "</file>", logback);
            Assert.True(Directory.Exists(Path.Combine(home, "bin")));
        }

        [Fact]
        public void SideBarStartReportsMissingFolderAndExe()
        {
            // Installs a scripted dialog helper whose Shown list records each message and whose
            // Input answers prompts.
            ScriptedDialogTools tools = ScriptedDialogTools.Install();
            string dir = Path.Combine(TestDir.Create(), "sideBar");
            Ftp4EloGlobals.SideBarPath = dir;
            // First run: the side bar folder does not exist yet.
            new SideBarStartAction().Execute();
            Directory.CreateDirectory(dir);
            // Second run: the folder exists but holds no exe, which gives the second message.
            new SideBarStartAction().Execute();
            // Resets the static path so later tests do not see this temporary folder.
            Ftp4EloGlobals.SideBarPath = null;
            Assert.Equal(new[] { "Cannot find SideBar directory: " + dir, "Cannot find side bar EXE: " + Path.Combine(dir, "DDI.SideBar.exe") }, tools.Shown);
        }

        [Fact]
        public void CertificateActionsCreateAndExportThePfx()
        {
            ScriptedDialogTools tools = ScriptedDialogTools.Install();
            // The slash in the name is expected to appear as an underscore in the suggested export
            // file name My_App.cer.
            var secret = new AzureClientSecret { ApplicationName = "My/App" };
            // Input answers the validity-days prompt; a non-number must be rejected without
            // creating a PFX.
            tools.Input = "many";
            new CreateSelfSignedAction().Execute(secret);
            Assert.Equal("Validity days must be a positive whole number.", tools.Shown.Last());
            Assert.False(secret.HasPFX());

            tools.Input = "30";
            new CreateSelfSignedAction().Execute(secret);
            Assert.True(secret.HasPFX(), string.Join(" | ", tools.Shown));
            // A 30-day certificate must expire between 29 and 31 days from now, leaving a day of
            // slack on each side.
            Assert.InRange(secret.ValidUntil.Value, DateTime.Now.AddDays(29), DateTime.Now.AddDays(31));
            using (var pfx = new X509Certificate2(secret.PfxFileData, secret.PfxPassword))
                Assert.True(pfx.HasPrivateKey);

            string target = Path.Combine(TestDir.Create(), "app.cer");
            // The export opens a save dialog; the timer finds it by the combo box holding the
            // suggested name, types the target path and presses the default button.
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                {
                    ComboBox name = Controls(form).OfType<ComboBox>().FirstOrDefault(c => c.Text == "My_App.cer");
                    if (name == null) continue;
                    // Stopped before clicking so the dialog is handled only once.
                    timer.Stop();
                    name.Text = target;
                    ((Button)form.AcceptButton).PerformClick();
                }
            };
            timer.Start();
            new ExportPublicKeyAction().Execute(secret);
            using (var cer = new X509Certificate2(target))
                Assert.False(cer.HasPrivateKey);
            Assert.Equal("Public certificate exported to:\r\n" + target, tools.Shown.Last());

            LoadEnvironmentForExport();
            // An empty secret has neither PFX data nor a file, so export reports that nothing is
            // available.
            new ExportPublicKeyAction().Execute(new AzureClientSecret());
            Assert.Equal("No embedded PFX data or valid PFX file is available.", tools.Shown.Last());
        }

        private static void LoadEnvironmentForExport()
        {
            JsonConfigTests.LoadEnvironment();
        }

        private static System.Collections.Generic.IEnumerable<Control> Controls(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandChild in Controls(child)) yield return grandChild;
            }
        }

        [Fact]
        public void RegistryReadersDataSourceErrorsAndScripts()
        {
            string service = "ELOix" + Guid.NewGuid().ToString("N").Substring(0, 6);
            // Writing under HKLM needs administrator rights; the key imitates a service
            // registration whose ImagePath is a quoted exe followed by arguments.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SYSTEM\CurrentControlSet\Services\" + service))
            {
                key.SetValue("Description", "ELO Indexserver");
                key.SetValue("ImagePath", "\"C:\\ELO\\servers\\" + service + "\\bin\\tomcat.exe\" //RS//" + service);
            }
            ServiceInfo info = EloUtils.GetELOServices(new[] { service }).Single();
            // ImagePath is expected without its quotes and without the //RS// argument.
            Assert.Equal("C:\\ELO\\servers\\" + service + "\\bin\\tomcat.exe", info.ImagePath);
            // GetServiceExe returns only the file name of that path.
            Assert.Equal("tomcat.exe", EloUtils.GetServiceExe(service));
            Assert.Contains(EloUtils.GetELOServices(), s => string.Equals(s.Name, service, StringComparison.OrdinalIgnoreCase));

            // Name is empty and DriverName unset; each property is then checked through the
            // DevExpress error interface.
            var source = (IDXDataErrorInfo)new DataSource { Name = "", JdbcUrl = "jdbc:x" };
            var error = new ErrorInfo();
            source.GetPropertyError("DriverName", error);
            // A missing DriverName is critical, an empty Name only a warning, and a set JdbcUrl
            // gives no error.
            Assert.Equal("Field 'DriverName' is obligatory", error.ErrorText);
            Assert.Equal(ErrorType.Critical, error.ErrorType);
            error = new ErrorInfo();
            source.GetPropertyError("Name", error);
            Assert.Equal(ErrorType.Warning, error.ErrorType);
            error = new ErrorInfo();
            source.GetPropertyError("JdbcUrl", error);
            Assert.Equal(ErrorType.None, error.ErrorType);

            // Results arrive asynchronously; the loop waits up to 100 × 50 ms = 5 s for a status
            // or an exception entry for the fake service.
            using (var monitor = new ServiceStatusMonitor(new[] { service }, 50))
            {
                for (int i = 0; i < 100 && !monitor.ServiceStatus.ContainsKey(service) && !monitor.ServiceExceptions.ContainsKey(service); i++) Thread.Sleep(50);
                Assert.True(monitor.ServiceStatus.ContainsKey(service) || monitor.ServiceExceptions.ContainsKey(service));
            }

            JsonConfigTests.LoadEnvironment();
            string dir = TestDir.Create();
            Ftp4EloGlobals.HomePath = dir;
            string output = Path.Combine(dir, "env.txt");
            string script = Path.Combine(dir, "run.sh");
            // The script writes its own environment, NUL-separated in /proc, one variable per line
            // into a .tmp file and then renames it, so the output file appears only when complete.
            File.WriteAllText(script, "#!/bin/sh\ntr '\\0' '\\n' < /proc/$$/environ > \"" + output + ".tmp\" && mv \"" + output + ".tmp\" \"" + output + "\"\n");
            // The script is made executable before CliRunner runs it.
            Process.Start("chmod", "+x \"" + script + "\"").WaitForExit();
            // The import job's properties are expected as DDI.ImportDir.* variables, with
            // expressions such as Concat evaluated against the loaded environment.
            CliRunner.Run(script, new ImportDir { Alias = "Invoices", Path = "Concat({Environment.Base}, '/in')" });
            // Waits up to 100 × 50 ms for the script's output file.
            for (int i = 0; i < 100 && !File.Exists(output); i++) Thread.Sleep(50);
            string env = File.ReadAllText(output);
            Assert.Contains("DDI.ImportDir.Alias=Invoices", env);
            // Base is C:/data in the loaded environment, so Concat({Environment.Base}, '/in')
            // gives C:/data/in.
            Assert.Contains("DDI.ImportDir.Path=C:/data/in", env);
            Assert.Contains("Base=C:/data", env);
        }
    }
}
