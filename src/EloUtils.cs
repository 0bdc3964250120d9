/*
 * Reads Windows service entries from the registry under HKLM\SYSTEM\CurrentControlSet\Services to
 * find ELO services and their executable paths. GetELOServices selects services either by name or,
 * when no names are given, by an "ELO " marker in the description. GetServiceExe and
 * GetELOInstallPath build on it; GetELOInstallPath cuts the first found service's folder at its
 * server directory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;

namespace Belveza.Ftp4Elo.Configuration
{
	public class EloUtils
	{
        const string ELO_DESC_SIGNAL = "ELO ";
        const string EXE_EXT_SIGNAL = ".exe";


        public static string GetServiceExe(string servName)
        {
            // Returns null when no service has that name, ignoring case.
            var services = GetELOServices(new[] { servName });
            if (services.Length > 0)
            {
                return services[0].GetExeName();
            }

            return null;
        }

        public static ServiceInfo[] GetELOServices(string[] serviceNames = null)
        {
            List<ServiceInfo> retVal = new List<ServiceInfo>();

            using (RegistryKey rkServices = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services"))
            {
                foreach (string serviceName in rkServices.GetSubKeyNames())
                {
                    using (RegistryKey rkService = rkServices.OpenSubKey(serviceName))
                    {
                        string description = (string)rkService.GetValue("Description");

                        // A name list, when given, decides alone and is matched ignoring case.
                        // Only a null list switches to the description test, so an empty array
                        // matches nothing.
                        bool bFound = serviceNames != null && serviceNames.Contains(serviceName, StringComparer.CurrentCultureIgnoreCase);
                        if (serviceNames == null)
                        {
                            bFound = !string.IsNullOrEmpty(description) && description.Contains(ELO_DESC_SIGNAL);
                        }
                       

                        if (bFound)
                        {
                            ServiceInfo sInfo = new ServiceInfo();
                            sInfo.Name = serviceName;
                            sInfo.Description = description;
                            sInfo.ImagePath = (string)rkService.GetValue("ImagePath");
                            // ImagePath can contain quotes and arguments. Cutting after the last
                            // .exe and then removing quotes leaves the bare executable, e.g.
                            // "C:\ELO\server\svc.exe" -run becomes C:\ELO\server\svc.exe.
                            if (!string.IsNullOrEmpty(sInfo.ImagePath) && sInfo.ImagePath.Contains(EXE_EXT_SIGNAL))
                            {
                                sInfo.ImagePath = sInfo.ImagePath.Substring(0, sInfo.ImagePath.LastIndexOf(EXE_EXT_SIGNAL) + EXE_EXT_SIGNAL.Length);
                            }
                            if (!string.IsNullOrEmpty(sInfo.ImagePath) && sInfo.ImagePath.Contains("\""))
                            {
                                sInfo.ImagePath = sInfo.ImagePath.Replace("\"","");
                            }
                            retVal.Add(sInfo);
                        }
                    }
                }
            }

            return retVal.ToArray();
        }

        public static string GetELOInstallPath()
        {
            var retInfos = GetELOServices(null);

            string retval = null;
            if (retInfos.Length > 0)
            {
                // The install root is the part of the first service's folder before the first
                // segment named server or servers, ignoring case. For example
                // C:\ELO\servers\as\bin\x.exe gives C:\ELO; if no such segment exists, the whole
                // folder is returned, and with no services the result is null.
                var parts = System.IO.Path.GetDirectoryName(retInfos[0].ImagePath).Split(new[] { '\\' });

                int cnt = 0;
                for (int i = 0; i < parts.Length; i++)
                {
                    if (parts[i].ToLower() == "server" || parts[i].ToLower() == "servers")
                    {
                        break;
                    }
                    cnt++;
                }

                retval = string.Join("\\", parts, 0, cnt);
            }

            return retval;
        }
    }
}
