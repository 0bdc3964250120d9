/*
 * Tests build folder trees that the import reads as an ELO archive, add them as repositories,
 * script the dialog answers, run SideBarELOImportAction and then check the tiles, tile sets and
 * pages in the SideBarConfig. ScriptedDialogTools.Install replaces the global dialog tools, so
 * each test installs it before Execute to script answers and capture messages. A separate test
 * checks tile text parsing and profile overrides directly.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Belveza.Forms.Attributes;
using Belveza.Ftp4Elo.Configuration;
using Belveza.Ftp4Elo.Configuration.SideBar;
using Xunit;

namespace Belveza.Ftp4Elo.Configuration.Tests
{
    /// <summary>Answers the dialogs as a user would and records what was shown.</summary>
    internal class ScriptedDialogTools : IDialogTools
    {
        /// <summary>
        /// Returned by every ShowQuestionBox call; the first test sets it false to check that a
        /// declined question leaves the tiles untouched.
        /// </summary>
        public bool Answer = true;
        /// <summary>
        /// Index returned by PromptOptions; with two repositories, 1 picks the second.
        /// </summary>
        public int Option;
        /// <summary>
        /// When null, PromptInput reports a cancel and leaves the value unchanged.
        /// </summary>
        public string Input;
        /// <summary>
        /// Holds each caption or message in the order shown; a PromptOptions entry is the caption,
        /// a colon and a space, then the options joined by a vertical bar.
        /// </summary>
        public List<string> Shown = new List<string>();

        public bool PromptInput(string caption, ref string value) { Shown.Add(caption); if (Input == null) return false; value = Input; return true; }
        public int PromptOptions(string caption, string[] options, int width, int height) { Shown.Add(caption + ": " + string.Join("|", options)); return Option; }
        public void ShowAlertBox(string message, IWin32Window owner = null, bool modal = true) { Shown.Add(message); }
        public void ShowExceptionBox(bool modal, System.Exception exception) { Shown.Add(exception.Message); }
        public void ShowInfoBox(string message) { Shown.Add(message); }
        public bool ShowQuestionBox(string message) { Shown.Add(message); return Answer; }

        public static ScriptedDialogTools Install()
        {
            var tools = new ScriptedDialogTools();
            // The latest Install replaces any earlier one, so it receives all later dialogs.
            FormsGlobals.DialogTools = tools;
            return tools;
        }
    }

    public class SideBarImportTests
    {
        private const string Tile = "(AAAAAAAA-0000-0000-0000-000000000001)";
        private const string Set = "(11111111-0000-0000-0000-000000000001)";

        /// <summary>
        /// Each call makes a fresh root holding a drop zone with the four folders the import reads.
        /// With withTiles it adds a global tile, a user tile, a tile set that refers to the global
        /// tile through an empty file of the same name, and a page whose subfolder names that set.
        /// </summary>
        private static string CreateArchive(bool withTiles)
        {
            string root = TestDir.Create();
            string dropZone = Path.Combine(root, "DropZone (E10E1000-E100-E100-E100-E10E10E10E19)");
            foreach (string dir in new[] { "Tilesets", "Pages", "Global", "User.0" })
                Directory.CreateDirectory(Path.Combine(dropZone, dir));
            if (withTiles)
            {
                Directory.CreateDirectory(Path.Combine(dropZone, "Tilesets", "Mail " + Set));
                Directory.CreateDirectory(Path.Combine(dropZone, "Pages", "Main (33333333-0000-0000-0000-000000000001)", "Mail " + Set));
                // Tile text is key=value pairs split by newlines; the test expects the id key not
                // to change the Id, which comes from the file name.
                File.WriteAllText(Path.Combine(dropZone, "Global", "Inbox " + Tile), "caption=Inbox\niconid=7\ncolor=ff0000\nid=ignored");
                File.WriteAllText(Path.Combine(dropZone, "Tilesets", "Mail " + Set, "Inbox " + Tile), "");
                File.WriteAllText(Path.Combine(dropZone, "User.0", "Mine (BBBBBBBB-0000-0000-0000-000000000001)"), "caption=Mine\niconid=2");
            }
            return root;
        }

        private static SideBarConfig Prepare(params string[] archives)
        {
            var config = new ServerConfig();
            // Each archive becomes a repository whose alias is its folder name, which is what the
            // repository prompt lists.
            foreach (string archive in archives)
                config.Repositories.Add(new Repository { AliasName = Path.GetFileName(archive), EndPointURL = archive, UserName = "Administrator", Password = "pw" });
            return (SideBarConfig)new JsonConfigStore(TestDir.Create()).Query<SideBarConfig>();
        }

        [Fact]
        public void ImportFillsTilesPagesAndTileSetsFromTheArchive()
        {
            SideBarConfig sideBar = Prepare(CreateArchive(true));
            ScriptedDialogTools tools = ScriptedDialogTools.Install();

            new SideBarELOImportAction().Execute();

            SideBarTileItem inbox = sideBar.TileItems.Single(t => t.Id == Tile);
            Assert.Equal("Inbox", inbox.Caption);
            Assert.Equal("iconmonstr-inbox-21.svg", inbox.IconId);
            Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), inbox.Color.ToArgb());
            Assert.Equal("iconmonstr-email-10.svg", sideBar.TileItems.Single(t => t.Caption == "Mine").IconId);
            SideBarTileSet set = sideBar.TileSets.Single();
            Assert.Equal(new[] { "Mail", Set, Tile }, new[] { set.Caption, set.Id, set.TileItemList.Single().TileItemId });
            SideBarTilePage page = sideBar.TilePages.Single();
            Assert.Equal("Main", page.Caption);
            Assert.Equal(Set, page.TileSets.Single().TileSetId);
            // A second import must not duplicate the tile set's item or the page's set, and must
            // keep the page rank at 0.
            new SideBarELOImportAction().Execute();
            Assert.Single(sideBar.TileSets.Single().TileItemList);
            Assert.Single(sideBar.TilePages.Single().TileSets);
            Assert.Equal(0, sideBar.TilePages.Single().Rank);

            // With the question declined, the import leaves the cleared tile list empty.
            tools.Answer = false;
            sideBar.TileItems.Clear();
            new SideBarELOImportAction().Execute();
            Assert.Empty(sideBar.TileItems);
        }

        [Fact]
        public void ImportOfAnEmptyArchiveSaysSoAndTheOptionsChooseTheRepository()
        {
            SideBarConfig sideBar = Prepare(CreateArchive(false));
            ScriptedDialogTools tools = ScriptedDialogTools.Install();
            new SideBarELOImportAction().Execute();
            // An archive with only empty folders yields this message and no tiles.
            Assert.Contains("No tiles/pages/tilesets available in ELO archive. No action performed.", tools.Shown);
            Assert.Empty(sideBar.TileItems);

            string empty = CreateArchive(false), full = CreateArchive(true);
            sideBar = Prepare(empty, full);
            tools = ScriptedDialogTools.Install();
            // Option 1 selects the full archive, whose two tiles are the global Inbox and the user
            // tile Mine.
            tools.Option = 1;
            new SideBarELOImportAction().Execute();
            Assert.Contains(tools.Shown, s => s.StartsWith("Select ELO repository for import: " + Path.GetFileName(empty) + "|"));
            Assert.Equal(2, sideBar.TileItems.Count);
        }

        [Fact]
        public void TileTextAndProfileOverrides()
        {
            var builder = new SideBarConfigBuilder(null);
            // Unknown keys are ignored, iconid 2 maps to the same svg as the user tile in the
            // archive, and color is hex RGB, so 00ff00 gives 0, 255, 0.
            SideBarTileItem tile = builder.GetFromText("caption=Orders\niconid=2\ncolor=00ff00\nunknown=x");
            Assert.Equal("Orders", tile.Caption);
            Assert.Equal("iconmonstr-email-10.svg", tile.IconId);
            Assert.Equal(Color.FromArgb(0, 255, 0).ToArgb(), tile.Color.ToArgb());

            var profile = new SideBarProfile();
            // Override matches keys without regard to case, returns the property names it set in
            // the order given and skips unknown keys.
            List<string> set = profile.Override(new Dictionary<string, string> { { "name", "Desk" }, { "maxfilesize", "10" }, { "BMDWatcher", "1" }, { "nothing", "x" } });
            Assert.Equal(new[] { "Name", "MaxFileSize", "BMDWatcher" }, set);
            Assert.Equal(10, profile.MaxFileSize);
            // Watchers is derived from the watcher flags: BMD alone gives bmd, and SAP alone gives
            // sap.
            Assert.Equal("bmd", profile.Watchers);
            profile.SAPWatcher = true;
            profile.BMDWatcher = false;
            Assert.Equal("sap", profile.Watchers);
            Assert.True(profile.SAPWatcher);
        }
    }
}
