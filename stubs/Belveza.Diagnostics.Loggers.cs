// Stand-in for the maker's library Belveza.Diagnostics.Loggers (not obtainable): reads and adjusts the log files
// named by a logback.xml (file appenders) or a log4j.properties file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace Belveza.Diagnostics.Loggers
{
    public static class LogbackUtils
    {
        /// <summary>The file of each file appender, by appender name.</summary>
        public static Dictionary<string, string> GetLoggerFilePaths(string logbackFile)
        {
            var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            var doc = new XmlDocument();
            doc.Load(logbackFile);
            foreach (XmlElement file in doc.SelectNodes("//appender/file"))
                result[((XmlElement)file.ParentNode).GetAttribute("name")] = file.InnerText.Trim();
            return result;
        }

        /// <summary>Moves the files of all file appenders (and their rolling patterns) into logPath.</summary>
        public static void SetLogPath(string logbackFile, string logPath)
        {
            var doc = new XmlDocument();
            doc.PreserveWhitespace = true;
            doc.Load(logbackFile);
            foreach (XmlElement node in doc.SelectNodes("//appender/file | //appender/rollingPolicy/fileNamePattern"))
                node.InnerText = Path.Combine(logPath, Path.GetFileName(node.InnerText.Trim()));
            doc.Save(logbackFile);
        }
    }
}

namespace Belveza.Diagnostics.Loggers.Log4j
{
    public static class Log4jUtils
    {
        /// <summary>The file of the first file appender of a log4j.properties file, or null.</summary>
        public static string GetLogFilePath(string propertiesFile)
        {
            return File.ReadAllLines(propertiesFile)
                .Select(l => l.Trim())
                .Where(l => !l.StartsWith("#") && l.Contains("="))
                .Select(l => new[] { l.Substring(0, l.IndexOf('=')).Trim(), l.Substring(l.IndexOf('=') + 1).Trim() })
                .Where(kv => kv[0].StartsWith("log4j.appender.", StringComparison.OrdinalIgnoreCase) && kv[0].EndsWith(".File", StringComparison.OrdinalIgnoreCase))
                .Select(kv => kv[1])
                .FirstOrDefault();
        }
    }
}
