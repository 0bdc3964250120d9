/*
 * Tests for the XML server configuration. They read the sample folder into jobs with typed
 * actions, repositories and settings, and check that old action class names are rewritten on load.
 * They check that saving keeps secrets out of server.xml and writes a backup, per-job files and a
 * data source file. Further tests cover copying jobs, cloning, clearing passwords, collecting log
 * folders, listing import rules, building action command lines and loading meta-descriptor
 * formats. SaveCopyText turns a config into text so two configs can be compared.
 */
using System;
using System.IO;
using System.Linq;
using Belveza.Ftp4Elo.Configuration;
using Xunit;

namespace Belveza.Ftp4Elo.Configuration.Tests
{
    public class ServerConfigTests
    {
        /// <summary>
        /// Writes SaveCopy output into memory and decodes it as UTF-8, so two configs can be
        /// compared as strings.
        /// </summary>
        private static string SaveCopyText(ServerConfig config)
        {
            using (var stm = new MemoryStream())
            {
                config.SaveCopy(stm);
                return System.Text.Encoding.UTF8.GetString(stm.ToArray());
            }
        }

        [Fact]
        public void FromFileReadsJobsActionsRepositoriesAndSettings()
        {
            string conf = TestDir.CopySample();
            ServerConfig config = ServerConfig.FromFile(Path.Combine(conf, "server.xml"));

            // ImportDirectoriesSorted orders the jobs by alias. GetByAliasName matches without
            // regard to case.
            Assert.Equal(new[] { "Invoices", "Mail" }, config.ImportDirectoriesSorted.Select(d => d.Alias));
            ImportDir invoices = config.ImportDirectories.GetByAliasName("invoices");
            Assert.Equal(3, invoices.Actions.Count);
            // Actions load as their concrete types. Each action's Parent is its collection, and
            // that collection's Parent is the job.
            var cleanup = Assert.IsType<FileCleanupAction>(invoices.Actions[0]);
            Assert.Equal(7, cleanup.Days);
            Assert.Same(invoices, cleanup.Parent.Parent);
            Assert.Equal("importrule-invoices.xml", Assert.IsType<XMLImportAction>(invoices.Actions[1]).ImportRulesFile);
            var generic = Assert.IsType<GenericAction>(invoices.Actions[2]);
            Assert.Equal("Stamp documents", generic.Definition.Caption);
            // Generic action properties keep their types, so overwrite comes back as a boolean.
            Assert.Equal(true, generic.Properties.GetMember("overwrite"));

            // the unknown class name is dropped
            Assert.Equal(new[] { typeof(ExchangeDownloadAction), typeof(SleepAction) }, config.ImportDirectories.GetByAliasName("Mail").Actions.Select(a => a.GetType()));

            // Repositories load in file order, each as its own subtype.
            Assert.Equal(new[] { typeof(Repository), typeof(SAPRepository), typeof(NGXRepository), typeof(SharePointRepository), typeof(CmisRepository) },
                config.Repositories.Select(r => r.GetType()));
            Assert.Equal("elo-pass", config.Repositories.GetELORepositories(true).Single().Password);
            Assert.Equal("ngx-token", ((NGXRepository)config.Repositories.GetById("NGX-1")).Token);
            Assert.Equal("erp", config.DataSources.GetByName("ERP").UserName);
            Assert.Equal("offsite", config.BackupTargets.Single().Alias);
            Assert.Equal(515, config.LPRPorts.Single().Port);
            Assert.Equal("importers", config.ServicePools.Single().Name);
            Assert.Equal("TEST", config.StagingEnvironments.Single().Name);
            Assert.Equal("cleanup", config.ScheduledTasks.Single().Name);
            Assert.Equal(2222, config.SFTPServerSettings.Port);
            // ConvertToDataTable gives a column per property, so Port can be read from the first
            // row.
            Assert.Equal(2222, new[] { config.SFTPServerSettings }.ConvertToDataTable().Rows[0]["Port"]);
            Assert.Equal(8040, config.HttpServer.Port);
            // Loading alone leaves the config clean.
            Assert.False(config.IsDirty);
        }

        [Fact]
        public void LegacyActionClassNameIsRewrittenWithBackupAndChangeInfo()
        {
            // The config names an old action class. Loading maps it to ExchangeDownloadAction,
            // rewrites the file with the new class name, keeps the previous text in a Backup
            // folder and writes a changeinfo file beside the config.
            string dir = TestDir.Create();
            string file = Path.Combine(dir, "server.xml");
            File.WriteAllText(file, "<configuration><import><importdir><alias>M</alias><actions><action>" +
                "<classname>eu.belveza.ftp4elo.activeimport.ews.EWSMailDownloaderAction</classname></action></actions></importdir></import></configuration>");

            ServerConfig config = ServerConfig.FromFile(file);

            Assert.IsType<ExchangeDownloadAction>(config.ImportDirectories[0].Actions[0]);
            Assert.Contains("eu.belveza.ftp4elo.activeimport.exchange.ExchangeDownloadAction", File.ReadAllText(file));
            Assert.Contains("EWSMailDownloaderAction", File.ReadAllText(Directory.GetFiles(Path.Combine(dir, "Backup")).Single()));
            Assert.True(File.Exists(file + ".changeinfo.json"));
            // Run again on the rewritten file, the preflight finds nothing left to change.
            Assert.False(ServerConfig.PreflightUpdateLegacyJavaClassNames(file));
        }

        [Fact]
        public void SaveRoundTripsAndWritesBackupImportJobsAndDataSources()
        {
            string conf = TestDir.CopySample();
            string file = Path.Combine(conf, "server.xml");
            ServerConfig config = ServerConfig.FromFile(file);
            // These passwords, and the ones read from the sample, must all be absent from the
            // saved server.xml. They still come back on reload, so they are held outside that
            // file.
            config.KeystorePassword = "keystore-pass";
            config.SFTPServerSettings.MasterPassword = "master-pass";
            ((CmisRepository)config.Repositories.Last()).Password = "cmis-pass";
            // This text is compared with the reloaded config's text, which shows that the save
            // keeps everything SaveCopy writes.
            string before = SaveCopyText(config);
            // AutoBackup makes Save leave a single server-*.xml copy in Backup.
            config.AutoBackup = true;
            config.Save();
            string saved = File.ReadAllText(file);
            foreach (string secret in new[] { "keystore-pass", "master-pass", "cmis-pass", "elo-pass", "sap-pass", "ngx-token", "backup-pass" })
                Assert.DoesNotContain(secret, saved);

            Assert.Single(Directory.GetFiles(Path.Combine(conf, "Backup"), "server-*.xml"));
            foreach (ImportDir dir in config.ImportDirectories)
            {
                // Each job is also written to ImportJobs as its Id plus .xml, readable by a plain
                // XmlSerializer, with the same alias and action count.
                ImportDir job = LoadJob(Path.Combine(conf, "ImportJobs", dir.Id + ".xml"));
                Assert.Equal(dir.Alias, job.Alias);
                Assert.Equal(dir.Actions.Count, job.Actions.Count);
            }
            Assert.Contains("jdbc:postgresql://localhost/erp", File.ReadAllText(Path.Combine(conf, "dataSources.json")));

            ServerConfig reloaded = ServerConfig.FromFile(file);
            Assert.Equal(before, SaveCopyText(reloaded));
            Assert.Equal("sap-pass", ((SAPRepository)reloaded.Repositories.GetById("sap-1")).Password);
            Assert.Equal("master-pass", reloaded.SFTPServerSettings.MasterPassword);
            Assert.Equal("cmis-pass", ((CmisRepository)reloaded.Repositories.Last()).Password);
            // Reloaded children point back at their config, both the SFTP settings and an action
            // collection through IAssociatedServerConfig.
            Assert.Same(reloaded, reloaded.SFTPServerSettings.ParentConfig);
            Assert.Same(reloaded, ((IAssociatedServerConfig)reloaded.ImportDirectories[0].Actions).GetServerConfig());
        }

        /// <summary>
        /// Reads a job file with a bare XmlSerializer for ImportDir, without going through
        /// ServerConfig.
        /// </summary>
        private static ImportDir LoadJob(string file)
        {
            using (var stm = File.OpenRead(file))
                return (ImportDir)new System.Xml.Serialization.XmlSerializer(typeof(ImportDir)).Deserialize(stm);
        }

        [Fact]
        public void CopyClearCloneLogPathsEnsurePathsAndImportRules()
        {
            string conf = TestDir.CopySample();
            ServerConfig config = ServerConfig.FromFile(Path.Combine(conf, "server.xml"));
            string root = TestDir.Create();
            // The job path is moved under a fresh temporary root, so the copy's derived path and
            // EnsurePaths act inside it.
            config.ImportDirectories[0].Path = Path.Combine(root, "Invoices");

            // CopyImportDir refuses an alias that already exists and returns false. The copy's
            // path uses the new alias as its last folder under the same parent, and its actions
            // are parented to the copy.
            Assert.True(config.CopyImportDir("Invoices", "Copy", true));
            Assert.False(config.CopyImportDir("Invoices", "Mail"));
            ImportDir copy = config.ImportDirectories.GetByAliasName("Copy");
            Assert.Equal(Path.Combine(root, "Copy"), copy.Path);
            Assert.Same(copy, copy.Actions[0].Parent.Parent);
            config.Save();
            // Saving writes one job file per import directory, which makes three after the copy.
            Assert.Equal(3, Directory.GetFiles(Path.Combine(conf, "ImportJobs")).Length);

            config.EnsurePaths();
            // EnsurePaths creates job folders that do not exist yet.
            Assert.True(Directory.Exists(Path.Combine(root, "Copy")));

            int changes = 0;
            config.IsDirtyChanged += (s, e) => changes++;
            config.Repositories[0].IsDirtyChanged += (s, e) => changes++;
            // The clone renders the same text as the original. The original's ELO password is
            // cleared later while the clone's stays unchanged, so the two do not share repository
            // objects.
            ServerConfig clone = config.Clone();
            Assert.Equal(SaveCopyText(config), SaveCopyText(clone));

            // ClearPasswords sets both the ELO password and the SAP HTTP password to the given
            // value.
            config.ClearPasswords("x");
            Assert.Equal("x", config.Repositories.GetELORepositories(false)[0].Password);
            Assert.Equal("x", ((SAPRepository)config.Repositories.GetById("sap-1")).HTTPPassword);
            Assert.Equal("elo-pass", clone.Repositories.GetELORepositories(false)[0].Password);

            // GetLogPaths lists the configured extra folders first, then the folder of the file
            // appender found in logback.xml.
            File.WriteAllText(Path.Combine(conf, "logback.xml"), "<configuration><appender name=\"FILE\" class=\"ch.qos.logback.core.FileAppender\"><file>" +
                Path.Combine(root, "logs", "ftp4elo.log") + "</file></appender></configuration>");
            config.GlobalSettings.LogFilePaths.Add(Path.Combine(root, "extra"));
            Assert.Equal(new[] { Path.Combine(root, "extra"), Path.Combine(root, "logs") }, config.GetLogPaths());
            // Once logback.xml is removed, the folder of the log4j file appender in
            // log4j.properties is used instead.
            File.Delete(Path.Combine(conf, "logback.xml"));
            Directory.CreateDirectory(Path.Combine(root, "log4j"));
            File.WriteAllText(Path.Combine(conf, "log4j.properties"), "# file appender\nlog4j.appender.R=org.apache.log4j.RollingFileAppender\nlog4j.appender.R.File=" + Path.Combine(root, "log4j", "server.log") + "\n");
            Assert.Equal(new[] { Path.Combine(root, "extra"), Path.Combine(root, "log4j") }, config.GetLogPaths());

            var rules = new ImportRulesDefFile();
            rules.ImportRules.Add(new ImportRule { ShortName = "Invoice" });
            rules.Save(Path.Combine(conf, "importrule-invoices.xml"));
            // ImportRules reads the rule files present in the config folder when it is accessed,
            // including one saved after the config was loaded.
            Assert.Equal("Invoice", config.ImportRules.Single().ShortName);
        }

        [Fact]
        public void ActionCommandLineNamesTheJobAndTheValues()
        {
            string conf = TestDir.CopySample();
            ServerConfig config = ServerConfig.FromFile(Path.Combine(conf, "server.xml"));
            ImportDir invoices = config.ImportDirectories[0];

            // Given the job, the line starts with the job's quoted alias and path, then one /name
            // value pair per action property. Values with spaces are quoted and numbers are not,
            // and Parent and Filters are not written.
            string line = invoices.Actions[0].GetCommandLineParameters(invoices);

            Assert.StartsWith("/importdir.alias \"Invoices\" /importdir.path \"C:\\ftp4elo\\import\\invoices\" ", line);
            Assert.Contains("/days 7", line);
            Assert.Contains("/backupdir \"C:\\backup dir\"", line);
            Assert.DoesNotContain("/parent", line);
            Assert.DoesNotContain("/filters", line);

            // Without a job, a generic action writes its definition caption and its typed
            // properties, and the class name of its property container does not appear.
            string stamp = invoices.Actions[2].GetCommandLineParameters();
            Assert.Contains("/caption \"Invoice stamp\" /overwrite true", stamp);
            Assert.DoesNotContain("GenericPropertyObject", stamp);
        }

        [Fact]
        public void FileNameFillsTheMetaDescriptorRegistry()
        {
            string conf = TestDir.CopySample();
            string descriptors = Path.Combine(conf, "MetaDescriptors");
            Directory.CreateDirectory(descriptors);
            // The descriptor folder holds one .xmdf that points at invoice.xsl, plus a bare
            // order.xsl.
            new XMLMetaDocumentFormat { Name = "Invoice XML", Type = MetaFileDescriptorType.XSL, XslFileName = "invoice.xsl" }.Save(Path.Combine(descriptors, "a.xmdf"));
            File.WriteAllText(Path.Combine(descriptors, "invoice.xsl"), "<xsl/>");
            File.WriteAllText(Path.Combine(descriptors, "order.xsl"), "<xsl/>");

            ServerConfig config = ServerConfig.FromFile(Path.Combine(conf, "server.xml"));

            // The descriptor is listed by its Name and the unreferenced xsl by its file name, so
            // invoice.xsl is not listed a second time.
            Assert.Equal(new[] { "Invoice XML", "order.xsl" }, config.FormatRegistry.Formats.Select(f => f.Name));
            var added = new XMLMetaDocumentFormat { Name = "CSV" };
            // Adding a format to the registry saves it at once as its Id plus .xmdf in the
            // descriptor folder.
            config.FormatRegistry.Formats.Add(added);
            Assert.Equal("CSV", XMLMetaDocumentFormat.FromFile(Path.Combine(descriptors, added.Id + ".xmdf")).Name);
        }
    }
}
