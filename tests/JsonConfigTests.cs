/*
 * Tests for JSON-backed configuration. They cover the stage-aware system environment with its
 * expression expansion, paths derived from the home folder, and the side bar tile model with its
 * dirty tracking. They also cover JsonConfigStore loading and saving these files from a folder or
 * a zip, and the server configuration file with service instances and mailboxes. LoadEnvironment
 * writes a parameter file and resets the global stage name before loading, and the mailbox test
 * reuses it.
 */
using System;
using System.IO;
using System.Linq;
using Belveza.Ftp4Elo.Configuration;
using Belveza.Ftp4Elo.Configuration.SideBar;
using Xunit;

namespace Belveza.Ftp4Elo.Configuration.Tests
{
    public class JsonConfigTests
    {
        /// <summary>
        /// Writes a parameter file to a fresh folder and loads it. Path is an expression built on
        /// Base. Url has a variant suffixed with the PROD stage. Needed is required but empty.
        /// Db.Password holds a secret.
        /// </summary>
        internal static SysEnvironment LoadEnvironment()
        {
            string file = Path.Combine(TestDir.Create(), "sysEnvironment.json");
            File.WriteAllText(file, @"{ ""parameters"": [
                { ""name"": ""DDI.StageNames"", ""value"": ""DEV,TEST,PROD"" },
                { ""name"": ""DDI.StageName"", ""value"": ""PROD"" },
                { ""name"": ""Base"", ""value"": ""C:/data"", ""rank"": 1 },
                { ""name"": ""Path"", ""value"": ""Concat({Environment.Base}, '/in')"", ""rank"": 2 },
                { ""name"": ""Url.PROD"", ""value"": ""https://prod"", ""rank"": 3 },
                { ""name"": ""Url"", ""value"": ""https://default"", ""rank"": 3 },
                { ""name"": ""Needed"", ""value"": """", ""required"": true, ""rank"": 4 },
                { ""name"": ""Db.Password"", ""value"": ""pw"", ""rank"": 5 } ] }");
            // StageName is global state. It is cleared before the load so that the value the load
            // picks up from DDI.StageName is the one the tests see.
            Ftp4EloGlobals.StageName = null;
            return SysEnvironment.FromFile(file);
        }

        [Fact]
        public void SystemEnvironmentCompilesStagesExpressionsAndSecrets()
        {
            SysEnvironment env = LoadEnvironment();

            var compiled = env.GetCompiledParameters();
            // Compiled keys are wrapped as {Environment.Name}. Path resolves its Concat over Base
            // to C:/data/in.
            Assert.Equal("C:/data/in", compiled["{Environment.Path}"]);
            // With the stage PROD, the suffixed Url.PROD value wins over the plain Url.
            Assert.Equal("https://prod", compiled["{Environment.Url}"]);
            // The required parameter with an empty value is reported in MissingItems.
            Assert.Equal(new[] { "Needed" }, compiled.MissingItems);
            // The password value comes back marked as encrypted, and the variables dictionary
            // below leaves it out.
            Assert.StartsWith("[Encrypted:", env.GetString("Db.Password"));

            Assert.Equal("PROD", Ftp4EloGlobals.StageName);
            Assert.True(env.IsProductionEnvironment());
            Assert.Equal("C:/data/x", env.ExpandEnvironment("{Environment.Base}/x"));
            // ExpandEnvironment handles both a bare placeholder inside text and a Concat wrapper.
            Assert.Equal("C:/data/in", env.ExpandEnvironment("Concat({Environment.Path})"));

            var vars = env.GetEnvironmentVariablesDictionary();
            Assert.Equal("C:/data", vars["Base"]);
            Assert.Equal("https://prod", vars["Url"]);
            Assert.False(vars.ContainsKey("Db.Password"));

            var job = new ImportDir { Path = "Concat({Environment.Base}, '/jobs')" };
            // PathCompiled applies the same expansion to an import directory's path, using the
            // environment loaded at the start of this test.
            Assert.Equal("C:/data/jobs", job.PathCompiled);
        }

        [Fact]
        public void GlobalsDeriveTheirPathsFromHome()
        {
            string home = TestDir.Create();
            // Setting HomePath moves every derived path: ConfigPath becomes res/conf below it.
            Ftp4EloGlobals.HomePath = home;

            Assert.Equal(Path.Combine(home, "res", "conf"), Ftp4EloGlobals.ConfigPath);
            // QueriesPath is expected to exist right after HomePath points at a new, empty folder.
            Assert.True(Directory.Exists(Ftp4EloGlobals.QueriesPath));
            var paths = Ftp4EloGlobals.GetAllPaths();
            Assert.Equal(Ftp4EloGlobals.ConfigPath, paths["ConfigPath"]);
            Assert.Equal(home, paths["HomePath"]);
        }

        [Fact]
        public void SideBarConfigReadsPagesSetsTilesAndRoles()
        {
            string file = Path.Combine(TestDir.Create(), "sideBar.json");
            // Pages refer to tile sets by id, and tile sets refer to tile items by id.
            File.WriteAllText(file, @"{
                ""tilePages"": [ { ""id"": ""p1"", ""caption"": ""Main"", ""tileSets"": [ { ""tileSetId"": ""s1"", ""rank"": 0 } ],
                                 ""functionalRoleIdList"": [ { ""roleId"": ""clerk"" } ] } ],
                ""tileSets"": [ { ""id"": ""s1"", ""caption"": ""Mail"", ""tileItemList"": [ { ""tileItemId"": ""t1"" } ],
                                ""functionalRoleIdList"": [ { ""roleId"": ""clerk"" }, { ""roleId"": ""boss"" } ] } ],
                ""tileItems"": [ { ""id"": ""t1"", ""caption"": ""Inbox"", ""iconId"": ""iconmonstr-inbox-21.svg"" } ] }");

            SideBarConfig config = SideBarConfig.FromFile(file);

            Assert.Equal("s1", config.TilePages.Single().TileSets.Single().TileSetId);
            Assert.Equal("t1", config.TileSets.Single().TileItemList.Single().TileItemId);
            Assert.Equal("Inbox", config.TileItems.Single().Caption);
            // Role ids are gathered from pages and sets without duplicates, in first-seen order:
            // clerk from the page, then boss from the set.
            Assert.Equal(new[] { "clerk", "boss" }, config.GetFunctionalRolesIds());
            Assert.True(config.HasFunctionalRoles());
            Assert.False(new SideBarConfig().HasFunctionalRoles());

            config.TileItems.Add(new SideBarTileItem { Id = "t2" });
            // Adding to a loaded collection marks the config dirty.
            Assert.True(config.IsDirty);
        }
    
        [Fact]
        public void JsonConfigStoreLoadsQueriesAndSavesDirtyFiles()
        {
            string dir = TestDir.Create();
            File.WriteAllText(Path.Combine(dir, "sideBar.json"), @"{ ""tileItems"": [ { ""id"": ""t1"", ""caption"": ""Inbox"" } ] }");
            File.WriteAllText(Path.Combine(dir, "mandatories.json"), @"{ ""mandatories"": [ { ""name"": ""Main"" } ] }");

            // The store is expected to know eight config file types. Only the two files written
            // here exist in the folder.
            var store = new JsonConfigStore(dir);

            // Constructing a store makes it the singleton.
            Assert.Same(store, JsonConfigStore.GetSingleton());
            Assert.Equal(8, store.GetConfigFiles().Length);
            var sideBar = (SideBarConfig)store.Query<SideBarConfig>();
            Assert.Equal("Inbox", sideBar.TileItems.Single().Caption);
            Assert.Equal("Main", ((MandatoryFile)store.Query<MandatoryFile>()).Mandatories.Single().Name);
            // ServerConfigFile has no file in the folder, yet QueryObject yields an empty
            // ServiceInstances list rather than null.
            Assert.Empty((System.Collections.IList)store.QueryObject(typeof(ServerConfigFile), "ServiceInstances"));
            Assert.False(store.IsDirty);

            sideBar.TileItems.Add(new SideBarTileItem { Id = "t2", Caption = "Archive" });
            // An edit inside a queried object marks the whole store dirty, and Save clears the
            // flag. Save writes only files that exist or changed, so no webApps.json appears.
            Assert.True(store.IsDirty);
            store.Save();
            Assert.False(store.IsDirty);
            Assert.Contains("Archive", File.ReadAllText(Path.Combine(dir, "sideBar.json")));
            Assert.False(File.Exists(Path.Combine(dir, "webApps.json")));

            string zip = Path.Combine(TestDir.Create(), "bundle.zip");
            ZipConfigStore.Build(dir, zip);
            // A JsonConfigStore also reads a zip built from the folder, and it sees the second
            // item saved above.
            var zipped = new JsonConfigStore(zip);
            Assert.Equal(2, ((SideBarConfig)zipped.Query<SideBarConfig>()).TileItems.Count);
        }

        [Fact]
        public void ServerConfigFileHoldsInstancesAndMailboxes()
        {
            LoadEnvironment();
            string dir = TestDir.Create();
            string list = Path.Combine(dir, "boxes.txt");
            // The list mixes semicolons, commas and line breaks, and repeats one address in
            // different case.
            File.WriteAllText(list, "b@x.org;a@x.org\nA@x.org, c@x.org\n");
            string file = Path.Combine(dir, "serverConfig.json");
            File.WriteAllText(file, @"{ ""serviceInstances"": [ { ""name"": ""main"", ""portOffset"": 1 } ],
                ""mailboxes"": [ { ""name"": ""Team"", ""archivingRules"": [ { ""folderPath"": ""Inbox/Done"", ""recursive"": true } ] } ] }");

            ServerConfigFile config = ServerConfigFile.FromFile(file);

            Assert.Equal(1, config.ServiceInstances.Single().PortOffset);
            MailboxDefinition team = config.Mailboxes.Single();
            Assert.Equal("Inbox/Done", team.ArchivingRules.Single().FolderPath);
            // The flags are cleared by hand so the checks below show how changes spread: an edit
            // to a nested archiving rule marks its mailbox dirty, and an edit to the mailbox marks
            // the whole config dirty.
            config.IsDirty = false;
            team.IsDirty = false;
            team.ArchivingRules[0].Recursive = false;
            Assert.True(team.IsDirty);
            team.TagName = "Tag";
            Assert.True(config.IsDirty);

            team.MailboxFile = list;
            team.SourceType = MailboxSourceType.MailboxFile;
            // With the file as source, Mailboxes splits on both separators, drops the
            // case-differing duplicate, sorts the addresses and joins them with newlines.
            Assert.Equal(new[] { "a@x.org", "b@x.org", "c@x.org" }, team.Mailboxes.Split(new[] { Environment.NewLine }, StringSplitOptions.None));

            config.Save(file);
            Assert.Equal("Team", ServerConfigFile.FromFile(file).Mailboxes.Single().Name);
        }
    }
}
