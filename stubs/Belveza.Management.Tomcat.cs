// Stand-in for the maker's library Belveza.Management.Tomcat (not obtainable): the options of a Tomcat/Procrun
// service kept in the registry (HKLM\SOFTWARE\Apache Software Foundation\Procrun 2.0\<service>), and the
// configurator that registers the service. The Windows service manager itself is not rebuilt: a service counts
// as created once its registry entry under SYSTEM\CurrentControlSet\Services exists, which CreateService writes.
using System;
using System.Collections.Generic;
using System.ServiceProcess;
using Microsoft.Win32;

namespace Belveza.Management.Tomcat
{
    public class TomcatOptions
    {
        internal const string ProcrunKey = @"SOFTWARE\Apache Software Foundation\Procrun 2.0";

        public string ServiceName { get; set; }
        public string ServiceDisplayName { get; set; }
        public string ServiceExePath { get; set; }
        public ServiceStartMode ServiceStartMode { get; set; } = ServiceStartMode.Manual;
        public string HomePath { get; set; }
        public string ClassPath { get; set; }
        public string JvmPath { get; set; }
        public string OtherJvmOptions { get; set; }
        public int MinHeapSize { get; set; }
        public int? MaxHeapSize { get; set; }
        public string StartClass { get; set; }
        public string StartParams { get; set; }
        public string StopClass { get; set; }
        public string StopParams { get; set; }
        public string LogPath { get; set; }
        public string LogLevel { get; set; }

        /// <summary>The options of every Procrun service in the registry.</summary>
        public static IList<TomcatOptions> FromRegistry()
        {
            var result = new List<TomcatOptions>();
            using (RegistryKey root = Registry.LocalMachine.OpenSubKey(ProcrunKey))
            {
                if (root == null) return result;
                foreach (string name in root.GetSubKeyNames())
                {
                    using (RegistryKey p = root.OpenSubKey(name + @"\Parameters"))
                    {
                        if (p == null) continue;
                        var o = new TomcatOptions { ServiceName = name };
                        o.ServiceDisplayName = (string)p.GetValue("DisplayName");
                        o.ServiceExePath = (string)p.GetValue("ImagePath");
                        o.HomePath = (string)p.GetValue("HomePath");
                        o.ServiceStartMode = (ServiceStartMode)Enum.Parse(typeof(ServiceStartMode), (string)p.GetValue("StartMode", "Manual"));
                        o.JvmPath = Get(p, "Java", "Jvm");
                        o.ClassPath = Get(p, "Java", "Classpath");
                        o.OtherJvmOptions = Get(p, "Java", "Options");
                        using (RegistryKey java = p.OpenSubKey("Java"))
                        {
                            o.MinHeapSize = (int)(java?.GetValue("JvmMs", 0) ?? 0);
                            o.MaxHeapSize = (int?)java?.GetValue("JvmMx");
                        }
                        o.StartClass = Get(p, "Start", "Class");
                        o.StartParams = Get(p, "Start", "Params");
                        o.StopClass = Get(p, "Stop", "Class");
                        o.StopParams = Get(p, "Stop", "Params");
                        o.LogPath = Get(p, "Log", "Path");
                        o.LogLevel = Get(p, "Log", "Level");
                        result.Add(o);
                    }
                }
            }
            return result;
        }

        private static string Get(RegistryKey parameters, string sub, string value)
        {
            using (RegistryKey k = parameters.OpenSubKey(sub))
                return k == null ? null : (string)k.GetValue(value);
        }

        /// <summary>Writes the options as Procrun keeps them.</summary>
        public void SaveToRegistry()
        {
            using (RegistryKey p = Registry.LocalMachine.CreateSubKey(ProcrunKey + @"\" + ServiceName + @"\Parameters"))
            {
                Set(p, "DisplayName", ServiceDisplayName);
                Set(p, "ImagePath", ServiceExePath);
                Set(p, "HomePath", HomePath);
                Set(p, "StartMode", ServiceStartMode.ToString());
                using (RegistryKey java = p.CreateSubKey("Java"))
                {
                    Set(java, "Jvm", JvmPath);
                    Set(java, "Classpath", ClassPath);
                    Set(java, "Options", OtherJvmOptions);
                    java.SetValue("JvmMs", MinHeapSize, RegistryValueKind.DWord);
                    if (MaxHeapSize.HasValue) java.SetValue("JvmMx", MaxHeapSize.Value, RegistryValueKind.DWord);
                }
                using (RegistryKey start = p.CreateSubKey("Start")) { Set(start, "Class", StartClass); Set(start, "Params", StartParams); Set(start, "Mode", "jvm"); }
                using (RegistryKey stop = p.CreateSubKey("Stop")) { Set(stop, "Class", StopClass); Set(stop, "Params", StopParams); Set(stop, "Mode", "jvm"); }
                using (RegistryKey log = p.CreateSubKey("Log")) { Set(log, "Path", LogPath); Set(log, "Level", LogLevel); }
            }
        }

        private static void Set(RegistryKey key, string name, string value)
        {
            if (value != null) key.SetValue(name, value);
        }
    }

    public class TomcatWindowsConfigurator
    {
        private const string ServicesKey = @"SYSTEM\CurrentControlSet\Services\";
        private readonly TomcatOptions m_options;

        public TomcatWindowsConfigurator(TomcatOptions options)
        {
            m_options = options;
        }

        public bool ServiceExists()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(ServicesKey + m_options.ServiceName))
                return key != null;
        }

        /// <summary>Registers the service exe (Procrun's //RS//) under the service manager's registry key.</summary>
        public void CreateService()
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ServicesKey + m_options.ServiceName))
            {
                key.SetValue("DisplayName", m_options.ServiceDisplayName ?? m_options.ServiceName);
                key.SetValue("ImagePath", "\"" + m_options.ServiceExePath + "\" //RS//" + m_options.ServiceName);
                key.SetValue("Start", m_options.ServiceStartMode == ServiceStartMode.Automatic ? 2 : m_options.ServiceStartMode == ServiceStartMode.Disabled ? 4 : 3, RegistryValueKind.DWord);
            }
        }
    }
}
