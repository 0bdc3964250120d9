/*
 * Takes the configuration folder as its only argument, sets the home path from it, registers the
 * action types, and then reads server.xml from that folder. It prints the import jobs in
 * ImportDirectoriesSorted order, each followed by its actions' command-line parameters, and then
 * lists each repository.
 */
using System;
using System.IO;
using Belveza.Ftp4Elo.Configuration;

namespace Ftp4Elo.Example
{
    /// <summary>
    /// Loads server.xml from a configuration folder ([home]/res/conf) the way the host programs do,
    /// and prints each import job with its actions and each repository.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: Ftp4Elo.Example <configuration folder>");
                // Exit code 2 means the argument count was wrong; 0 is returned once everything is
                // printed.
                return 2;
            }
            string configDir = Path.GetFullPath(args[0]);
            // The home path is two levels above the configuration folder, so /app/res/conf gives
            // /app; a folder too near the root leaves it null.
            Ftp4EloGlobals.HomePath = Directory.GetParent(configDir)?.Parent?.FullName;
            ActionFactory.CollectTypes(true);

            ServerConfig config = ServerConfig.FromFile(Path.Combine(configDir, "server.xml"));
            foreach (ImportDir dir in config.ImportDirectoriesSorted)
            {
                Console.WriteLine("Import job " + dir.Alias + " (" + dir.Path + ")" + (dir.Enabled ? "" : " [disabled]"));
                foreach (Belveza.Ftp4Elo.Configuration.Action action in dir.Actions)
                    Console.WriteLine("  " + action.ClassName + ": " + action.GetCommandLineParameters(dir));
            }
            foreach (RepositoryBase repository in config.Repositories)
                Console.WriteLine("Repository " + repository.AliasName + " (" + repository.GetType().Name + ") " + repository.EndPointURL);
            return 0;
        }
    }
}
