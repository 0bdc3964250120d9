/*
 * Checks the lowest layers: action lookup by Java class name, value validity checks, lib-folder
 * resolution and encrypted secrets. Also supplies TestDir, the helper every test class uses for
 * throwaway folders and the sample home. Because TestDir.CopySample and several tests overwrite
 * static Ftp4EloGlobals paths, the assembly attribute turns off parallel test runs.
 */
using System;
using System.IO;
using System.Reflection;
using Belveza.Ftp4Elo.Configuration;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Belveza.Ftp4Elo.Configuration.Tests
{
    public class FoundationTests
    {
        [Fact]
        public void ActionFactoryFindsActionsByClassNameAndOldClassName()
        {
            Assert.Equal(typeof(FileCleanupAction), ActionFactory.FindByJavaClassName("eu.belveza.ftp4elo.activeimport.file.FileCleanupAction"));
            // An old Java class name still maps to the current action type.
            Assert.Equal(typeof(ExchangeDownloadAction), ActionFactory.FindByJavaClassName("eu.belveza.ftp4elo.activeimport.ews.EWSMailDownloaderAction"));
            Assert.Null(ActionFactory.FindByJavaClassName("eu.belveza.unknown.Action"));

            // The map leads from each legacy name to the current class name.
            var map = ActionFactory.CollectLegacyJavaClassNames();
            Assert.Equal("eu.belveza.ftp4elo.activeimport.exchange.ExchangeDownloadAction", map["eu.belveza.ftp4elo.activeimport.ews.EWSMailDownloaderAction"]);
        }

        [Fact]
        public void ValidityCheckReportsRangeAndConversionErrors()
        {
            var check = new ValidityCheck { Type = ValidityCheckType.Integer, Min = "1", Max = "10" };
            Assert.True(check.PerformCheck("5").Success);
            Assert.Contains("Value exceeds maximum value 10", check.PerformCheck("11").ErrorList);
            Assert.Contains("Value below minimum value 1", check.PerformCheck("0").ErrorList);
            Assert.Contains("Conversion failed", check.PerformCheck("abc").ErrorList);

            var empty = new ValidityCheck { Type = ValidityCheckType.String, AllowEmpty = true };
            // With AllowEmpty set, the <empty> input checked with true is reported as empty.
            Assert.True(empty.PerformCheck("<empty>", true).IsEmpty);

            var regex = new ValidityCheck { Type = ValidityCheckType.RegEx, Formats = new[] { @"^\d{5}$" } };
            Assert.True(regex.PerformCheck("12345").Success);
            Assert.Contains("Regex match failed", regex.PerformCheck("1234").ErrorList);
            // A default check acts like a regex check: this value fails with exactly this one
            // message.
            Assert.Equal(new[] { "Regex match failed" }, new ValidityCheck().PerformCheck("x").ErrorList);
        }

        [Fact]
        public void RuntimePathResolverPicksNewestLibDirectory()
        {
            string wrapper = TestDir.Create();
            Directory.CreateDirectory(Path.Combine(wrapper, "lib_240101"));
            // A suffix after the digits still counts: lib_250301x wins over lib_240101, and
            // "other" is ignored.
            Directory.CreateDirectory(Path.Combine(wrapper, "lib_250301x"));
            Directory.CreateDirectory(Path.Combine(wrapper, "other"));

            Assert.Equal(Path.Combine(wrapper, "lib_250301x"), RuntimePathResolver.ResolveLatestLibDirectory(wrapper));
            // Given a lib folder itself, the resolver still returns the highest-named sibling.
            Assert.Equal(Path.Combine(wrapper, "lib_250301x"), RuntimePathResolver.ResolveLatestLibDirectory(Path.Combine(wrapper, "lib_240101")));
        }

        [Fact]
        public void SecretsAreStoredEncryptedAndReadBackPlain()
        {
            var target = new BackupTarget { Password = "s3cret" };
            // Reads the private backing field to see what is actually stored.
            string stored = (string)typeof(BackupTarget).GetField("m_password", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
            Assert.StartsWith("[Encrypted:", stored);
            Assert.DoesNotContain("s3cret", stored);
            Assert.Equal("s3cret", target.Password);

            // The setter receives an already encrypted value, and the getter still returns plain
            // text.
            var sftp = new SFTPServerSettings { MasterPassword = Belveza.Security.Utils.EncryptPassword("master") };
            Assert.Equal("master", sftp.MasterPassword);
        }
    }

    internal static class TestDir
    {
        public static string Create()
        {
            // GUID names keep folders from different tests and runs apart under one temp root.
            string dir = Path.Combine(Path.GetTempPath(), "ftp4elo-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>Copies the example's sample home into a new folder, makes it the home path and returns its configuration folder.</summary>
        public static string CopySample()
        {
            string home = Create();
            // The sample folder is expected next to the test assembly.
            string source = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample");
            foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            {
                // The +1 drops the separator after the source folder, leaving the relative path.
                string target = Path.Combine(home, file.Substring(source.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            Ftp4EloGlobals.HomePath = home;
            // Collects action types again after the new home is set; the generic action test then
            // finds the sample's Stamp definition through the factory.
            ActionFactory.CollectTypes(true);
            return Path.Combine(home, "res", "conf");
        }
    }
}
