/*
 * Covers the data side of the configuration: SQL query files and the editor lists built from them,
 * the HTTP data-service client for JSON and SAP XML answers, parameter-set preview, search queries
 * saved in import jobs, and merging of database schemas. DataService is a small local HTTP server
 * that answers every request with one fixed status, content type and body and keeps each request.
 * Tests can therefore check both how the client builds its URL, query string and headers and how
 * it turns the answer into keys and tables. Each server is disposed at the end of its using block,
 * which ends its listener thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Belveza.Ftp4Elo.Configuration;
using Belveza.Ftp4Elo.Configuration.DatabaseSchema;
using Belveza.Ftp4Elo.Configuration.EditorDataSources;
using Xunit;

namespace Belveza.Ftp4Elo.Configuration.Tests
{
    public class DataTests
    {
        [Fact]
        public void QueryFilesAndEditorDataSources()
        {
            string home = TestDir.Create();
            // QueriesPath is derived from HomePath, so the home is set first; the files below are
            // written straight into that folder, which must therefore already exist.
            Ftp4EloGlobals.HomePath = home;
            string queries = Ftp4EloGlobals.QueriesPath;
            // DateStart occurs twice but must be listed once, in order of first appearance.
            File.WriteAllText(Path.Combine(queries, "orders.sql"), "SELECT * FROM orders WHERE changed > {DateStart} AND owner = {Owner} OR {DateStart} IS NULL");
            File.WriteAllText(Path.Combine(queries, "Customers.sql"), "SELECT * FROM customers");

            // A null path makes the manager use the default queries folder.
            var manager = new DataQueryManager(null);
            DataQuery orders = manager.Queries.Values.Single(q => q.FileName.EndsWith("orders.sql"));
            Assert.Equal(new[] { "DateStart", "Owner" }, orders.GetVariables());
            Assert.StartsWith("SELECT * FROM orders", orders.GetQueryText());
            Assert.Empty(manager.Queries.Values.Single(q => q.FileName.EndsWith("Customers.sql")).GetVariables());
            // A path with a trailing separator finds the same two files.
            Assert.Equal(2, new DataQueryManager(queries + Path.DirectorySeparatorChar).Queries.Count);

            var names = new DataQueryDataSource(new object[0]).GetDataObjects().Select(o => o.ToString()).ToArray();
            // Query names are listed sorted case-insensitively.
            Assert.Equal(manager.Queries.Values.Select(q => q.Name).OrderBy(n => n, StringComparer.OrdinalIgnoreCase), names);
            // The argument names the folder to list; an unknown name gives an empty list.
            Assert.Equal(new object[] { "Customers.sql", "orders.sql" }, new FileNameDataSource(new object[] { "Queries" }).GetDataObjects());
            Assert.Empty(new FileNameDataSource(new object[] { "Nothing" }).GetDataObjects());
        }

        /// <summary>Serves one answer per request on 127.0.0.1 and records the requests.</summary>
        private sealed class DataService : IDisposable
        {
            private readonly HttpListener m_listener = new HttpListener();
            public readonly List<HttpListenerRequest> Requests = new List<HttpListenerRequest>();
            public string Url;

            public DataService(int status, string contentType, string body)
            {
                // Tries ports from 18400 upwards; the filter swallows bind failures only below
                // 18450, so a failure on 18450 itself escapes the constructor.
                for (int port = 18400; ; port++)
                {
                    try
                    {
                        Url = "http://127.0.0.1:" + port + "/";
                        // Clear drops the prefix of the failed attempt before the next one is
                        // added.
                        m_listener.Prefixes.Clear();
                        m_listener.Prefixes.Add(Url);
                        m_listener.Start();
                        break;
                    }
                    catch (HttpListenerException) when (port < 18450) { }
                }
                // A background thread does not keep the test process alive after the tests end.
                new Thread(() =>
                {
                    try
                    {
                        while (true)
                        {
                            // GetContext blocks until a request arrives; once Dispose closes the
                            // listener it throws, and the catch below ends the loop.
                            HttpListenerContext ctx = m_listener.GetContext();
                            Requests.Add(ctx.Request);
                            // Every request gets the same answer.
                            byte[] data = Encoding.UTF8.GetBytes(body);
                            ctx.Response.StatusCode = status;
                            ctx.Response.ContentType = contentType;
                            ctx.Response.OutputStream.Write(data, 0, data.Length);
                            ctx.Response.Close();
                        }
                    }
                    catch (Exception) { }
                }) { IsBackground = true }.Start();
            }

            public void Dispose()
            {
                m_listener.Close();
            }
        }

        [Fact]
        public void DataServiceReadsUdsJsonAndSapXmlAnswers()
        {
            var settings = new DataServiceSettings();
            // A parameter named + becomes a path segment rather than a query field, so the request
            // goes to /lookup.
            settings.Parameters.Add(new Parameter { Name = "+", Value = "lookup" });
            // Values are expressions over the metadata; with INVNO=4711 this gives 4711-1.
            settings.Parameters.Add(new Parameter { Name = "id", Value = "Concat({INVNO}, '-1')" });
            // The assert below expects this value Base64-encoded from the system default code
            // page.
            settings.Parameters.Add(new Parameter { Name = "filter", Value = "[a|b]" });
            var meta = new Dictionary<string, string> { { "INVNO", "4711" } };

            using (var service = new DataService(200, "application/json", "{\"data\":[{\"a\":\"1\",\"T::c\":\"x\"},{\"a\":\"2\",\"T::c\":\"y\"}]}"))
            {
                var client = new DataServiceClient(null, null, settings) { BaseURL = service.Url, UserName = "u", Password = "p" };
                DataServiceResult result = client.QueryDataService(meta);

                // {a} takes the first record's value; T::c columns become column c of table T, one
                // row per record.
                Assert.Equal("1", result.Keys["{a}"]);
                Assert.Equal(new[] { "x", "y" }, result.DataSet.Tables["T"].Rows.Cast<System.Data.DataRow>().Select(r => (string)r["c"]));
                HttpListenerRequest request = service.Requests.Single();
                Assert.Equal("/lookup", request.Url.AbsolutePath);
                Assert.Equal("4711-1", request.QueryString["id"]);
                Assert.Equal(Convert.ToBase64String(Encoding.Default.GetBytes("[a|b]")), request.QueryString["filter"]);
                Assert.Equal("Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes("u:p")), request.Headers["Authorization"]);
            }

            // no matching data, a plain object without a data path, and a data path to one object with table columns
            foreach (string answer in new[] { "[]", "{\"a\":\"1\"}", "{\"data\":{\"a\":\"1\",\"T::c\":\"x\"}}" })
                using (var service = new DataService(200, "application/json", answer))
                {
                    // The data path is set only for the answer that wraps its object in data.
                    settings.DataPath = answer.Contains("data") ? "data" : null;
                    DataServiceResult result = new DataServiceClient(null, null, settings) { BaseURL = service.Url }.QueryDataService(meta);
                    // An empty array gives no keys; both object answers give {a}=1.
                    Assert.Equal(answer == "[]" ? null : "1", result.Keys.ContainsKey("{a}") ? result.Keys["{a}"] : null);
                    Assert.Equal(answer.Contains("T::c") ? 1 : 0, result.DataSet.Tables.Count);
                }

            settings.ServiceType = DataServiceType.SAPIdxConnector;
            // With this parameter at 2, table values lose their leading zeros (0010 becomes 10)
            // and the originals are kept in POS_ORI.
            settings.Parameters.Add(new Parameter { Name = "sap_truncate_leading_zeros", Value = "2" });
            using (var service = new DataService(200, "text/xml", "<RESULT><OUTPUT><DocumentIndexField><NAME>Acme</NAME></DocumentIndexField></OUTPUT>" +
                "<TABLES><ITEMS><item><POS>0010</POS></item><item><POS>0020</POS></item></ITEMS></TABLES></RESULT>"))
            {
                DataServiceResult result = new DataServiceClient(null, null, settings) { BaseURL = service.Url }.QueryDataService(meta);

                // OUTPUT fields become keys named after parent and field, e.g.
                // {DocumentIndexField.NAME}.
                Assert.Equal("Acme", result.Keys["{DocumentIndexField.NAME}"]);
                System.Data.DataTable items = result.DataSet.Tables["ITEMS"];
                Assert.Equal(new[] { "10", "20" }, items.Rows.Cast<System.Data.DataRow>().Select(r => (string)r["POS"]));
                Assert.Equal("0010", items.Rows[0]["POS_ORI"]);
                // The SAP connector requests XML through an added sap_type parameter.
                Assert.Equal("xml", service.Requests.Single().QueryString["sap_type"]);
            }

            // Naming a field limits the truncation to that field: MATNR loses its zeros, POS keeps
            // them.
            settings.Parameters.GetParameter("sap_truncate_leading_zeros").Value = "MATNR";
            using (var service = new DataService(200, "text/xml", "<RESULT><OUTPUT><DocumentIndexField><MATNR>000000000000004711</MATNR><POS>0010</POS></DocumentIndexField></OUTPUT></RESULT>"))
            {
                DataServiceResult result = new DataServiceClient(null, null, settings) { BaseURL = service.Url }.QueryDataService(meta);

                Assert.Equal("4711", result.Keys["{DocumentIndexField.MATNR}"]);
                Assert.Equal("0010", result.Keys["{DocumentIndexField.POS}"]);
            }

            using (var service = new DataService(500, "text/plain", "boom"))
            {
                // An HTTP error is not turned into a result; the WebException still carries the
                // 500 response.
                var error = Assert.Throws<WebException>(() => new DataServiceClient(null, null, settings) { BaseURL = service.Url }.QueryDataService(meta));
                Assert.Equal(HttpStatusCode.InternalServerError, ((HttpWebResponse)error.Response).StatusCode);
            }
            // Settings without a base URL fail with a plain Exception; Assert.Throws requires
            // exactly that type.
            Assert.Throws<Exception>(() => new DataServiceClient(null, null, new DataServiceSettings()).QueryDataService(meta));
        }

        [Fact]
        public void PreviewPicksTheFirstCompleteParameterSet()
        {
            // Parameters are grouped into named sets; each set here has one required value.
            var settings = new DataServiceSettings();
            settings.Parameters.Add(new Parameter { Name = "order", Value = "Concat({ORDERNO})", ParameterSetName = "A", Required = true });
            settings.Parameters.Add(new Parameter { Name = "id", Value = "Concat({INVNO})", ParameterSetName = "B", Required = true });
            var client = new DataServiceClient(null, null, settings) { BaseURL = "http://localhost/" };

            // Only INVNO is known, so set A, which needs ORDERNO, is incomplete and B is chosen.
            var set = client.PreviewParameterSet(new Dictionary<string, string> { { "INVNO", "4711" } });

            Assert.Equal("B", set.Name);
            Assert.Equal("4711", set.QueryString["id"]);
        }

        [Fact]
        public void SearchQueryRoundTripsInsideAnImportJob()
        {
            string conf = TestDir.CopySample();
            string file = Path.Combine(conf, "server.xml");
            ServerConfig config = ServerConfig.FromFile(file);
            // A search query with a mask and one metadata filter is appended to the first job and
            // written back to server.xml.
            var action = new AutomationServiceAction();
            action.SearchQuery.Name = "Open invoices";
            action.SearchQuery.MaskName = "Invoice";
            action.SearchQuery.Metadata.Add(new Belveza.ECM.Formats.Xml.XMLMetaKey { Name = "STATUS", Value = "open" });
            config.ImportDirectories[0].Actions.Add(action);
            config.Save(file);

            // Reloading from disk shows the search query is written and read back, not just kept
            // in memory.
            var loaded = (AutomationServiceAction)ServerConfig.FromFile(file).ImportDirectories[0].Actions.Last();
            Assert.Equal("Invoice", loaded.SearchQuery.MaskName);
            Assert.Equal("open", loaded.SearchQuery.Metadata.Single(k => k.Name == "STATUS").Value);
        }

        [Fact]
        public void SchemaOverwriteReplacesTablesByNameAndTakesTheTypes()
        {
            string dir = TestDir.Create();
            // Schema a has T1, T2 and type int; b has t2 in lower case, T3 and type varchar.
            File.WriteAllText(Path.Combine(dir, "a.xml"), "<schema><tables><table><name>T1</name></table><table><name>T2</name></table></tables><sqltypes><sqltype><name>int</name></sqltype></sqltypes></schema>");
            File.WriteAllText(Path.Combine(dir, "b.xml"), "<schema><tables><table><name>t2</name></table><table><name>T3</name></table></tables><sqltypes><sqltype><name>varchar</name></sqltype></sqltypes></schema>");

            Schema schema = Schema.FromFile(Path.Combine(dir, "a.xml"));
            schema.OverwriteWith(Schema.FromFile(Path.Combine(dir, "b.xml")));

            // t2 replaces T2 in place, so names match case-insensitively and order is kept; T3 is
            // appended.
            Assert.Equal(new[] { "T1", "t2", "T3" }, schema.Tables.Select(t => t.Name));
            // SQL types are taken from b as a whole, not merged.
            Assert.Equal(new[] { "varchar" }, schema.SQLTypes.Select(t => t.Name));
            // Overwriting with an empty schema leaves the tables untouched.
            schema.OverwriteWith(new Schema());
            Assert.Equal(3, schema.Tables.Count);
        }
    }
}
