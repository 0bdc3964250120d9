using System.IO;
using System.Linq;
using Belveza.Ftp4Elo.Configuration;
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
            Assert.Equal("stamper", PluginDescriptor.FromDirectory(dir).Name);

            File.WriteAllText(Path.Combine(dir, "plugin.xml"), "<plugin><name>Stamp</name><exefilename>stamp.exe</exefilename>" +
                "<parameters><parameter name=\"mode\" value=\"fast\" /><parameter name=\"Color\" value=\"red\" /></parameters></plugin>");
            PluginDescriptor plugin = PluginDescriptor.FromDirectory(dir);

            Assert.Equal("Stamp", plugin.Name);
            Assert.Equal("stamp.exe", plugin.EXEFileName);
            Assert.Equal("red", plugin.Parameters.GetParameter("color").Value);
            Assert.Null(plugin.Parameters.GetParameter("size"));
        }
    }
}
