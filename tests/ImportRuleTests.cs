/*
 * Tests for import-rule files. BuildRules assembles one fully populated rule, and AssertSameRule
 * checks each populated part of it, so the XML, JSON, copied and reloaded forms can all be
 * compared against that one rule. The tests save rule files into temporary folders from TestDir
 * and read them back through ImportRulesDefFile, ImportRuleLoader and ZipConfigStore. They check
 * that GUIDs survive round trips and that a file without one is given one and rewritten. Other
 * tests cover SAP mapping insertion, per-rule data folders, the simulation-file cache, version
 * bumps on validation, structure trees, typed simulation values, business-object ordering, and
 * ZipUtils packing and unpacking.
 */
using System;
using System.IO;
using System.Linq;
using Belveza.Ftp4Elo.Configuration;
using Xunit;

namespace Belveza.Ftp4Elo.Configuration.Tests
{
    public class ImportRuleTests
    {
        /// <summary>
        /// Returns a file holding a single rule that fills every collection AssertSameRule
        /// inspects. The structure has two elements, Invoices then 2024. FillStructureTree runs
        /// only after that structure has been added, so the tree it writes into StructureTree is
        /// built from it: one root, Invoices, with one child.
        /// </summary>
        private static ImportRulesDefFile BuildRules()
        {
            var file = new ImportRulesDefFile();
            var rule = new ImportRule { ShortName = "Invoice", GlobalName = "InvoiceRule", DocType = "Invoice" };
            file.ImportRules.Add(rule);

            var docType = new DocTypeDefinition { Name = "Invoice" };
            docType.Properties.Add(new DocTypeProperty { Name = "Amount", AspectName = "Amounts" });
            rule.DocTypes.Add(docType);
            rule.MetaMappings.Add(new MetaMapping { Source = "{INVNO}", Destination = "INVOICE_NUMBER" });
            rule.Variables.Add(new Variable { Name = "Year", Value = "2024" });
            rule.ValidityChecks.Add(new ValidityCheck { Type = ValidityCheckType.Integer, Min = "1", Max = "9" });
            var structure = new Structure();
            structure.Add(new Element { Value = "Invoices", MustExist = true, MaskId = "FolderMask1", Condition = "{Year} > 2000" });
            structure.Add(new Element { Value = "2024" });
            rule.Structures.Add(structure);
            rule.Structures.FillStructureTree(rule.StructureTree);
            var bag = new SimulationPropertyBag { Name = "Sample" };
            bag.Properties.Set("INVNO", "4711");
            rule.SimulationPropertyBags.Add(bag);
            var bo = new BusinessObject { Name = "Customer" };
            bo.Properties.Add(new BusinessObjectProperty { Name = "CustomerNo", PrimaryKey = true });
            rule.BusinessObjects.Add(bo);
            // The mapping points at the business object and its property through their ID values,
            // not through object references. The object's name and MaskName are both Customer, so
            // the later BusinessObjectName check cannot tell which of the two the name comes from.
            var mapping = new BusinessObjectMapping { ObjectID = bo.ID, MaskName = "Customer" };
            mapping.PropertyMappings.Add(new BusinessObjectPropertyMapping { PropertyID = bo.Properties[0].ID, ImportMapping = "{CUSTNO}" });
            rule.BusinessObjectMappings.Add(mapping);
            rule.CSVDataImportList.Add(new CSVDataImport { TableName = "Customers" });
            rule.ActionDefinitionButtons.Add(new ActionDefinitionButton { ButtonId = "approve" });
            rule.SAPConnection.SAPObject = "BKPF";
            return file;
        }

        /// <summary>
        /// Only the Guid is compared with the expected rule. Every other check is against the
        /// literal values BuildRules sets, so this helper fits only rules made by that builder.
        /// Each Single() call also fails if a round trip duplicates or drops an entry.
        /// </summary>
        private static void AssertSameRule(ImportRule expected, ImportRule actual)
        {
            Assert.Equal(expected.Guid, actual.Guid);
            Assert.Equal("Invoice", actual.ShortName);
            Assert.Equal("Amount", actual.DocTypes.Single().Properties.Single().Name);
            Assert.Equal("INVOICE_NUMBER", actual.MetaMappings.Single().Destination);
            Assert.Equal("2024", actual.Variables.Single().Value);
            Assert.Equal("9", actual.ValidityChecks.Single().Max);
            // Element order inside a structure must survive serialization: Invoices first, then
            // 2024.
            Assert.Equal(new[] { "Invoices", "2024" }, actual.Structures.Single().Select(e => e.Value));
            Assert.True(actual.Structures.Single()[0].MustExist);
            Assert.Equal("FolderMask1", actual.Structures.Single()[0].MaskId);
            Assert.Equal("{Year} > 2000", actual.Structures.Single()[0].Condition);
            // The tree has one root with one child. The root node must carry the first element's
            // MaskId, so the mask has to be copied from the structure into the tree.
            Assert.Equal("2024", actual.StructureTree.Single().Children.Single().Value);
            Assert.Equal("FolderMask1", actual.StructureTree.Single().MaskId);
            Assert.Equal("4711", actual.SimulationPropertyBags.Single().Properties.Single().Value);
            Assert.Equal("CustomerNo", actual.BusinessObjects.Single().Properties.Single().Name);
            Assert.Equal("{CUSTNO}", actual.BusinessObjectMappings.Single().PropertyMappings.Single().ImportMapping);
            Assert.Equal("Customer", actual.BusinessObjectMappings.Single().BusinessObjectName);
            Assert.Equal("Customers", actual.CSVDataImportList.Single().TableName);
            Assert.Equal("approve", actual.ActionDefinitionButtons.Single().ButtonId);
            Assert.Equal("BKPF", actual.SAPConnection.SAPObject);
        }

        /// <summary>
        /// Saves two rules as XML, loads the folder, re-saves the loaded file as JSON and as a
        /// copy, and reads each form back.
        /// </summary>
        [Fact]
        public void RuleFilesRoundTripAsXmlAndJson()
        {
            string dir = TestDir.Create();
            ImportRulesDefFile rules = BuildRules();
            // The second rule holds a structure with no elements. The test checks that such a
            // structure is kept on reload rather than dropped.
            rules.ImportRules.Add(new ImportRule { ShortName = "Empty", Structures = { new Structure() } });
            string xml = Path.Combine(dir, "ImportRule-invoices.xml");
            rules.Save(xml);

            // FromDir is expected to find exactly one rules file in the folder.
            ImportRulesDefFile loaded = ImportRulesDefFile.FromDir(dir).Single();
            AssertSameRule(rules.ImportRules[0], loaded.ImportRules[0]);
            Assert.Equal(rules.Guid, loaded.Guid);
            Assert.Empty(loaded.ImportRules[1].Structures.Single());

            string json = Path.Combine(dir, "rules.json");
            // The .json extension makes Save write JSON. The expected text has no space after the
            // colon, so the output is compact.
            loaded.Save(json);
            Assert.Contains("\"ShortName\":\"Invoice\"", File.ReadAllText(json));
            Assert.Equal(new[] { "Invoice", "Empty" }, ImportRulesDefFile.FromFile(json).ImportRules.Select(r => r.ShortName));
            // AddNew is expected to set the new rule's Parent to the collection it was added to.
            Assert.Same(loaded.ImportRules, loaded.ImportRules.AddNew().Parent);

            string copy = Path.Combine(dir, "copy.xml");
            loaded.SaveCopy(copy);
            AssertSameRule(rules.ImportRules[0], ImportRulesDefFile.FromFile(copy).ImportRules[0]);
            // The file's data folder is Data under the rules file's folder, named Rules_ plus the
            // Guid in format N (32 hex digits, no hyphens) in upper case.
            Assert.Equal(Path.Combine(dir, "Data", "Rules_" + loaded.Guid.ToString("N").ToUpper()), loaded.GetDataDir());
        }

        /// <summary>
        /// Loads a hand-written file with no Guid element. Loading must assign a non-empty Guid and
        /// write it into the file.
        /// </summary>
        [Fact]
        public void RuleFileWithoutGuidGetsOneAndIsSaved()
        {
            string dir = TestDir.Create();
            string file = Path.Combine(dir, "ImportRule-old.xml");
            File.WriteAllText(file, "<metaexport><importrule><shortname>Old</shortname></importrule></metaexport>");

            ImportRulesDefFile loaded = ImportRulesDefFile.FromFile(file);

            Assert.NotEqual(Guid.Empty, loaded.Guid);
            Assert.Contains(loaded.Guid.ToString(), File.ReadAllText(file));
            // A second load returns the same Guid, which shows it was written to the file and is
            // not regenerated on each load.
            Assert.Equal(loaded.Guid, ImportRulesDefFile.FromFile(file).Guid);
        }

        [Fact]
        public void RuleJsonRoundTrip()
        {
            ImportRule rule = BuildRules().ImportRules[0];
            // A single rule taken out of its file goes through ToJson and FromJson and keeps all
            // the builder's content.
            AssertSameRule(rule, ImportRule.FromJson(rule.ToJson()));
        }

        [Fact]
        public void LoaderFindsRulesAndBusinessObjects()
        {
            string dir = TestDir.Create();
            // Two rule files sit in one folder. Only the Invoice rule from the builder has
            // business objects and mappings; the Plain rule has none of its collections filled.
            BuildRules().Save(Path.Combine(dir, "importrules-a.xml"));
            var plain = new ImportRulesDefFile();
            plain.ImportRules.Add(new ImportRule { ShortName = "Plain" });
            plain.Save(Path.Combine(dir, "importrules-b.xml"));

            var loader = new ImportRuleLoader(dir);

            // Names are sorted before comparing, so the check does not depend on the order in
            // which the loader reads the files.
            Assert.Equal(new[] { "Invoice", "Plain" }, loader.GetAllRules().Select(r => r.ShortName).OrderBy(n => n));
            // GetBusinessLogicRules is expected to return the Invoice rule alone.
            Assert.Equal("Invoice", loader.GetBusinessLogicRules().Single().ShortName);
            // The lookup uses the name of a property flagged PrimaryKey in the builder. An unknown
            // name gives an empty sequence, not null.
            Assert.Equal("Customer", loader.GetBusinessObjectByPrimaryKey("CustomerNo").Single().Name);
            Assert.Empty(loader.GetBusinessObjectByPrimaryKey("Nothing"));
        }
    
        [Fact]
        public void RuleDetailsSapMappingsDataDirCacheVersionAndTrees()
        {
            var rule = new ImportRule();
            rule.MetaMappings.Add(new MetaMapping { Destination = "sappath", Source = "'kept'" });
            // One mapping exists before the insert, and the result has ten mappings in all. The
            // existing mapping's destination now matches SAPPATH and keeps its source, so the
            // insert merges with it instead of adding a second one. The first argument BC becomes
            // the source {BC} of the SAPBARC mapping.
            rule.InsertSAPMetaMappings("BC", "4X", "AROBJ");
            Assert.Equal(10, rule.MetaMappings.Count);
            Assert.Equal("{BC}", rule.MetaMappings.Single(m => m.Destination == "SAPBARC").Source);
            Assert.Equal("'kept'", rule.MetaMappings.Single(m => m.Destination == "SAPPATH").Source);

            string dir = TestDir.Create();
            ImportRulesDefFile file = BuildRules();
            // Saving gives the file a location, and both data folder paths checked below are built
            // from it.
            file.Save(Path.Combine(dir, "importrule-a.xml"));
            ImportRule saved = file.ImportRules[0];
            string dataDir = saved.GetDataDir();
            // The rule's data folder nests inside the file's folder and is named Rule_ plus the
            // rule Guid in upper-case format N.
            Assert.Equal(Path.Combine(file.GetDataDir(), "Rule_" + saved.Guid.ToString("N").ToUpper()), dataDir);

            string sample = Path.Combine(dir, "sample.pdf");
            File.WriteAllText(sample, "pdf");
            // The cache belongs to the rule's data folder. Saving copies each simulation file
            // there as its Guid plus the original extension and writes simfiles.xml beside the
            // copies.
            ServerConfigCache cache = saved.GetConfigCache();
            var simFile = new XMLSimulationFile { FileName = sample };
            cache.XMLSimulationFiles.Add(simFile);
            cache.Save();
            Assert.Equal("pdf", File.ReadAllText(Path.Combine(dataDir, simFile.Guid + ".pdf")));
            ServerConfigCache reloaded = ServerConfigCache.FromFile(Path.Combine(dataDir, "simfiles.xml"));
            // After a save and a reload, the simulation file no longer counts as new.
            Assert.False(reloaded.XMLSimulationFiles.GetByGuid(simFile.Guid).IsNewFile);
            File.WriteAllText(Path.Combine(dataDir, "broken.xml"), "not xml");
            // A cache file that is not valid XML loads as an empty cache instead of throwing.
            Assert.Empty(ServerConfigCache.FromFile(Path.Combine(dataDir, "broken.xml")).XMLSimulationFiles);
            Assert.Same(cache.XMLSimulationFiles, cache.XMLSimulationFiles.AddNew().Parent);

            // OnValidate returns true, raises Version by exactly one and sets ModifiedBy to the
            // current Windows user name.
            long version = saved.Version;
            Assert.True(saved.OnValidate());
            Assert.Equal(version + 1, saved.Version);
            Assert.Equal(Environment.UserName, saved.ModifiedBy);

            var structures = new StructureCollection();
            structures.Add(new Structure { new Element { Value = "A" }, new Element { Value = "B" } });
            structures.Add(new Structure { new Element { Value = "A" }, new Element { Value = "C" } });
            // Two paths that share their first element A merge into one root with the children B
            // and C, in insertion order.
            StructureTree tree = structures.FillStructureTree(new StructureTree());
            Element a = tree.Single();
            Assert.Equal(new[] { "B", "C" }, a.Children.Select(e => e.Value));
            // Each path ends in an added leaf. The leaf under B is typed Document and the leaf
            // under C is typed Reference, so only the first path ends in a document; HasDocument
            // then holds for the tree.
            Assert.Equal(ElementType.Document, a.Children[0].Children.Single().Type);
            Assert.Equal(ElementType.Reference, a.Children[1].Children.Single().Type);
            Assert.True(tree.HasDocument());
        }

        [Fact]
        public void SimulationValuesAndBusinessObjectRegistry()
        {
            var props = new SimulationPropertyCollection();
            props.Set("Date", "20240131");
            // Set matches names without regard to case, so the lower-case date adds no second
            // entry.
            props.Set("date", "31.01.2024");
            Assert.Single(props);
            props[0].Type = SimulationPropertyType.DateTime;
            // The stored text is read back as a DateTime once the property's Type is set.
            Assert.Equal(new DateTime(2024, 1, 31), props[0].GetNativeValue());
            props.Set("Amount", "1,5");
            props[1].Type = SimulationPropertyType.Decimal;
            // With the de-DE culture the comma is the decimal separator, so 1,5 parses to 1.5m.
            props[1].CultureId = "de-DE";
            Assert.Equal(1.5m, props[1].GetNativeValue());
            props.Set("Bad", "garbage");
            props[2].Type = SimulationPropertyType.DateTime;
            // A value that cannot be parsed as its Type comes back as the raw string instead of
            // throwing.
            Assert.Equal("garbage", props[2].GetNativeValue());

            ImportRule rule = BuildRules().ImportRules[0];
            rule.BusinessObjects[0].Properties.Add(new BusinessObjectProperty { Name = "City" });
            // RefreshAllProperties runs after City has been added, so AllProperties picks it up,
            // listed after CustomerNo in the object's order.
            rule.BusinessObjectRegistry.RefreshAllProperties();
            Assert.Equal(new[] { "CustomerNo", "City" }, rule.BusinessObjectRegistry.AllProperties.Select(p => p.Name));

            // Sorting puts a property without a Rank first, then goes by rising Rank: none, a, b.
            // The holders are built in reverse order and are expected to sort the same way by
            // their Property.
            var ranked = new System.Collections.Generic.List<BusinessObjectProperty> { new BusinessObjectProperty { Name = "b", Rank = 2 }, new BusinessObjectProperty { Name = "none" }, new BusinessObjectProperty { Name = "a", Rank = 1 } };
            var holders = ranked.Select(p => new BusinessPropertyAndMappingHolder { Property = p }).Reverse().ToList();
            ranked.Sort();
            holders.Sort();
            Assert.Equal(new[] { "none", "a", "b" }, ranked.Select(p => p.Name));
            Assert.Equal(new[] { "none", "a", "b" }, holders.Select(h => h.Property.Name));
        }

        [Fact]
        public void ZipUtilsPackAndRestoreATree()
        {
            string src = TestDir.Create();
            Directory.CreateDirectory(Path.Combine(src, "conf", "sub"));
            File.WriteAllText(Path.Combine(src, "conf", "server.xml"), "<configuration/>");
            File.WriteAllText(Path.Combine(src, "conf", "sub", "a.pdf"), "pdf");
            string zip = Path.Combine(TestDir.Create(), "bundle.zip");
            var zipper = new ZipUtils();

            // A null pattern packs the whole tree, with entry paths relative to the second
            // argument, so conf is the only root entry.
            zipper.ProcessDir(src, src, null, SearchOption.AllDirectories, zip);
            Assert.Equal(new[] { "conf" }, zipper.GetZipRootDirs(zip));
            // UnzipFile returns the folder it extracted into, and the nested path is restored
            // inside it.
            string target = zipper.UnzipFile(zip);
            Assert.Equal("pdf", File.ReadAllText(Path.Combine(target, "conf", "sub", "a.pdf")));

            // nothing to pack, or the zip written to a stream: the existing zip stays; a zip that cannot be created throws
            byte[] packed = File.ReadAllBytes(zip);
            zipper.ProcessDir(src, src, new[] { "*.none" }, SearchOption.AllDirectories, zip);
            var stm = new MemoryStream();
            zipper.ProcessDir(src, src, null, SearchOption.AllDirectories, zip, null, stm);
            Assert.Equal(packed, File.ReadAllBytes(zip));
            // Zip entry names use forward slashes, so the check looks for sub/a.pdf whatever the
            // platform's separator.
            using (var streamed = Ionic.Zip.ZipFile.Read(new MemoryStream(stm.ToArray())))
                Assert.Contains(streamed.Entries, e => e.FileName.EndsWith("sub/a.pdf"));
            Assert.ThrowsAny<Exception>(() => zipper.ProcessDir(src, src, null, SearchOption.AllDirectories, Path.Combine(src, "missing", "x.zip")));

            string flat = Path.Combine(TestDir.Create(), "flat.zip");
            // ProcessFiles stores the listed files at the archive root, without their folders.
            zipper.ProcessFiles(new[] { Path.Combine(src, "conf", "server.xml") }, flat, null);
            Assert.Equal(new[] { "server.xml" }, zipper.GetZipRootDirs(flat));

            string evil = Path.Combine(TestDir.Create(), "evil.zip");
            using (var z = new Ionic.Zip.ZipFile())
            {
                // This entry name steps up out of the extraction folder. UnzipFile is expected to
                // refuse the whole archive with InvalidDataException.
                z.AddEntry("../outside.txt", "x");
                z.Save(evil);
            }
            Assert.Throws<InvalidDataException>(() => zipper.UnzipFile(evil));

            // FilenameMatchesPattern applies a wildcard pattern to a bare file name.
            Assert.True(zipper.FilenameMatchesPattern("a.pdf", "*.pdf"));
            Assert.False(zipper.FilenameMatchesPattern("a.txt", "*.pdf"));
        }
    
        [Fact]
        public void ConfigurationBundleReadsServerConfigRulesAndJsonFiles()
        {
            // The sample folder gets a rule file and a JSON file and is then zipped. A store
            // opened from the zip path, one opened from the zip bytes and one opened on the plain
            // folder must all answer the same.
            string conf = TestDir.CopySample();
            ImportRulesDefFile rules = BuildRules();
            rules.Save(Path.Combine(conf, "importrule-invoices.xml"));
            File.WriteAllText(Path.Combine(conf, "sideBar.json"), "{}");
            string zip = Path.Combine(TestDir.Create(), "bundle.zip");

            ZipConfigStore.Build(conf, zip);

            foreach (ZipConfigStore store in new[] { new ZipConfigStore(zip), new ZipConfigStore(File.ReadAllBytes(zip)), new ZipConfigStore(conf) })
            {
                Assert.Equal(2, store.ServerConfig.ImportDirectories.Count);
                // GetImportRule finds a rule by GlobalName regardless of case (invoicerule finds
                // InvoiceRule) or by its Guid string, and returns null when nothing matches.
                Assert.Equal("Invoice", store.GetImportRule("invoicerule").ShortName);
                Assert.Equal("Invoice", store.GetImportRule(rules.ImportRules[0].Guid.ToString()).ShortName);
                Assert.Null(store.GetImportRule("nothing"));
                // JsonFiles maps each JSON file name to its raw text.
                Assert.Equal("{}", store.JsonFiles["sideBar.json"]);
                // A lower-case business object name yields one hit, which also names the import
                // directory with alias Invoices. Passing Mail as a second argument still finds the
                // object, but with a null ImportDir. Lookup with no arguments returns one result.
                ConfigLookupResult found = store.Lookup("customer").Single();
                Assert.Equal("Customer", found.BusinessObject.Name);
                Assert.Equal("Invoices", found.ImportDir.Alias);
                Assert.Null(store.Lookup("customer", "Mail").Single().ImportDir);
                Assert.Single(store.Lookup());
            }
        }
    }
}
