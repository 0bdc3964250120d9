/*
 * Supplies file names for an editor list. The first parameter has "Path" appended to it, and the
 * matching public property of Ftp4EloGlobals is read by reflection. The method returns the bare
 * names of the files in that directory, sorted without regard to case, or an empty list when the
 * parameter, property, path or directory is missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;
using Belveza.Forms.Attributes;

namespace Belveza.Ftp4Elo.Configuration.EditorDataSources
{
    public class FileNameDataSource : EditorDataSource
    {
        public FileNameDataSource(object[] parameters, Type relType = null) : base(parameters,relType) { }


        public override IList<object> GetDataObjects()
        {
            List<object> data = new List<object>();

            if(Parameters.Length > 0)
            {
                // For example, parameter "X" looks up a property named XPath; IgnoreCase also
                // accepts "xpath".
                string propName = Parameters[0].ToString() + "Path";
                PropertyInfo prop = typeof(Ftp4EloGlobals).GetProperty(propName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.GetProperty  | BindingFlags.IgnoreCase);
                if(prop != null)
                {
                    // The property must be static, because it is read with no target object.
                    string path = prop.GetValue(null) as string;
                    if(!(string.IsNullOrEmpty(path)))
                    {
                        if(Directory.Exists(path)) {
                            // GetFiles does not recurse into subdirectories, and Path.GetFileName
                            // removes the directory part of each entry.
                            data.AddRange(Directory.GetFiles(path).Select(i => Path.GetFileName(i)).OrderBy(i => i, StringComparer.OrdinalIgnoreCase));
                        }
                    }
                }
            }
            return data;
        }
    }
}
