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
        internal static SysEnvironment LoadEnvironment()
        {
            string file = Path.Combine(TestDir.Create(), "sysEnvironment.json");
            File.WriteAllText(file, @"{ ""parameters"": [
                { ""name"": ""DDI.StageNames"", ""value"": ""DEV,TEST,PROD"" },
                { ""name"": ""DDI.StageName"", ""value"": ""PROD"" },
                { ""name"": ""Base"", ""value"": ""C:/data"", ""rank"": 1 },
                { ""name"": ""Path"", ""value"": ""Concat({Environment.Base}, '/in')"", ""rank"": 2 },
                { ""name"": ""Url.PROD"", ""value"": ""https://prod"", ""rank"": 3 },
                { ""name"": ""Needed"", ""value"": """", ""required"": true, ""rank"": 4 },
                { ""name"": ""Db.Password"", ""value"": ""pw"", ""rank"": 5 } ] }");
            Ftp4EloGlobals.StageName = null;
            return SysEnvironment.FromFile(file);
        }

        [Fact]
        public void SystemEnvironmentCompilesStagesExpressionsAndSecrets()
        {
            SysEnvironment env = LoadEnvironment();

            var compiled = env.GetCompiledParameters();
            Assert.Equal("C:/data/in", compiled["{Environment.Path}"]);
            Assert.Equal("https://prod", compiled["{Environment.Url}"]);
            Assert.Equal(new[] { "Needed" }, compiled.MissingItems);
            Assert.StartsWith("[Encrypted:", env.GetString("Db.Password"));

            Assert.Equal("PROD", Ftp4EloGlobals.StageName);
            Assert.True(env.IsProductionEnvironment());
            Assert.Equal("C:/data/x", env.ExpandEnvironment("{Environment.Base}/x"));
            Assert.Equal("C:/data/in", env.ExpandEnvironment("Concat({Environment.Path})"));

            var vars = env.GetEnvironmentVariablesDictionary();
            Assert.Equal("C:/data", vars["Base"]);
            Assert.Equal("https://prod", vars["Url"]);
            Assert.False(vars.ContainsKey("Db.Password"));

            var job = new ImportDir { Path = "Concat({Environment.Base}, '/jobs')" };
            Assert.Equal("C:/data/jobs", job.PathCompiled);
        }

        [Fact]
        public void GlobalsDeriveTheirPathsFromHome()
        {
            string home = TestDir.Create();
            Ftp4EloGlobals.HomePath = home;

            Assert.Equal(Path.Combine(home, "res", "conf"), Ftp4EloGlobals.ConfigPath);
            Assert.True(Directory.Exists(Ftp4EloGlobals.QueriesPath));
            var paths = Ftp4EloGlobals.GetAllPaths();
            Assert.Equal(Ftp4EloGlobals.ConfigPath, paths["ConfigPath"]);
            Assert.Equal(home, paths["HomePath"]);
        }

        [Fact]
        public void SideBarConfigReadsPagesSetsTilesAndRoles()
        {
            string file = Path.Combine(TestDir.Create(), "sideBar.json");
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
            Assert.Equal(new[] { "clerk", "boss" }, config.GetFunctionalRolesIds());
            Assert.True(config.HasFunctionalRoles());
            Assert.False(new SideBarConfig().HasFunctionalRoles());

            config.TileItems.Add(new SideBarTileItem { Id = "t2" });
            Assert.True(config.IsDirty);
        }
    }
}
