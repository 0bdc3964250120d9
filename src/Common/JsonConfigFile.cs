/*
 * Generic base for configuration objects kept as UTF-8 JSON files. Static loaders build a T from a
 * file, a stream or a string, and Save writes the current object back using the shared JsonHelper
 * settings. Loading from a file records the path when T implements IFileName, and Save() without
 * arguments reuses that path. A successful save clears IsDirty, which notifies subscribers such as
 * a store tracking many files.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Text;

namespace Belveza.Ftp4Elo.Configuration
{
    [Serializable()]
    public class JsonConfigFile<T> : IDirty, ISavable, IFileName
    {
        private string m_fileName = null;
        private bool m_isDirty = false;

        /// <summary>
        /// NonSerialized on the backing field keeps subscribers out of binary serialization.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler IsDirtyChanged;

        protected virtual void OnDirtyChanged()
        {

        }

        /** Properties ************************/

        public string FileName
        {
            get { return m_fileName; }
            set { m_fileName = value; }
        }

        [JsonIgnore()]
        public bool IsDirty
        {
            get { return m_isDirty; }
            set
            {
                m_isDirty = value;
                // OnDirtyChanged runs only when at least one handler is attached.
                if (IsDirtyChanged != null)
                {
                    OnDirtyChanged();
                    IsDirtyChanged(this, new EventArgs());
                }
            }
        }

        public static T FromFile(String fileName)
        {
            // ReadWrite sharing lets the file be opened while another process holds it open for
            // writing.
            using (FileStream stm = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                T instance = JsonConfigFile<T>.FromStream(stm);
                var fi = instance as IFileName;
                if (fi != null) fi.FileName = fileName;
                return instance;
            }
        }

        public static T FromStream(Stream stm)
        {
            using (var reader = new StreamReader(stm, Encoding.UTF8))
            {
                var settings = Configuration.JsonHelper.GetSettings();
                return JsonConvert.DeserializeObject<T>(reader.ReadToEnd(), settings);
            }
        }

        /// <summary>
        /// Unlike FromStream, this uses the library's default settings rather than JsonHelper's.
        /// </summary>
        public static T FromString(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        public void Save()
        {
            Save(m_fileName);
        }

        public void Save(string fileName)
        {
            using (FileStream stm = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
            {
                Save(stm);
            }
        }

        public void Save(Stream stm)
        {
            // Disposing the writer also closes the passed stream.
            using (StreamWriter writer = new StreamWriter(stm, Encoding.UTF8))
            {
                var settings = JsonHelper.GetSettings();
                string json = JsonConvert.SerializeObject(this, settings);
                writer.Write(json);
            }
            IsDirty = false;
        }

        public override string ToString()
        {
            return FileName;
        }
    }
}
