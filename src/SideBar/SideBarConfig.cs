/*
 * Holds the side-bar configuration as five collections: tile pages, tile sets, tile items, scripts
 * and profiles. The constructor creates each collection with this instance as its owner, and every
 * setter re-points the replacement collection's Parent to this instance. The class derives from
 * JsonConfigFile<SideBarConfig>. Two query methods read the functional role references on pages
 * and tile sets: one collects the distinct role ids, the other answers whether any page or tile
 * set has a role reference at all.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Belveza.Ftp4Elo.Configuration.Security;

namespace Belveza.Ftp4Elo.Configuration.SideBar
{
    [Serializable()]
    public class SideBarConfig : JsonConfigFile<SideBarConfig>
    {
        private SideBarTilePageCollection m_tilePages = null;
        private SideBarTileSetCollection m_tileSets = null;
        private SideBarTileItemCollection m_tileItems = null;
        private SideBarScriptCollection m_sidebarScripts = null;
        private SideBarProfileCollection m_profiles = null;

        /// <summary>
        /// All five collections are created here, so a freshly built config returns empty
        /// collections rather than null from every getter.
        /// </summary>
        public SideBarConfig() : base()
        {
            m_tilePages = new SideBarTilePageCollection(this);
            m_tileSets = new SideBarTileSetCollection(this);
            m_tileItems = new SideBarTileItemCollection(this);
            m_sidebarScripts = new SideBarScriptCollection(this);
            m_profiles = new SideBarProfileCollection(this);
        }

        public SideBarProfileCollection Profiles
        {
            get => m_profiles;
            // The assigned collection must not be null, because its Parent is set right after the
            // field is replaced; the same holds for the other four setters.
            set
            {
                m_profiles = value;
                m_profiles.Parent = this;
            }
        }

        public SideBarScriptCollection Scripts
        {
            get => m_sidebarScripts;
            set
            {
                m_sidebarScripts = value;
                m_sidebarScripts.Parent = this;
            }
        }

        public SideBarTilePageCollection TilePages
        {
            get => m_tilePages;
            set
            {
                m_tilePages = value;
                m_tilePages.Parent = this;
            }
        }

        public SideBarTileItemCollection TileItems
        {
            get => m_tileItems;
            set
            {
                m_tileItems = value;
                m_tileItems.Parent = this;
            }
        }

        public SideBarTileSetCollection TileSets
        {
            get => m_tileSets;
            set
            {
                m_tileSets = value;
                m_tileSets.Parent = this;
            }
        }

        /// <summary>
        /// Role ids come first from pages and then from tile sets, in order of first appearance,
        /// with duplicates dropped by a linear Contains check. For example, a page with roles [A,
        /// B] and a set with roles [B, C] give [A, B, C]. With no references the result is an empty
        /// array, never null.
        /// </summary>
        public string[] GetFunctionalRolesIds()
        {
            List<string> lst = new List<string>();
            foreach (SideBarTilePage page in TilePages)
            {
                if (page.FunctionalRoleIdList.Count > 0)
                {
                    foreach (FunctionalRoleRef roleRef in page.FunctionalRoleIdList)
                    {
                        if(!lst.Contains(roleRef.RoleId)) lst.Add(roleRef.RoleId);
                    }
                }
            }
            foreach (SideBarTileSet set in TileSets)
            {
                if (set.FunctionalRoleIdList.Count > 0)
                {
                    foreach (FunctionalRoleRef roleRef in set.FunctionalRoleIdList)
                    {
                        if (!lst.Contains(roleRef.RoleId)) lst.Add(roleRef.RoleId);
                    }
                }
            }
            return lst.ToArray();
        }

        /// <summary>
        /// This returns true as soon as any page or tile set has at least one role reference, and
        /// false when every list is empty. It does not build the id list that GetFunctionalRolesIds
        /// builds.
        /// </summary>
        public bool HasFunctionalRoles()
        {
            foreach (SideBarTilePage page in TilePages)
            {
                if (page.FunctionalRoleIdList.Count > 0)
                {
                    return true;
                }
            }
            foreach (SideBarTileSet set in TileSets)
            {
                if (set.FunctionalRoleIdList.Count > 0)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
