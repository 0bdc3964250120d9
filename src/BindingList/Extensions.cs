/*
 * Helper extensions for moving settings lists into other forms. ConvertToDataTable turns any list
 * of objects into a DataTable by reflection, and Save writes a BindingList to disk as UTF-8 JSON
 * produced by ToJson.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;

namespace Belveza.Ftp4Elo.Configuration
{
    public static class Extensions
    {
        /// <summary>
        /// Columns are added as new public property names appear, so items of different types yield
        /// the union of their properties. Values that cannot be read or stored are skipped, leaving
        /// that cell empty.
        /// </summary>
        public static DataTable ConvertToDataTable(this IList list)
        {
            DataTable table = new DataTable();
            foreach (object item in list)
            {
                DataRow row = table.NewRow();

                foreach (PropertyInfo info in item.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (!table.Columns.Contains(info.Name))
                    {
                        // DataTable columns cannot be Nullable<T>, so int? becomes an int column,
                        // and nulls are stored as DBNull below.
                        table.Columns.Add(info.Name, Nullable.GetUnderlyingType(info.PropertyType) ?? info.PropertyType);
                    }
                    try
                    {
                        object value = info.GetValue(item);
                        if (value == null)
                            value = DBNull.Value;
                        row[info.Name] = value;
                    }
                    catch (Exception)
                    {
                    }
                }

                table.Rows.Add(row);
            }

            return table;
        }

        public static void Save<T>(this BindingList<T> list, string fileName)
        {
            string json = list.ToJson<T>();
            // Replaces any existing file. Encoding.UTF8 makes WriteAllText emit a byte-order mark.
            File.WriteAllText(fileName, json, Encoding.UTF8);
        }

        public static string ToJson<T>(this BindingList<T> list)
        {
            // The JSON settings come from JsonHelper, so output format changes follow from there.
            var settings = JsonHelper.GetSettings(false, true);
            return JsonConvert.SerializeObject(list, settings);
        }
    }
}
