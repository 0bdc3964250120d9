/*
 * Reads side-bar definitions from an ELO repository through an ELOIXWrapper and merges them into a
 * target SideBarConfig. Tiles come from document descriptions in the "Global" folder and the
 * active user's folder under a fixed archive root. Each description is parsed line by line into
 * SideBarTileItem properties by reflection. Pages and tile sets come from child listings of the
 * "Pages" and "Tilesets" folders under the same root. Each Get…FromIX method writes into
 * m_targetConfig: it updates entries that match by id, adds new ones and returns the target's
 * whole collection. Exceptions while reading are caught, so whatever was merged up to that point
 * stays in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using EloixClient.IndexServer;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using Belveza.Utils;
using System.Reflection;
using System.Drawing;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects;

namespace Belveza.Ftp4Elo.Configuration.SideBar
{
    /// <summary>
    /// Retrieves the configuration from an ELO archive
    /// </summary>
    public class SideBarConfigBuilder
    {
        /// <summary>
        /// This is the root inside every ARCPATH[...] path below; "Tilesets", "Pages", "Global" and
        /// "User.&lt;id&gt;" are resolved beneath it.
        /// </summary>
        const string DROPZONE_FOLDER = "(E10E1000-E100-E100-E100-E10E10E10E19)";

        private ELOIXWrapper m_ixWrapper = null;
        private SideBarConfig m_targetConfig = null;
        /// <summary>
        /// Maps numeric iconid values to icon names; GetFromText appends ".svg" to a mapped name,
        /// so iconid=3 becomes "iconmonstr-building-16.svg", while values without a key pass
        /// through unchanged.
        /// </summary>
        private Dictionary<string, string> m_iconMappings = new Dictionary<string, string>();

        /// <summary>
        /// Initializes a new instance of SideBarConfigBuilder.
        /// </summary>
        /// <param name="ixWrapper">The active wrapper object.</param>
        /// <param name="targetConfig">[OPTIONAL] A side-bar configuration to fill; if not set a new instance will be created.</param>
        public SideBarConfigBuilder(ELOIXWrapper ixWrapper, SideBarConfig targetConfig = null)
        {
            m_ixWrapper = ixWrapper;
            m_targetConfig = targetConfig;
            // Without a target, a new empty config is filled, so the results do not touch any
            // existing configuration.
            if (targetConfig == null) m_targetConfig = new SideBarConfig();

            m_iconMappings.Add("0", "iconmonstr-picture-7");
            m_iconMappings.Add("1", "iconmonstr-cloud-2");
            m_iconMappings.Add("2", "iconmonstr-email-10");
            m_iconMappings.Add("3", "iconmonstr-building-16");
            m_iconMappings.Add("4", "iconmonstr-plus-6");
            m_iconMappings.Add("5", "iconmonstr-briefcase-6");
            m_iconMappings.Add("6", "iconmonstr-printer-7");
            m_iconMappings.Add("7", "iconmonstr-inbox-21");
            m_iconMappings.Add("8", "iconmonstr-time-3");
            m_iconMappings.Add("9", "iconmonstr-shipping-box-2");
            m_iconMappings.Add("10", "iconmonstr-shipping-box-6");
            m_iconMappings.Add("11", "iconmonstr-currency-7");
            m_iconMappings.Add("12", "iconmonstr-info-2");
            m_iconMappings.Add("13", "iconmonstr-barcode-2");
            m_iconMappings.Add("14", "iconmonstr-log-out-10");
            m_iconMappings.Add("15", "iconmonstr-magnifier-4");
            m_iconMappings.Add("16", "iconmonstr-sitemap-1");
            m_iconMappings.Add("17", "iconmonstr-video-15");
            m_iconMappings.Add("18", "iconmonstr-file-38");
            m_iconMappings.Add("19", "iconmonstr-file-38");
            m_iconMappings.Add("20", "iconmonstr-star-filled");
        }

        /// <summary>
        /// Returns all tilesets in the ELO archive.
        /// </summary>
        public SideBarTileSet[] GetTilesetsFromIX()
        {
            // Tile sets are matched by GUID, so an existing set keeps its other properties and
            // gets a new caption and a rebuilt tile list. Because the catch swallows every
            // exception, the result still includes sets already in the target that the archive no
            // longer has.
            SideBarTileSetCollection targetSets = m_targetConfig.TileSets;
            try
            {
                string parentId = @"ARCPATH[" + DROPZONE_FOLDER + "]:/Tilesets";
                ELORepositoryNodeCollection dropZoneTilesets = m_ixWrapper.CollectChildList(parentId, null, false, true);
                foreach (ELORepositoryNode objNode in dropZoneTilesets)
                {
                    // Actual SideBar-Tile has been found
                    {
                        SideBarTileSet sbSet = targetSets.FirstOrDefault(i => i.Id == objNode.GUID);
                        if (sbSet == null)
                        {
                            sbSet = new SideBarTileSet();
                            sbSet.Id = objNode.GUID;
                        }
                        sbSet.Caption = objNode.ShortName;

                        // The children of each tile-set folder become tile references, ranked 0,
                        // 1, 2… in the order the listing returns them.
                        ELORepositoryNodeCollection tileSetTiles = m_ixWrapper.CollectChildList(objNode.GUID, null, false, true);
                        int rank = 0;
                        // The list is cleared before it is refilled, so a repeated import replaces
                        // the references instead of appending duplicates.
                        sbSet.TileItemList.Clear();
                        foreach (ELORepositoryNode tileObj in tileSetTiles)
                        {
                            sbSet.TileItemList.Add(new SideBarTileItemRef()
                            {
                                TileItemId = tileObj.GUID,
                                Rank = rank++
                            });
                        }

                        // In Output Einfügen/Updaten
                        if (!targetSets.Contains(sbSet)) targetSets.Add(sbSet);
                    }
                }

            }
            catch (Exception)
            {
            }

            // The whole target collection is returned, not only the sets read in this call.
            return targetSets.ToArray();
        }

        /// <summary>
        /// Returns all pages in the ELO archive.
        /// </summary>
        public SideBarTilePage[] GetPagesFromIX()
        {
            SideBarTilePageCollection targetPages = m_targetConfig.TilePages;

            string parentId = @"ARCPATH[" + DROPZONE_FOLDER + "]:/Pages";

            try
            {
                // This checkout runs before the listing; if it throws, the catch skips the whole
                // listing and only the pages already in the target are returned.
                Sord objSord = m_ixWrapper.IndexServer.checkoutSord(parentId, SordC.mbAll, LockC.NO);
                string pageDesc = objSord.desc;

                ELORepositoryNodeCollection sbPages = m_ixWrapper.CollectChildList(parentId, null, false, true);
                // Only new pages get a rank, continuing after the existing count, while matched
                // pages keep their rank. For example, with 2 pages already present and archive
                // pages X (new) and Y (existing), X gets rank 2 and Y is unchanged.
                int rank = m_targetConfig.TilePages.Count;
                foreach (ELORepositoryNode repNode in sbPages)
                {
                    {
                        SideBarTilePage sbPage = m_targetConfig.TilePages.FirstOrDefault(i => i.Id == repNode.GUID);
                        if (sbPage == null)
                        {
                            sbPage = new SideBarTilePage();
                            sbPage.Id = repNode.GUID;
                            sbPage.Rank = rank++;
                        }
                        sbPage.Caption = repNode.ShortName;

                        // The tile-set references of a page are rebuilt from its child listing and
                        // ranked in listing order from 0.
                        ELORepositoryNodeCollection pageSets = m_ixWrapper.CollectChildList(repNode.GUID, null, true, false);
                        int setRank = 0;
                        sbPage.TileSets.Clear();
                        foreach(ELORepositoryNode setObj in pageSets)
                        {
                            sbPage.TileSets.Add(new SideBarTileSetRef()
                            {
                                TileSetId = setObj.GUID,
                                Rank = setRank++
                            });
                        }

                        if (!targetPages.Contains(sbPage)) targetPages.Add(sbPage);
                    }
                }
            }
            catch (Exception)
            {
            }

            // Pages are returned sorted by Rank, so new pages follow the existing ones.
            return targetPages.OrderBy(i => i.Rank).ToArray();
        }

        /// <summary>
        /// Returns all tiles in the ELO archive.
        /// </summary>
        /// <param name="includeUserTiles">[OPTIONAL] indicate whether to include user-specific tiles or not</param>
        public SideBarTileItem[] GetTilesFromIX(bool includeUserTiles = true)
        {
            // Each entry becomes one tile definition: "guid=<sord guid>" followed by the
            // document's description text.
            List<string> definitionList = new List<string>();

            // One FindInfo is reused for every folder; only fChildren.parentId changes per loop
            // pass, and the search is restricted to documents.
            FindInfo fInfo = new FindInfo();
            FindChildren fChildren = new FindChildren();
            FindByType fType = new FindByType();
            fInfo.findChildren = fChildren;
            fInfo.findByType = fType;
            fType.typeDocuments = true;
            // These bits in bset select which Sord members findFirstSords returns for each hit.
            SordZ sZ = new SordZ();
            sZ.bset |= 1L;
            sZ.bset |= 2097152L;

            // "Global" is always searched; "User.<ActiveUserId>" is added only when
            // includeUserTiles is true.
            List<String> possibleParents = new List<string>();
            possibleParents.Add("Global");
            if(includeUserTiles)
                possibleParents.Add("User." + m_ixWrapper.ActiveUserId.ToString());

            foreach (string subFolder in possibleParents)
            {
                fChildren.parentId = @"ARCPATH[" + DROPZONE_FOLDER + "]:/" + subFolder;
                fChildren.mainParent = false;

                FindResult findRes = null;
                try
                {
                    // At most 200 hits are read per folder, because findNextSords is not called.
                    // An exception in one folder skips only that folder.
                    findRes = m_ixWrapper.IndexServer.findFirstSords(fInfo, 200, sZ);

                    foreach (Sord tileSord in findRes.sords)
                    {
                        // Documents with an empty description give no tile. The description is
                        // expected to hold key=value lines, and the guid line is put in front of
                        // them.
                        if (!string.IsNullOrEmpty(tileSord.desc))
                        {
                            string tileData = tileSord.desc;
                            // For example, a description "caption=Mail\niconid=2" becomes
                            // "guid=<guid>\ncaption=Mail\niconid=2".
                            tileData = @"guid=" + tileSord.guid + "\n" + tileData;
                            definitionList.Add(tileData);
                        }
                    }
                }
                catch (Exception) { }

                finally
                {
                    // The search is closed in finally, so it is released even when reading the
                    // hits throws; if findFirstSords itself throws, findRes stays null and there
                    // is nothing to close.
                    if (findRes != null)
                    {
                        m_ixWrapper.IndexServer.findClose(findRes.searchId);
                    }
                }
            }

            // A parsed tile replaces any target tile with the same Id as a whole instead of being
            // updated in place, so replaced tiles move to the end of the collection.
            SideBarTileItem[] retArr = GetFromTextArray(definitionList.ToArray());
            foreach (SideBarTileItem tile in retArr)
            {
                SideBarTileItem currItem = m_targetConfig.TileItems.FirstOrDefault(i => i.Id == tile.Id);
                if (currItem != null)
                {
                    m_targetConfig.TileItems.Remove(currItem);
                }
                m_targetConfig.TileItems.Add(tile);
            }
            return m_targetConfig.TileItems.ToArray();
        }

        /// <summary>
        /// Takes raw text and fills a new instance of SideBarTile with all discovered data from it.
        /// </summary>
        /// <returns></returns>
        public SideBarTileItem GetFromText(string txt)
        {
            // Each line is split at its first '=' and the key is matched case-insensitively to a
            // public instance property of SideBarTileItem. Lines with key "id", unknown keys, no
            // '=' or an empty value are ignored. When a key repeats, the later line wins. A value
            // that fails to convert is skipped silently and leaves the property at its earlier
            // value.
            SideBarTileItem tile = new SideBarTileItem();
            
            using (StringReader reader = new StringReader(txt))
            {
                while (true)
                {
                    string line = reader.ReadLine();
                    if (line == null)
                    {
                        break;
                    }
                    // Splitting into at most 2 parts keeps any further '=' in the value: "a=b=c"
                    // gives key "a" and value "b=c".
                    string[] kvPair = line.Split(new char[1] { '=' }, 2, StringSplitOptions.None);
                    PropertyInfo p = tile.GetType().GetProperty(kvPair[0], BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty);
                    if (string.Compare(kvPair[0], "id", true) == 0)
                    {
                    }
                    else if (p != null && kvPair.Length == 2)
                    {
                        string valueString = kvPair[1];
                        if (!string.IsNullOrEmpty(valueString))
                        {
                            object valueToSet = valueString as object;
                            Type valueType = p.PropertyType;
                            try
                            {
                                // An iconid value goes through the icon table and is set as a
                                // string without further type conversion.
                                if (string.Compare(kvPair[0], "iconid", true) == 0)
                                {
                                    if (m_iconMappings.ContainsKey(valueString))
                                    {
                                        valueToSet = m_iconMappings[valueString] + ".svg";
                                    }
                                    else
                                    {
                                        valueToSet = valueString;
                                    }
                                }
                                else
                                {
                                    // Colours are uppercased and given a leading '#' before
                                    // conversion, so "ff0000" becomes "#FF0000" and is read as
                                    // red.
                                    if (valueType.Equals(typeof(Color)))
                                    {
                                        ColorConverter cc = new ColorConverter();
                                        valueString = valueString.ToUpper();
                                        if (!valueString.StartsWith("#"))
                                            valueString = "#" + valueString;
                                        valueToSet = (Color)cc.ConvertFromString(valueString);
                                    }
                                    else if (valueType.IsNullableType())
                                    {
                                        var val = Nullable.GetUnderlyingType(valueType);
                                        valueToSet = Convert.ChangeType(valueString, val);
                                    }
                                    else
                                    {
                                        valueToSet = Convert.ChangeType(valueString, valueType);
                                    }
                                }

                                p.SetValue(tile, valueToSet, null);
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
            }
            return tile;
        }

        /// <summary>
        /// Takes raw text and fills a new instance of SideBarTile with all discovered data from it.
        /// </summary>
        /// <param name="txt"></param>
        /// <returns></returns>
        public SideBarTileItem[] GetFromTextArray(string[] txt)
        {
            // The output has one tile per input text, in the same order; an empty input array
            // gives an empty result.
            SideBarTileItem[] arr = new SideBarTileItem[txt.Length];
            for(int i=0; i<txt.Length; i++)
            {
                arr[i] = GetFromText(txt[i]);
            }
            return arr;
        }

        /// <summary>
        /// Gets or sets the target configuration which has been passed in constructor; otherwise it will be a new generated one.
        /// </summary>
        public SideBarConfig TargetConfig { get => m_targetConfig; set => m_targetConfig = value; }
    }
}
