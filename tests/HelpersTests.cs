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
            Assert.Equal("stamper", PluginDescriptor.FromDirectory(dir).Name);

            File.WriteAllText(Path.Combine(dir, "plugin.xml"), "<plugin><name>Stamp</name><exefilename>stamp.exe</exefilename>" +
                "<parameters><parameter name=\"mode\" value=\"fast\" /><parameter name=\"Color\" value=\"red\" /></parameters></plugin>");
            PluginDescriptor plugin = PluginDescriptor.FromDirectory(dir);

            Assert.Equal("Stamp", plugin.Name);
            Assert.Equal("stamp.exe", plugin.EXEFileName);
            Assert.Equal("red", plugin.Parameters.GetParameter("color").Value);
            Assert.Null(plugin.Parameters.GetParameter("size"));
        }
    
        [Fact]
        public void ListResultsDictionariesAndHtmlCleanUp()
        {
            SimpleListResult result = SimpleListResult.FromJson("{\"result\":[1,\"a\"],\"code\":2,\"detail\":\"d\"}");
            Assert.Equal((ResponseCode)2, result.Code);
            Assert.Equal(2, result.Result.Count);
            Assert.Equal("d", result.Detail);

            var dic = new SimpleDic();
            dic["Key"] = "1";
            dic["KEY"] = "2";
            Assert.Single(dic);
            Assert.Equal("2", dic["key"]);
            Assert.Null(dic["other"]);

            var html = new HtmlAgilityPack.HtmlDocument();
            html.LoadHtml("<div style=\"a\" class=\"x\"><p style=\"b\">t</p><span class=\"y\">u</span></div>");
            Assert.Equal(2, html.RemoveStyleAttributes());
            Assert.Equal(2, html.RemoveClassAttributes());
            Assert.Equal("<div><p>t</p><span>u</span></div>", html.DocumentNode.OuterHtml);
        }
    }
}
