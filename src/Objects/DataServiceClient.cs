/*
 * Queries an HTTP data service and turns its answer into a DataServiceResult: a flat dictionary of
 * "{name}" keys plus a DataSet of tables. QueryDataService chooses the path from the configured
 * service type: the UDS path parses a JSON response, and the SAPIdxConnector path asks for XML and
 * walks it recursively with harvestElement. Both paths go through queryDataRaw, which gets the
 * base URL from getBaseURL, builds the query string from the configured parameters by evaluating
 * them against the caller's meta keys, adds Basic authentication and downloads the response.
 * getBaseURL can fill in credentials and add request parameters from an SAP repository, so it has
 * to run before the request is built. PreviewParameterSet compiles the same parameters into a
 * CompiledParameterSet without sending anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.IO;
using System.Xml;
using System.Collections.Specialized;
using Belveza.Parsers.Expressions;
using System.Data;
using Newtonsoft.Json.Linq;

namespace Belveza.Ftp4Elo.Configuration
{
    public class DataServiceClient
    {
        /// <summary>
        /// Settings passed in win over importRule.DataServiceSettings; when settings is null,
        /// importRule must be given.
        /// </summary>
        public DataServiceClient(ImportRule importRule = null, Action importAction = null, DataServiceSettings settings = null)
        {
            if (settings != null) m_settings = settings; else m_settings = importRule.DataServiceSettings;
            m_importAction = importAction;
            m_importRule = importRule;
        }
        /// <summary>
        /// Resolves the URL in this order: the BaseURL property, then the DataServiceURL of an
        /// XMLImportAction, then for SAPIdxConnector the endpoint of the SAP repository set on
        /// m_importAction.Parent.Parent. A URL set through BaseURL is returned unchanged and adds
        /// no parameters.
        /// </summary>
        private string getBaseURL(Dictionary<string, string> addParameters)
        {
            string baseURL = BaseURL;
            if (String.IsNullOrEmpty(baseURL))
            {
                baseURL = (m_importAction is XMLImportAction) ? ((XMLImportAction)m_importAction).DataServiceURL : null;

                SAPRepository sapRepository = null;
                if (String.IsNullOrEmpty(baseURL))
                {
                    if (m_settings.ServiceType == DataServiceType.SAPIdxConnector && !String.IsNullOrEmpty(m_importAction.Parent.Parent.SAPRepositoryID))
                    {
                        ImportDir dir = m_importAction.Parent.Parent;
                        ServerConfig serverConfig = ServerConfig.GetInstance();
                        string docClassID = dir.SAPRepositoryID;
                        sapRepository = (SAPRepository)serverConfig.Repositories.GetById(docClassID);
                        baseURL = sapRepository.EndPointURL;
                        // Overwrites any user name and password set through the properties, so
                        // repository credentials win once this branch runs.
                        m_userName = sapRepository.HTTPUserName;
                        m_password = sapRepository.HTTPPassword;
                    }
                }

                if (String.IsNullOrEmpty(baseURL))
                {
                    throw new Exception("Data service base URL invalid or not defined");
                }

                if (sapRepository != null)
                {
                    if (!baseURL.EndsWith("?")) {
                        if (!baseURL.EndsWith("/")) {  // Manually append if User defined base URL did not end with a slash
                            baseURL += "/";
                        }
                        baseURL += "idx/call";
                        addParameters.Add("sap_index", sapRepository.AliasName);
                    }
                }
            }
            return baseURL;
        }

        /// <summary>
        /// Any service type other than the two handled ones throws.
        /// </summary>
        public DataServiceResult QueryDataService(Dictionary<string,string> metaKeys, string paramSetName = null)
        {
            if (m_settings.ServiceType == DataServiceType.UDS) return queryDataServiceUDS(metaKeys, paramSetName);
            else if (m_settings.ServiceType == DataServiceType.SAPIdxConnector) return queryDataServiceSAPIdxConnector(metaKeys, paramSetName);
            else throw new Exception("Invalid data service type");
        }

        /// <summary>
        /// Builds one CompiledParameterSet per distinct parameter set name and returns the first
        /// that has no missing required values, or the first set when all of them lack something.
        /// Nothing is sent.
        /// </summary>
        public CompiledParameterSet PreviewParameterSet(Dictionary<string, string> metaKeys)
        {
            List<CompiledParameterSet> urls = new List<CompiledParameterSet>();
            Dictionary<string, string> paramReplacements = new Dictionary<string, string>(), addParameters = new Dictionary<string, string>();
            // A null replacement makes the loop below skip these parameters, so they never show up
            // in the compiled sets.
            paramReplacements.Add("sap_type", null);
            paramReplacements.Add("sap_index", null);
            addParameters.Add("sap_type", "xml");
            string baseURL = getBaseURL(addParameters);
            ExpressionDictionary expressionDictionary = new ExpressionDictionary();    // must be re-instantiated for each parameters set. getBaseURL can alter the dictionary!
            ExpressionParser expressionParser = new ExpressionParser();
            string paramBasedURL = baseURL;

            foreach (string key in metaKeys.Keys)
            {
                expressionDictionary.Add(key, metaKeys[key]);
            }

            List<string> paramSetNames;
            // Set names are sorted and then deduplicated: names "B", "A", "B" plus one unnamed
            // parameter give ["A", "B"]. Deduplication is case-sensitive although matching below
            // ignores case.
            var groupedSetNames = from i in m_settings.Parameters where !String.IsNullOrEmpty(i.ParameterSetName) select i.ParameterSetName;
            var distinctSetNames = from i in groupedSetNames.OrderBy(i => i) select i;
            var uniqueSetNames = from i in distinctSetNames.Distinct() select i;
            paramSetNames = uniqueSetNames.ToList();
            if (paramSetNames.Count == 0)
            {
                // With no named sets, a single "*" set is compiled; every parameter has an empty
                // set name then, so all of them are included.
                paramSetNames.Add("*");
            }

            foreach (string paramSetName in paramSetNames)
            {
                CompiledParameterSet pSet = new CompiledParameterSet();
                // Parameters without a set name belong to every set.
                var activeParameters = from i in m_settings.Parameters where (String.IsNullOrEmpty(i.ParameterSetName) || String.Compare(i.ParameterSetName, paramSetName, true) == 0) select i;
                foreach (Parameter parameter in activeParameters)
                {
                    string paramValue = null;
                    if (paramReplacements != null && paramReplacements.ContainsKey(parameter.Name))
                    {
                        paramValue = paramReplacements[parameter.Name];
                        if (paramValue == null)
                        {
                            continue;
                        }
                    }
                    else
                    {
                        // Expressions are evaluated against the meta keys; other values are used
                        // literally.
                        if (ExpressionParser.IsExpression(parameter.Value)) paramValue = Convert.ToString(expressionParser.Eval(parameter.Value, expressionDictionary));
                        else paramValue = parameter.Value;
                    }

                    if (parameter.Name.CompareTo("+") == 0)
                    {
                        if (!paramBasedURL.EndsWith("/"))
                            paramBasedURL += "/";
                        paramBasedURL += paramValue;
                    }
                    else
                    {
                        // A required parameter with no value is listed as missing but still added,
                        // with its empty value, to the query string.
                        if (parameter.Required && String.IsNullOrEmpty(paramValue))
                        {
                                pSet.MissingParameters.Add(parameter.Name);
                        }
                        pSet.QueryString.Add(parameter.Name, paramValue);
                    }
                }
                pSet.Name = paramSetName;
                pSet.URL = paramBasedURL;
                // Resetting to the base URL keeps one set's "+" segments from carrying over into
                // the next set.
                paramBasedURL = baseURL;
                urls.Add(pSet);
            }

            CompiledParameterSet firstSetWithoutMissing = urls.FirstOrDefault(i => i.MissingParameters.Count == 0);
            if (firstSetWithoutMissing == null)
            {
                firstSetWithoutMissing = urls[0];
            }
            return firstSetWithoutMissing;
        }

        /// <summary>
        /// Sends one GET request and returns the body decoded as UTF-8; the URL used is also
        /// written to res.QueryUrl.
        /// </summary>
        private string queryDataRaw(
            Dictionary<string,string> metaKeys, 
            Dictionary<string, string> paramReplacements, 
            Dictionary<string, string> addParameters,
            DataServiceResult res,
            string paramSetName = null)
        {
            // getBaseURL may add entries, so it needs a dictionary even when the caller passes
            // none.
            if (addParameters == null) addParameters = new Dictionary<string, string>();
            string baseURL = getBaseURL(addParameters);
            ExpressionDictionary expressionDictionary = new ExpressionDictionary();    // must be re-instantiated for each parameters set. getBaseURL can alter the dictionary!
            ExpressionParser expressionParser = new ExpressionParser();

            foreach (string key in metaKeys.Keys)
            {
                expressionDictionary.Add(key, metaKeys[key]);
            }

            

            using (WebClient web = new WebClient())
            {
                string paramBasedURL = baseURL;

                // Defaulting to meta-keys as parameters if no parameter set is defined
                if (m_settings.Parameters.Count == 0)
                {
                    foreach (KeyValuePair<string, string> keyPair in metaKeys)
                    {
                        web.QueryString.Add(keyPair.Key, keyPair.Value);
                    }
                }
                else
                {
                    IList<Parameter> useParams = m_settings.Parameters;
                    // A null, empty or "*" set name sends every parameter, including those of all
                    // named sets; any other name keeps unnamed parameters plus those of that set.
                    if (!String.IsNullOrEmpty(paramSetName) && String.Compare(paramSetName, "*") != 0)
                    {
                        useParams = (from i in useParams where (String.IsNullOrEmpty(i.ParameterSetName) || String.Compare(i.ParameterSetName, paramSetName, true) == 0) select i).ToList();
                    }
                    foreach (Parameter parameter in useParams)
                    {
                       
                        string paramValue = null;
                        if (paramReplacements != null && paramReplacements.ContainsKey(parameter.Name))
                        {
                            paramValue = paramReplacements[parameter.Name];
                            if (paramValue == null)
                            {
                                continue;
                            }
                        }
                        else
                        {
                            if (ExpressionParser.IsExpression(parameter.Value)) paramValue = Convert.ToString(expressionParser.Eval(parameter.Value, expressionDictionary));
                            else paramValue = parameter.Value;
                        }

                        if (parameter.Name.CompareTo("+") == 0)
                        {
                            if (!paramBasedURL.EndsWith("/"))
                                paramBasedURL += "/";
                            paramBasedURL += paramValue;
                        }
                        else
                        {
                            // Values that contain '[', ']' or '|' are sent as Base64 of their
                            // bytes in the process default encoding; for example "a|b" is sent as
                            // "YXxi".
                            if (!String.IsNullOrEmpty(paramValue) && (paramValue.Contains("[") || paramValue.Contains("]") || paramValue.Contains("|")))
                                paramValue = Convert.ToBase64String(Encoding.Default.GetBytes(paramValue));

                            // Empty values are left out of the request, whereas the preview keeps
                            // them and marks required ones as missing.
                            if (String.IsNullOrEmpty(paramValue))
                            {
                                continue;
                            }
                            web.QueryString.Add(parameter.Name, paramValue);
                        }
                    }


                }

                if (addParameters != null)
                {
                    foreach (var addParam in addParameters)
                    {
                        // WebClient.QueryString is a NameValueCollection, so adding a key that is
                        // already there joins both values with a comma instead of replacing the
                        // first one.
                        web.QueryString.Add(addParam.Key, addParam.Value);
                    }
                }


                // The tick count makes the request URL differ from one call to the next.
                web.QueryString.Add("rnd", Environment.TickCount.ToString());

                if (!String.IsNullOrEmpty(m_userName))
                {
                    // The header carries "user:password" in Base64 of its ASCII bytes; a null
                    // password becomes an empty string in the concatenation.
                    string authInfo = Convert.ToBase64String(Encoding.ASCII.GetBytes(m_userName + ":" + m_password));
                    web.Headers[HttpRequestHeader.Authorization] = string.Format("Basic {0}", authInfo);
                }

                // A URL whose last characters are "null" is rejected before any request is sent.
                if (paramBasedURL.EndsWith("null")) throw new Exception("Invalid URL " + paramBasedURL);

                // QueryUrl holds only the base URL plus "+" segments; WebClient adds the query
                // string when it downloads.
                res.QueryUrl = paramBasedURL;
                return Encoding.UTF8.GetString(web.DownloadData(paramBasedURL));
            }
        }

        /// <summary>
        /// Walks an element recursively. Each text node becomes a key, "{path}" outside tables or
        /// "{table::column}" inside them, and in table mode it also fills a cell of the current
        /// DataRow. Later values for the same key overwrite earlier ones.
        /// </summary>
        private void harvestElement(
            string path, XmlElement parentElement, 
            DataServiceResult keys, 
            bool isTable, 
            System.Data.DataTable table, 
            System.Data.DataRow row, 
            bool truncateLeadingZeros = false,
            Dictionary<string, string> truncateLeadingZeroFields = null)
        {
            foreach (XmlNode childNode in parentElement.ChildNodes)
            {
                System.Data.DataRow useRow = row;
                // Called with no row but with a table, each child of the table element gets a new
                // row, and the recursion passes that row down so all nested values of one child
                // fill the same row.
                if (useRow == null && table != null)
                {
                    useRow = table.NewRow();
                    table.Rows.Add(useRow);
                }

                if (childNode.NodeType == XmlNodeType.Text)  // This is a child node carrying the value itself 
                {
                    string key = "{";
                    string keyColumn = "";
                    string value = childNode.Value;
                    string originalValue = null;
                    bool isTruncated = false;
                    if (!string.IsNullOrEmpty(value))
                    {
                        if (truncateLeadingZeros || (truncateLeadingZeroFields != null && truncateLeadingZeroFields.Count > 0))
                        {
                            // Truncation applies when the global flag is set or the parent
                            // element's name is listed; only numeric text loses its leading zeros,
                            // so "000123" becomes "123" and the original is kept.
                            isTruncated = 
                                truncateLeadingZeroFields.ContainsKey(parentElement.Name) ||
                                truncateLeadingZeros;
                            if (ExpressionUtils.IsNumeric(value))
                            {
                                if (isTruncated)
                                {
                                    originalValue = value;
                                    value = ExpressionUtils.TrimStart(value, new char[] { '0' });
                                }
                            }
                        }
                    }
                    if (isTable)
                    {
                        string[] splPath = path.Split('.');  // Path contains the full element path including data set node with index. Remove the root node and the index to get the actual column name
                        // Path "ITEMS.item.MATNR" splits into ["ITEMS","item","MATNR"], giving
                        // column "MATNR" and key "{ITEMS::MATNR}"; deeper nesting yields dotted
                        // column names such as "A.B".
                        keyColumn = string.Join(".", splPath, 2, splPath.Length - 2);
                        key += splPath[0] + "::";   // Table name i.e(idxKeyFields, DocumentIndexField)
                        key += keyColumn;
                        if (table != null && useRow != null)
                        {
                            DataColumn c = table.Columns[keyColumn];
                            if (c == null)
                            {
                                table.Columns.Add(keyColumn, typeof(string));
                            }
                            if (isTruncated)
                            {
                                // The "_ORI" column is filled for every truncated field; when the
                                // value was not numeric, the unchanged value is stored there as
                                // well.
                                string oriColName = keyColumn + "_ORI";
                                DataColumn oriCol = table.Columns[oriColName];
                                if (oriCol == null) table.Columns.Add(oriColName, typeof(string));
                                if (!string.IsNullOrEmpty(originalValue)) useRow[oriColName] = originalValue;
                                else useRow[oriColName] = value;
                            }
                            useRow[keyColumn] = value;
                        }                            
                    }
                    else
                    {
                        key += path;    // Path contains the full (path)+(node name) ex: RESULT.RECORD.<node name>
                    }
                    key += "}";
                    // For tables the key ends up holding the value from the last row that had that
                    // column.
                    if (!keys.Keys.ContainsKey(key))
                    {
                        keys.Keys.Add(key, value);  // Adding the current element node value with its path in the Result dictionary so its can be used as a variable
                    }
                    else
                    {
                        keys.Keys[key] = value;
                    }
                }
                else if (childNode.NodeType == XmlNodeType.Element)
                {
                    // LocalName drops any namespace prefix from the path.
                    string currentPath = path + "." + childNode.LocalName;
                    harvestElement(currentPath, (XmlElement)childNode, keys, isTable, table, useRow, truncateLeadingZeros, truncateLeadingZeroFields);
                }
            }
        }


        /// <summary>
        /// Asks for XML and reads two sections below the root: OUTPUT gives only flat keys, and
        /// each child of TABLES becomes a DataTable. Dictionary specifiers can then turn name/value
        /// rows into extra keys.
        /// </summary>
        private DataServiceResult queryDataServiceSAPIdxConnector(Dictionary<string, string> metaKeys, string paramSetName = null)
        {
            DataServiceResult dataSvcResult = new DataServiceResult();
            Dictionary<string, string> paramReplacements = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase),
                addParams = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
            bool truncateLeadingZeros = false;
            Dictionary<string, string> truncateLeadingZeroFields = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);

            // A value of exactly "2" turns truncation on for every field; any other value is a
            // comma-separated list of element names, such as "MATNR,KUNNR".
            Parameter truncateParam = m_settings.Parameters.GetParameter("sap_truncate_leading_zeros");
            if (truncateParam != null)
            {
                if (String.Compare(truncateParam.Value, "2") == 0)
                {
                    truncateLeadingZeros = true;
                }
                else
                {
                    string[] fields = truncateParam.Value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string field in fields)
                    {
                        truncateLeadingZeroFields[field] = field;
                    }
                }
            }
            
            // A null replacement makes queryDataRaw skip configured sap_type and sap_index
            // parameters, so the comma-joining of NameValueCollection does not merge them with the
            // values from addParams and getBaseURL.
            paramReplacements.Add("sap_type", null);
            paramReplacements.Add("sap_index", null);

            addParams.Add("sap_type", "xml");

            string xmlData = queryDataRaw(metaKeys, paramReplacements, addParams, dataSvcResult, paramSetName);

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xmlData);

            XmlElement svRoot = doc.DocumentElement;

            // Both sections are looked up as direct children of the root element; a missing one is
            // null and is skipped.
            XmlElement output = (XmlElement)svRoot.SelectSingleNode("OUTPUT");
            XmlElement tables = (XmlElement)svRoot.SelectSingleNode("TABLES");
            
            bool isTable = false;
            // isTable is still false on the first pass (OUTPUT) and becomes true at the end of it,
            // so only TABLES children create tables.
            foreach (XmlElement rootNode in new XmlElement[] { output, tables })  // Both parsed nodes are processed by harvestElement as <OUTPUT> was a table too before.
            {
                if (rootNode != null)
                {
                    List<string> parsedTables = new List<string>();
                    foreach (Object harvestNode in rootNode.ChildNodes)    // Walk all child nodes. Usually DocumentIndexField for OUTPUT and the data sets for TABLES
                    {
                        if (harvestNode is XmlElement)
                        {
                            XmlElement elHarvestNode = (XmlElement)harvestNode;
                        
                            // Sibling elements with the same name are harvested once; only the
                            // first occurrence is read.
                            if (parsedTables.Contains(elHarvestNode.LocalName))
                            {
                                continue;
                            }
                            DataTable table = null;
                            if (isTable)
                            {
                                table = new DataTable(elHarvestNode.LocalName);
                                dataSvcResult.DataSet.Tables.Add(table);
                            }
                            harvestElement(elHarvestNode.LocalName, elHarvestNode, dataSvcResult, isTable, table, null, truncateLeadingZeros, truncateLeadingZeroFields);  // isTable will be true its a table element
                            parsedTables.Add(elHarvestNode.LocalName);
                        }
                    }
                }
                isTable = true;
            }
            // Each specifier maps rows of a table to keys: a row with NAME "COLOR" and VALUE "red"
            // sets "{COLOR}" to "red", overwriting any harvested value. Tables that are not
            // present are skipped.
            if (m_settings.DictionarySpecifiers != null && m_settings.DictionarySpecifiers.Count > 0)
            {
                foreach (DictionarySpecifier dictSpecifiers in m_settings.DictionarySpecifiers)
                {
                    DataTable table = dataSvcResult.DataSet.Tables[dictSpecifiers.TableName];
                    if (table == null) continue;
                    DataColumn nameCol = table.Columns[dictSpecifiers.NameField];
                    DataColumn valueCol = table.Columns[dictSpecifiers.ValueField];
                    foreach (DataRow dRow in table.Rows)
                    {
                        object keyObj = dRow[nameCol.ColumnName];
                        string value = System.Convert.ToString(dRow[valueCol.ColumnName]);
                        dataSvcResult.Keys["{" + (keyObj == null ? null : keyObj.ToString()) + "}"] = value;
                    }
                }
            }

            return dataSvcResult;
        }


        /// <summary>
        /// Parses a JSON response. An optional DataPath picks the record or array; the first record
        /// gives the flat keys, and "table::column" properties fill DataTables from every record.
        /// </summary>
        private DataServiceResult queryDataServiceUDS(Dictionary<string, string> metaKeys, string paramSetName = null)
        {
            DataServiceResult dataSvcResult = new DataServiceResult();
            string jsonString = queryDataRaw(metaKeys, null, null, dataSvcResult, paramSetName);

            JToken document = JToken.Parse(jsonString);
            JObject record = null;
            JArray resultArray = null;

            if (document is JObject && !String.IsNullOrEmpty(m_settings.DataPath))
            {
                JToken node = document;
                string[] dataPath = m_settings.DataPath.Split('/');
                // DataPath segments are separated by '/'. "name[i]" selects item i of an array and
                // "name[]" selects item 0, so "d/results[]" resolves to
                // document["d"]["results"][0].
                for (int pathIdx = 0; pathIdx < dataPath.Length; pathIdx++)
                {
                    string pathNode = dataPath[pathIdx];
                    if (pathNode.EndsWith("]"))
                    {
                        string arrayIndexStr = pathNode.Substring(pathNode.IndexOf("[") + 1, pathNode.IndexOf("]") - pathNode.IndexOf("[") - 1);
                        pathNode = pathNode.Substring(0, pathNode.IndexOf("["));
                        JArray array = (JArray)((JObject)node)[pathNode];
                        if (String.IsNullOrEmpty(arrayIndexStr))
                        {
                            arrayIndexStr = "0";
                        }
                        node = array[Int32.Parse(arrayIndexStr)];
                    }
                    else
                    {
                        node = ((JObject)node)[pathNode];
                    }
                }

                if (node is JObject)
                {
                    record = (JObject)node;
                }
                else if (node is JArray)
                {
                    resultArray = (JArray)node;
                }
                else throw new Exception("Invalid data path " + m_settings.DataPath + " on JSON object");
            }
            else if (document is JArray)
            {
                resultArray = (JArray)document;
            }
            else if (document is JObject)
            {
                record = (JObject)document;
            }

            // For an array only the first element supplies flat keys; an empty array leaves record
            // null and gives no keys.
            if (resultArray != null && resultArray.Count > 0)
            {
                record = (JObject)resultArray[0];
            }

            string tableNodeSep = "::";
            bool includesTables = false;

            foreach (KeyValuePair<string, JToken> recordItem in record ?? new JObject())
            {
                if (recordItem.Key.Contains(tableNodeSep))
                {
                    includesTables = true;
                }
                else dataSvcResult.Keys.Add("{" + recordItem.Key + "}", recordItem.Value.ToString());
            }

            if (includesTables)
            {
                // Runs over every array element, or over the single record wrapped in a new array,
                // so each element adds one row to every table it mentions.
                foreach (JToken token in resultArray ?? new JArray(record))
                {
                    JObject row = (JObject)token;
                    // Keeps one row per table per record, so {"POS::QTY":"1","POS::UNIT":"PC"}
                    // gives a single POS row with QTY 1 and UNIT PC.
                    Dictionary<string, DataRow> rowTables = new Dictionary<string, DataRow>(StringComparer.CurrentCultureIgnoreCase);
                    foreach (KeyValuePair<string, JToken> recordItem in row)
                    {
                        string colKey = recordItem.Key;
                        // Splits only at the first "::", so "A::B::C" becomes table "A" and column
                        // "B::C".
                        string[] keyPath = colKey.Split(new string[] { tableNodeSep }, 2, StringSplitOptions.None);
                        if (keyPath.Length == 2)
                        {
                            string tableName = keyPath[0];
                            DataRow tableRow = null;
                            DataTable table = null;
                            if (!dataSvcResult.DataSet.Tables.Contains(tableName))
                            {
                                table = new DataTable() { TableName = tableName };
                                dataSvcResult.DataSet.Tables.Add(table);
                            }
                            else
                            {
                                table = dataSvcResult.DataSet.Tables[tableName];
                            }
                            if (!table.Columns.Contains(keyPath[1]))
                            {
                                table.Columns.Add(keyPath[1], typeof(string));
                            }

                            if (rowTables.ContainsKey(tableName))
                            {
                                tableRow = rowTables[tableName];
                            }
                            else
                            {
                                tableRow = table.NewRow();
                                table.Rows.Add(tableRow);
                                rowTables[tableName] = tableRow;
                            }
                            tableRow[keyPath[1]] = recordItem.Value.ToString();
                            // Table values are also written as keys, so after several records
                            // "{POS::QTY}" holds the last record's value.
                            dataSvcResult.Keys["{" + colKey + "}"] = recordItem.Value.ToString();
                        }
                    }
                }
            }
            return dataSvcResult;
        }

        /// <summary>
        /// A compiled request for the preview. CompareTo returns only 0 (same URL, same number of
        /// query keys and equal values for this set's keys, with null treated as empty) or -1, so
        /// it tests equality rather than ordering.
        /// </summary>
        public class CompiledParameterSet : IComparable<CompiledParameterSet>
        {
            public string URL;
            public string Name;
            public List<string> MissingParameters = new List<string>();
            public NameValueCollection QueryString = new NameValueCollection();
            public int CompareTo(CompiledParameterSet other)
            {
                int result = 0;

                if (String.Compare(this.URL, other.URL) == 0)
                {
                    if (this.QueryString.Count == other.QueryString.Count)
                    {
                        foreach (var pKey in this.QueryString.AllKeys)
                        {
                            string thisValue = this.QueryString[pKey];
                            string otherValue = other.QueryString[pKey];
                            if (String.IsNullOrEmpty( thisValue)) thisValue = String.Empty;
                            if (String.IsNullOrEmpty(otherValue)) otherValue = String.Empty;
                            if (thisValue.CompareTo(otherValue) != 0)
                            {
                                result = -1;
                                break;
                            }
                        }
                    }
                    else
                        result = -1;
                }
                else
                    result = -1;

                return result;
            }
            public override string ToString()
            {
                return this.Name;
            }
        }

        /// <summary>
        /// When BaseURL is set, getBaseURL returns it directly and no repository lookup or SAP
        /// suffix takes place.
        /// </summary>
        public string BaseURL { get => m_baseURL; set => m_baseURL = value; }
        public string UserName { get => m_userName; set => m_userName = value; }
        public string Password { get => m_password; set => m_password = value; }

        private DataServiceSettings m_settings = null;
        private Action m_importAction = null;
        private ImportRule m_importRule = null;


        private string m_userName = null;
        private string m_password = null;
        private string m_baseURL = null;
    }
    public class DataServiceException : Exception
    {
        public DataServiceException(string message) : base(message)
        {
        }
    }
    /// <summary>
    /// Result of one query: flat "{name}" keys, tables built from the response, and the URL that
    /// was requested.
    /// </summary>
    public class DataServiceResult
    {
        public string QueryUrl { get => m_queryUrl; set => m_queryUrl = value;}
        public Dictionary<string, string> Keys { get => m_keys; }
        public System.Data.DataSet DataSet { get => m_dataSet; }
        /// <summary>
        /// Only table rows count, so a result with flat keys from OUTPUT alone reports no data.
        /// </summary>
        public bool HasData
        {
            get
            {
                bool result = false;
                foreach (DataTable table in DataSet.Tables)
                {
                    if (table.Rows.Count > 0)
                    {
                        result = true;
                        break;
                    }
                }
                return result;
            }
        }
        /// <summary>
        /// Uses the default comparer, so keys differing only in case, such as "{A}" and "{a}", are
        /// separate entries.
        /// </summary>
        private Dictionary<string, string> m_keys = new Dictionary<string, string>();
        private DataSet m_dataSet = new DataSet();
        private string m_queryUrl = null;
    }
}
