/*
 * Tests small helpers: plugin descriptors, JSON list results, case-insensitive dictionaries, HTML
 * attribute clean-up, link files, branding and action metadata from embedded resources, and
 * generic action definitions. It also covers Eclipse user-library relinking and the Tools class,
 * including its Procrun registry access. The generic action and Eclipse tests build real folders
 * through TestDir. The Procrun test writes a uniquely named service key with TomcatOptions and
 * reads it back through Tools.
 */
using System.IO;
using System.Linq;
using Belveza.Ftp4Elo.Configuration;
using Belveza.Ftp4Elo.Configuration.Html;
using Xunit;

namespace Belveza.Ftp4Elo.Configuration.Tests
{
    public class HelpersTests
    {
        [Fact]
        public void PluginDescriptorFromDirectoryReadsPluginXmlOrTakesTheFolderName()
        {
            string dir = Path.Combine(TestDir.Create(), "stamper");
            Directory.CreateDirectory(dir);
            // Without plugin.xml the name falls back to the folder name.
            Assert.Equal("stamper", PluginDescriptor.FromDirectory(dir).Name);

            File.WriteAllText(Path.Combine(dir, "plugin.xml"), "<plugin><name>Stamp</name><exefilename>stamp.exe</exefilename>" +
                "<parameters><parameter name=\"mode\" value=\"fast\" /><parameter name=\"Color\" value=\"red\" /></parameters></plugin>");
            PluginDescriptor plugin = PluginDescriptor.FromDirectory(dir);

            Assert.Equal("Stamp", plugin.Name);
            Assert.Equal("stamp.exe", plugin.EXEFileName);
            // Parameter lookup ignores case, so "color" finds "Color"; an unknown name gives null.
            Assert.Equal("red", plugin.Parameters.GetParameter("color").Value);
            Assert.Null(plugin.Parameters.GetParameter("size"));
        }
    
        [Fact]
        public void ListResultsDictionariesAndHtmlCleanUp()
        {
            SimpleListResult result = SimpleListResult.FromJson("{\"result\":[1,\"a\"],\"code\":2,\"detail\":\"d\"}");
            // The numeric code maps straight onto ResponseCode.
            Assert.Equal((ResponseCode)2, result.Code);
            Assert.Equal(2, result.Result.Count);
            Assert.Equal("d", result.Detail);

            var dic = new SimpleDic();
            dic["Key"] = "1";
            // The keys differ only by case, so the second write replaces the first: one entry,
            // value 2.
            dic["KEY"] = "2";
            Assert.Single(dic);
            Assert.Equal("2", dic["key"]);
            // A missing key reads as null instead of throwing.
            Assert.Null(dic["other"]);

            var html = new HtmlAgilityPack.HtmlDocument();
            html.LoadHtml("<div style=\"a\" class=\"x\"><p style=\"b\">t</p><span class=\"y\">u</span></div>");
            // Each call returns how many attributes it removed: style on div and p, class on div
            // and span.
            Assert.Equal(2, html.RemoveStyleAttributes());
            Assert.Equal(2, html.RemoveClassAttributes());
            Assert.Equal("<div><p>t</p><span>u</span></div>", html.DocumentNode.OuterHtml);
        }
    
        [Fact]
        public void LinkFilesFindNestedCategoriesAndTheEmbeddedLinks()
        {
            string xml = "<links><category name=\"A\" id=\"a\"><category name=\"B\" id=\"b\"><category name=\"C\" id=\"c\"><url name=\"Docs\" web=\"http://127.0.0.1/docs\" /></category></category></category></links>";
            LinkFile links = LinkFile.FromStream(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(xml)));
            // Lookup by id searches nested categories, here three levels deep.
            LinkCategory c = links.GetCategoryById("c");
            Assert.Equal("C", c.Name);
            Assert.True(c.Urls.Single().HasWeb);
            Assert.False(c.Urls.Single().HasFile);
            Assert.Null(links.GetCategoryById("none"));

            // Without an argument the default embedded link file is read; an unknown resource name
            // throws ArgumentException.
            LinkFile shipped = LinkFile.FromResource();
            Assert.Equal("Import rules", shipped.GetCategoryById("importrules").Name);
            Assert.Throws<System.ArgumentException>(() => LinkFile.FromResource("Missing.xml"));
        }

        [Fact]
        public void BrandingAndActionMetadataComeFromEmbeddedResources()
        {
            // An unknown branding name falls back to the default branding.
            Branding.DesiredBrandingName = "unknownbrand";
            Branding branding = Branding.GetBranding();
            Assert.Equal("FTP4ELO", branding.ProductName);
            Assert.Equal("Quanenia", branding.VendorName);
            // The logo is expected to be 16 pixels wide.
            Assert.Equal(16, branding.GetLogo().Width);
            Assert.NotNull(branding.GetVendorLogo());

            Assert.Equal(new[] { "SharePoint" }, ActionMetadataCatalog.Get(typeof(SharePointSyncAction)).SupportedRepositoryTypes);
            // Lookup works with either a type or an instance.
            Assert.Equal(new[] { "ELO", "SAP" }, ActionMetadataCatalog.Get(new XMLImportAction()).SupportedRepositoryTypes);
            ActionMetadata other = ActionMetadataCatalog.Get(typeof(SleepAction));
            Assert.Equal("Standard", other.Category);
            // SleepAction is expected in category Standard with no repository types.
            Assert.Empty(other.SupportedRepositoryTypes);
        }

        [Fact]
        public void GenericActionDefinitionsAreReadAndFoundByTheFactory()
        {
            string conf = TestDir.CopySample();
            GenericActionDefinition definition = GenericActionDefinition.FromFile(Path.Combine(conf, "ActionDefinitions", "Stamp.xml"));
            Assert.Equal("Stamp documents", definition.Caption);
            Assert.Equal(GenericActionPropertyType.Boolean, definition.Properties.Single(p => p.Name == "overwrite").Type);
            // For a generic action's Java class name the factory returns the definition itself.
            Assert.Equal("Stamp documents", ((GenericActionDefinition)ActionFactory.FindByJavaClassName("eu.belveza.ftp4elo.activeimport.Stamp")).Caption);

            ServerConfig config = ServerConfig.FromFile(Path.Combine(conf, "server.xml"));
            // The sample's first job holds a generic action at index 2.
            var stamp = (GenericAction)config.ImportDirectories[0].Actions[2];
            stamp.Properties.SetMember("caption", "Paid");
            config.Save(Path.Combine(conf, "server.xml"));
            stamp = (GenericAction)ServerConfig.FromFile(Path.Combine(conf, "server.xml")).ImportDirectories[0].Actions[2];
            Assert.Equal("Paid", stamp.Properties.GetMember("caption"));
            // Boolean properties come back typed as bool, not as text.
            Assert.Equal(true, stamp.Properties.GetMember("overwrite"));
        }

        [Fact]
        public void EclipseLibrariesAreRelinkedToTheLibraryFolder()
        {
            string root = TestDir.Create();
            string workspace = Path.Combine(root, "ws");
            string settings = Path.Combine(workspace, ".metadata", ".plugins", "org.eclipse.core.runtime", ".settings");
            Directory.CreateDirectory(settings);
            Directory.CreateDirectory(Path.Combine(workspace, "project"));
            // The project uses the ftp4elo user library, so the adjuster should report it as
            // referenced.
            File.WriteAllText(Path.Combine(workspace, "project", ".classpath"), "<classpath><classpathentry kind=\"con\" path=\"org.eclipse.jdt.USER_LIBRARY/ftp4elo\"/></classpath>");
            string prefs = Path.Combine(settings, "org.eclipse.jdt.core.prefs");
            // Values are escaped as in Eclipse .prefs files (\= and \:); ftp4elo points at two
            // jars in an old folder, and unused has no archives.
            File.WriteAllLines(prefs, new[] {
                "eclipse.preferences.version=1",
                "org.eclipse.jdt.core.userLibrary.ftp4elo=<?xml version\\=\"1.0\" encoding\\=\"UTF-8\"?>\\n<userlibrary systemlibrary\\=\"false\" version\\=\"2\">\\n<archive path\\=\"C\\:/old/core.jar\"/>\\n<archive path\\=\"C\\:/old/gone.jar\"/>\\n</userlibrary>\\n",
                "org.eclipse.jdt.core.userLibrary.unused=<?xml version\\=\"1.0\" encoding\\=\"UTF-8\"?>\\n<userlibrary systemlibrary\\=\"false\" version\\=\"2\"/>\\n" });
            string lib = Path.Combine(root, "lib_250101");
            Directory.CreateDirectory(Path.Combine(lib, "sub"));
            // Only core.jar exists, in a subfolder, so it must be found by name below the lib
            // folder.
            File.WriteAllText(Path.Combine(lib, "sub", "core.jar"), "");

            var adjuster = new EclipseLibraryAdjuster();
            // Called with true as the third argument; the asserts below show what it rewrites and
            // records.
            adjuster.AdjustLibraries(workspace, lib, true);

            string text = File.ReadAllText(prefs);
            // Paths are written in .prefs form: forward slashes and an escaped colon.
            Assert.Contains(Path.Combine(lib, "sub", "core.jar").Replace("\\", "/").Replace(":", "\\:"), text);
            Assert.DoesNotContain("userLibrary.unused", text);
            // gone.jar has no match below lib and is reported missing under its old path.
            Assert.Equal(new[] { "C:/old/gone.jar" }, adjuster.AllLibraries["ftp4elo"].MissingFiles);
            Assert.Equal(new[] { "project" }, adjuster.AllLibraries["ftp4elo"].ReferencedProjects);
            Assert.True(adjuster.AllLibraries["unused"].Removed);
            Assert.True(EclipseLibraryAdjuster.IsEclipseWorkspace(workspace));
            // Searching from the root finds ws as the only workspace.
            Assert.Equal(new[] { workspace }, EclipseLibraryAdjuster.GetWorkspaceDirectories(root));
        }

        [Fact]
        public void ToolsHelpersAndProcrunSettings()
        {
            // Joins semicolon lists, dropping duplicates regardless of case and empty entries: a;b
            // plus B;c; gives a;b;c.
            Assert.Equal("a;b;c", Tools.JoinPath("a;b", "B;c;"));
            Assert.Equal("a;b", Tools.JoinPath("a;b", null));
            // A slash is replaced by an underscore.
            Assert.Equal("a_b", Tools.EscapeFileName("a/b"));
            Assert.True(Tools.IsUri("http://127.0.0.1/x"));
            // A file URI and plain text are both rejected.
            Assert.False(Tools.IsUri("file:///tmp/x"));
            Assert.False(Tools.IsUri("no uri"));
            Assert.Contains(Tools.GetCultureIds().Rows.Cast<System.Data.DataRow>(), r => (string)r["Name"] == "de-DE");
            Assert.True(Tools.GetLanguageNames().Rows.Count > 0);
            Assert.True(Tools.GetCountryNames().Rows.Count > 0);

            string service = "ftp4elo-test-" + System.Guid.NewGuid().ToString("N").Substring(0, 8);
            // Writes Procrun settings for a unique service name so that Tools has something to
            // read.
            new Belveza.Management.Tomcat.TomcatOptions { ServiceName = service, JvmPath = "/opt/jdk/jvm.dll", MinHeapSize = 200, MaxHeapSize = 400 }.SaveToRegistry();
            Assert.Equal("/opt/jdk/jvm.dll", Tools.GetProcRunVMPath(service));
            // Memory comes back as {min, max} in the units written.
            Assert.Equal(new[] { 200, 400 }, Tools.GetProcRunVMMemory(service));
            // The setter takes the same two-item order.
            Tools.SetProcRunVMMemory(service, new[] { 256, 1024 });
            Assert.Equal(new[] { 256, 1024 }, Tools.GetProcRunVMMemory(service));
        }
    }
}
