/*
 * Imports side-bar tiles, pages and tile sets from an ELO repository into the stored SideBarConfig
 * after the user confirms. With exactly one ELO repository it is used directly; with several, the
 * user picks one; with none, or when no choice is made, nothing happens. A first builder reads
 * into a throwaway config only to find out whether the archive holds any side-bar data. Only then
 * does a second builder merge the same data into the config returned by JsonConfigStore.
 */
using EloixClient.IndexServer;
using Belveza.Forms.Attributes;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using System;
using System.Linq;

namespace Belveza.Ftp4Elo.Configuration.SideBar
{
    public class SideBarELOImportAction : IDataAction
    {
        public void Execute(object dataContext = null)
        {
            ServerConfig serverConf = ServerConfig.GetInstance();
            Repository[] repositories = serverConf.Repositories.GetELORepositories(true);
            Repository activeRepo = null;

            IDialogTools tools = FormsGlobals.QueryDialogTools();
            bool confirmed = tools.ShowQuestionBox("Do you want to import tiles, pages and tilesets?" + Environment.NewLine
                + "CAUTION: Existing data will be overwritten.");

            if (confirmed)
            {
                if (repositories.Length > 0)
                {
                    if (repositories.Length == 1)
                        activeRepo = repositories[0];
                    else
                    {
                        string[] arr = repositories.Select(i => i.ToString()).ToArray();
                        // A negative index, meaning no option was chosen, leaves activeRepo null,
                        // so the import is skipped.
                        int index = tools.PromptOptions("Select ELO repository for import", arr, 300, 300);
                        if (index >= 0)
                            activeRepo = repositories[index];
                    }
                }

                if (activeRepo != null)
                {
                    try
                    {
                        // One wrapper serves both passes and is disposed when the block ends.
                        using (ELOIXWrapper ixw = activeRepo.GetIXWrapper())
                        {
                            SideBarConfig sideBarConfig = JsonConfigStore.GetSingleton().Query<SideBarConfig>() as SideBarConfig;
                            // This builder gets no target config, so its reads fill a new config
                            // and leave the stored one untouched.
                            SideBarConfigBuilder builder = new SideBarConfigBuilder(ixw);
                            SideBarTileItem[] tiles = builder.GetTilesFromIX();
                            SideBarTilePage[] pages = builder.GetPagesFromIX();
                            SideBarTileSet[] tileSets = builder.GetTilesetsFromIX();

                            if (tiles.Length > 0 || pages.Length > 0 || tileSets.Length > 0)
                            {
                                // The second pass reads the archive again and merges into the
                                // stored config in place; the returned arrays are not used
                                // afterwards.
                                builder = new SideBarConfigBuilder(ixw, sideBarConfig);
                                tiles = builder.GetTilesFromIX();
                                pages = builder.GetPagesFromIX();
                                tileSets = builder.GetTilesetsFromIX();
                            }
                            else
                            {
                                tools.ShowInfoBox("No tiles/pages/tilesets available in ELO archive. No action performed.");
                            }
                        }
                    }
                    catch (Exception) { } // e.g. if the ELO config could not be read (improperly configured archive)
                }
            }
        }
    }
}
