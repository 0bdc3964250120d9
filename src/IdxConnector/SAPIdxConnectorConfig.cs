/*
 * Builds a connector configuration held as a Java-style properties file, with each setting exposed
 * as a typed property that reads and writes the file through dynamic member access. FromRepository
 * copies connection settings from an SAPRepository, encrypts its password, and flattens every
 * action into index-prefixed keys. Save then writes the collected values out. Nullable getters
 * return null when a value is absent and otherwise convert the stored value back to bool or int.
 */
using System;
using System.Globalization;
using Belveza.Security;
using Belveza.Runtime.InteropServices.Java.Configuration;

namespace Belveza.Ftp4Elo.Configuration.IdxConnector
{
    public class SAPIdxConnectorConfig
    {
        /// <summary>
        /// rep and rep.Actions must both be non-null, because they are dereferenced without checks.
        /// </summary>
        public static SAPIdxConnectorConfig FromRepository(SAPRepository rep)
        {
            SAPIdxConnectorConfig connectorConfig = new SAPIdxConnectorConfig();
            connectorConfig.SAPMinConnections = rep.MinConnections;
            connectorConfig.SAPMaxConnections = rep.MaxConnections;
            // Only the SAP password is passed through EncryptPassword, so SAPPassword later
            // returns that output rather than the value held in rep.
            connectorConfig.SAPPassword = Belveza.Security.Utils.EncryptPassword(rep.Password);
            connectorConfig.SAPUserName = rep.UserName;
            connectorConfig.SAPHost = rep.Host;
            connectorConfig.SAPClient = rep.Client;
            connectorConfig.SAPSystemID = rep.SystemID;
            connectorConfig.SAPRepository = rep.Repository;
            connectorConfig.SAPLanguage = rep.Language;
            connectorConfig.SimulationDir = rep.SimulationDir;
            // This count matches the index range written below: with three actions it is 3, and
            // the keys run from Action0. to Action2.
            connectorConfig.ActionCount = rep.Actions.Count;

            // The dynamic field is cast back to its concrete type so that SetValue, which takes a
            // key built at run time, can be called directly.
            var propsFile = (JavaPropertiesFile)connectorConfig.m_propsFile;
            int index = 0;

            foreach (var action in rep.Actions)
            {
                string actionPrefix = "Action" + index.ToString() + ".";
                // Each public property of the action's runtime type becomes one key, e.g. a
                // property Mode with value 2 on the second action is stored as Action1.Mode = 2.
                var actionProps = action.GetType().GetProperties();
                foreach (var prop in actionProps)
                {
                    var propVal = prop.GetValue(action, null);
                    // Null-valued properties are skipped, so no key is written for them at all.
                    if (propVal != null)
                    {
                        string propValString = propVal.ToString();
                        propsFile.SetValue(actionPrefix + prop.Name, propValString);
                    }
                }
                index++;
            }

            return connectorConfig;
        }

        private dynamic m_propsFile = new JavaPropertiesFile();
        /// <summary>
        /// A fixed culture is used when bool settings are turned into text, so the written text
        /// does not depend on the machine's culture.
        /// </summary>
        private CultureInfo m_cultureInfo = new CultureInfo("en-US");

        public bool? IndexDownload
        {
            // An absent value yields null; otherwise the stored text, e.g. True, is parsed back
            // with Convert.ToBoolean.
            get { return m_propsFile.IndexDownload != null ? Convert.ToBoolean(m_propsFile.IndexDownload) : (bool?)null; }
            // Assigning null stores null, which the getter then reports as absent.
            set { m_propsFile.IndexDownload = value.HasValue ? Convert.ToString(value.Value, m_cultureInfo) : null; }
        }

        public bool? BarcodeUpload
        {
            get { return m_propsFile.BarcodeUpload != null ? Convert.ToBoolean(m_propsFile.BarcodeUpload) : (bool?)null; }
            set { m_propsFile.BarcodeUpload = value.HasValue ? Convert.ToString(value.Value, m_cultureInfo) : null; }
        }

        public string ELOPassword
        {
            get { return m_propsFile.ELOPassword; }
            set { m_propsFile.ELOPassword = value; }
        }

        public string ELOUserName
        {
            get { return m_propsFile.ELOUserName; }
            set { m_propsFile.ELOUserName = value; }
        }

        public int? ActionCount
        {
            get { return m_propsFile.ActionCount != null ? Convert.ToInt32(m_propsFile.ActionCount) : (int?)null; }
            // The setter stores the int? itself rather than text; the getter's Convert.ToInt32
            // accepts either an int or its text form.
            set { m_propsFile.ActionCount = value; }
        }

        public int? Interval
        {
            get { return m_propsFile.Interval != null ? Convert.ToInt32(m_propsFile.Interval) : (int?)null; }
            set { m_propsFile.Interval = value; }
        }

        public string Name
        {
            get { return m_propsFile.Name; }
            set { m_propsFile.Name = value; }
        }

        public string SAPClient
        {
            get { return m_propsFile.SAPClient; }
            set { m_propsFile.SAPClient = value; }
        }

        public string SAPHost
        {
            get { return m_propsFile.SAPHost; }
            set { m_propsFile.SAPHost = value; }
        }

        public int? SAPMaxConnections
        {
            get { return m_propsFile.SAPMaxConnections != null ? Convert.ToInt32(m_propsFile.SAPMaxConnections) : (int?)null; }
            set { m_propsFile.SAPMaxConnections = value; }
        }

        public int? SAPMinConnections
        {
            get { return m_propsFile.SAPMinConnections != null ? Convert.ToInt32(m_propsFile.SAPMinConnections) : (int?)null; }
            set { m_propsFile.SAPMinConnections = value; }
        }

        public string SAPLanguage
        {
            get { return m_propsFile.SAPLanguage; }
            set { m_propsFile.SAPLanguage = value; }
        }

        public string SAPPassword
        {
            get { return m_propsFile.SAPPassword; }
            set { m_propsFile.SAPPassword = value; }
        }

        public string SAPRepository
        {
            get { return m_propsFile.SAPRepository; }
            set { m_propsFile.SAPRepository = value; }
        }

        public string SAPSystemID
        {
            get { return m_propsFile.SAPSystemID; }
            set { m_propsFile.SAPSystemID = value; }
        }

        public string SAPUserName
        {
            get { return m_propsFile.SAPUserName; }
            set { m_propsFile.SAPUserName = value; }
        }

        public string SimulationDir
        {
            get { return m_propsFile.SimulationDir; }
            set { m_propsFile.SimulationDir = value; }
        }

        /// <summary>
        /// Both Save overloads write the same contents as UTF-16 with a byte-order mark; this one
        /// writes to a caller-supplied stream.
        /// </summary>
        public void Save(System.IO.Stream stm)
        {
            ((JavaPropertiesFile)m_propsFile).Save(stm, JavaPropertiesFile.JavaPropertyFileFormat.UTF16withBOM);
        }

        /// <summary>
        /// Same format as the stream overload, written to the named file instead.
        /// </summary>
        public void Save(String fileName)
        {
            ((JavaPropertiesFile)m_propsFile).Save(fileName, JavaPropertiesFile.JavaPropertyFileFormat.UTF16withBOM);
        }
    }
}
