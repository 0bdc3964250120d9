/*
 * Loads saved query texts from a folder and exposes them by name. DataQuery points at one query
 * file and reads its UTF-8 text on every request, so edits show up without reloading; GetVariables
 * runs that text through ExpressionParser to list the variable names it uses. DataQueryManager
 * scans its folder when it is constructed and again on each Refresh, and fills a case-insensitive
 * map from file name (without extension) to DataQuery. Errors in the scan are swallowed, which
 * leaves the map empty or partly filled rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using Belveza.Parsers.Expressions;

namespace Belveza.Ftp4Elo.Configuration
{
    public class DataQuery
    {
        public string FileName { get; set; }
        public string SubPath { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Reads the file again on each call; a missing, empty or unnamed file gives an empty
        /// array, never null.
        /// </summary>
        public string[] GetVariables()
        {
            string query = GetQueryText();
            string[] result = new string[0];
            if (!String.IsNullOrEmpty(query))
            {
                result = ExpressionParser.GetVariableNames(query);
            }
            return result;
        }
        /// <summary>
        /// Returns null when FileName is empty or the file does not exist, and the full text read
        /// as UTF-8 otherwise.
        /// </summary>
        public string GetQueryText()
        {
            string result = null;
            if (!String.IsNullOrEmpty(FileName))
            {
                if (File.Exists(FileName))
                {
                    result = File.ReadAllText(FileName, Encoding.UTF8);
                }
            }
            return result;
        }
        public override string ToString()
        {
            return this.Name;
        }
    }

    public class DataQueryManager
    {
        public DataQueryManager(string queriesPath = null)
        {
            // A null or empty argument falls back to the global queries folder.
            if (String.IsNullOrEmpty(queriesPath)) queriesPath = Ftp4EloGlobals.QueriesPath;
            m_queriesPath = queriesPath;
            // The map is filled here, so callers can use Queries straight after construction.
            Refresh();
        }

        public string QueriesPath
        {
            get { return m_queriesPath; }
        }

        public Dictionary<string, DataQuery> Queries
        {
            get
            {
                return m_queries;
            }
        }

        public void Refresh()
        {
            // Clearing first means a failing scan leaves no stale entries from an earlier Refresh.
            m_queries.Clear();
            try
            {
                if (!String.IsNullOrEmpty(m_queriesPath))
                {
                    if (Directory.Exists(m_queriesPath))
                    {
                        // Only files directly inside the folder are read, so for root "C:\q\" the
                        // trimmed root is "C:\q", each fileDir is "C:\q", and SubPath comes out
                        // empty.
                        string[] queryFiles = Directory.GetFiles(m_queriesPath);
                        foreach (string queryFile in queryFiles)
                        {
                            try
                            {
                                string fileDir = Path.GetDirectoryName(queryFile);
                                DataQuery query = new DataQuery();
                                query.FileName = queryFile;
                                query.Name = Path.GetFileNameWithoutExtension(queryFile);
                                query.SubPath = fileDir.Substring(m_queriesPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar).Length);
                                // Names are compared case-insensitively, so "a.sql" and "A.txt"
                                // collide and only the first file returned by the scan is kept.
                                if (!m_queries.ContainsKey(query.Name)) m_queries.Add(query.Name, query);
                            }
                            catch (Exception) { }
                        }
                    }
                }
            }
            catch (Exception) { }
        }

        private string m_queriesPath = null;
        private Dictionary<string, DataQuery> m_queries = new Dictionary<string, DataQuery>(StringComparer.CurrentCultureIgnoreCase);
    }
}
