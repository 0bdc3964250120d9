/*
 * Launches the side bar program from the configured side bar folder and passes it the home path,
 * showing an alert when the folder or executable is missing.
 */
using Belveza.Forms.Attributes;
using System.IO;
using System.Diagnostics;

namespace Belveza.Ftp4Elo.Configuration.SideBar
{
    public class SideBarStartAction : IDataAction
    {
        public void Execute(object dataContext = null)
        {
            string path = Ftp4EloGlobals.SideBarPath;
            IDialogTools dlg = FormsGlobals.QueryDialogTools();
            if (Directory.Exists(path))
            {
                string sidebarExeName = "DDI.SideBar.exe";
                string exe = Path.Combine(path, sidebarExeName);
                string runAs = null;
                // Both the folder and the executable must exist before a process is started; each
                // missing piece gets its own alert naming the path.
                if (File.Exists(exe))
                {
                    ProcessStartInfo p = new ProcessStartInfo();
                    // Starts the executable directly instead of through the shell.
                    p.UseShellExecute = false;
                    p.FileName = exe;
                    // The home path is quoted so a path with spaces arrives as a single argument.
                    p.Arguments = "/ddi.home \"" + Ftp4EloGlobals.HomePath + "\"";
                    if (!string.IsNullOrEmpty(runAs))
                    {
                        p.Arguments += " /runas \"" + runAs + "\"";
                    }
                    Process.Start(p);
                }
                else
                {
                    dlg.ShowAlertBox("Cannot find side bar EXE: " + exe, null, false);
                }
            }
            else
            {
                dlg.ShowAlertBox("Cannot find SideBar directory: " + path, null, false);
            }
        }
    }
}
