/*
 * Models the side bar's tiles, tile sets and pages, with a collection type for each. Sets point at
 * tiles, and pages point at sets, only through reference objects that hold an id and a rank. Both
 * sets and pages carry lists of functional role ids. Nothing in these classes resolves those ids
 * or checks that they exist. The three entity types raise a property change on each set, while the
 * reference classes are plain auto-properties that raise nothing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using Newtonsoft.Json;

namespace Belveza.Ftp4Elo.Configuration.SideBar
{
    /// <summary>
    /// A tile of the side bar (an ELO DropZone tile).
    /// </summary>
    [Serializable]
    public class SideBarTileItem : CloningBase<SideBarTileItem>
    {
        private string m_id = null;
        private string m_caption = null;
        private string m_iconId = null;
        /// <summary>
        /// Starts as Color.Empty until a color is assigned.
        /// </summary>
        private Color m_color = Color.Empty;

        /// <summary>
        /// Guid below reads and writes this property, so a change through Guid raises "Id".
        /// JsonIgnore on Guid keeps the value from being written twice.
        /// </summary>
        public string Id { get { return m_id; } set { m_id = value; RaisePropertyChanged("Id"); } }

        /// <summary>
        /// The GUID of the tile's ELO entry; it is the tile's id.
        /// </summary>
        [JsonIgnore]
        public string Guid { get { return Id; } set { Id = value; } }

        public string Caption { get { return m_caption; } set { m_caption = value; RaisePropertyChanged("Caption"); } }

        public string IconId { get { return m_iconId; } set { m_iconId = value; RaisePropertyChanged("IconId"); } }

        public Color Color { get { return m_color; } set { m_color = value; RaisePropertyChanged("Color"); } }

        public override string ToString()
        {
            return m_caption;
        }
    }

    [Serializable]
    public class SideBarTileItemCollection : DirtyBindingList<SideBarTileItem>
    {
        public SideBarTileItemCollection(IDirty parent = null) : base(parent) { }
    }

    /// <summary>
    /// A set of tiles, referenced by their ids.
    /// </summary>
    [Serializable]
    public class SideBarTileSet : CloningBase<SideBarTileSet>
    {
        private string m_id = null;
        private string m_caption = null;
        /// <summary>
        /// Plain BindingLists with no parent, unlike the DirtyBindingList collections of this
        /// namespace.
        /// </summary>
        private BindingList<SideBarTileItemRef> m_tileItemList = new BindingList<SideBarTileItemRef>();
        private BindingList<FunctionalRoleRef> m_functionalRoleIdList = new BindingList<FunctionalRoleRef>();

        public string Id { get { return m_id; } set { m_id = value; RaisePropertyChanged("Id"); } }

        public string Caption { get { return m_caption; } set { m_caption = value; RaisePropertyChanged("Caption"); } }

        /// <summary>
        /// Replacing the whole list raises "TileItemList", but adding or removing items inside it
        /// raises nothing on the set.
        /// </summary>
        public BindingList<SideBarTileItemRef> TileItemList { get { return m_tileItemList; } set { m_tileItemList = value; RaisePropertyChanged("TileItemList"); } }

        public BindingList<FunctionalRoleRef> FunctionalRoleIdList { get { return m_functionalRoleIdList; } set { m_functionalRoleIdList = value; RaisePropertyChanged("FunctionalRoleIdList"); } }

        public override string ToString()
        {
            return m_caption;
        }
    }

    [Serializable]
    public class SideBarTileSetCollection : DirtyBindingList<SideBarTileSet>
    {
        public SideBarTileSetCollection(IDirty parent = null) : base(parent) { }
    }

    /// <summary>
    /// A page of the side bar showing tile sets, referenced by their ids.
    /// </summary>
    [Serializable]
    public class SideBarTilePage : CloningBase<SideBarTilePage>
    {
        private string m_id = null;
        private string m_caption = null;
        /// <summary>
        /// Starts at 0, so pages that were never ranked share the same rank.
        /// </summary>
        private int m_rank = 0;
        private BindingList<SideBarTileSetRef> m_tileSets = new BindingList<SideBarTileSetRef>();
        private BindingList<FunctionalRoleRef> m_functionalRoleIdList = new BindingList<FunctionalRoleRef>();

        public string Id { get { return m_id; } set { m_id = value; RaisePropertyChanged("Id"); } }

        public string Caption { get { return m_caption; } set { m_caption = value; RaisePropertyChanged("Caption"); } }

        public int Rank { get { return m_rank; } set { m_rank = value; RaisePropertyChanged("Rank"); } }

        /// <summary>
        /// As with tile sets, only replacing the list raises a change; edits inside it do not.
        /// </summary>
        public BindingList<SideBarTileSetRef> TileSets { get { return m_tileSets; } set { m_tileSets = value; RaisePropertyChanged("TileSets"); } }

        public BindingList<FunctionalRoleRef> FunctionalRoleIdList { get { return m_functionalRoleIdList; } set { m_functionalRoleIdList = value; RaisePropertyChanged("FunctionalRoleIdList"); } }

        public override string ToString()
        {
            return m_caption;
        }
    }

    [Serializable]
    public class SideBarTilePageCollection : DirtyBindingList<SideBarTilePage>
    {
        public SideBarTilePageCollection(IDirty parent = null) : base(parent) { }
    }

    [Serializable]
    public class SideBarTileItemRef
    {
        /// <summary>
        /// Holds the tile's Id as text and no link to the tile object. Changing a tile's Id leaves
        /// this reference on the old value.
        /// </summary>
        public string TileItemId { get; set; }
        public int Rank { get; set; }
    }

    [Serializable]
    public class SideBarTileSetRef
    {
        /// <summary>
        /// Holds the set's Id as text only, so it has the same limits as SideBarTileItemRef.
        /// </summary>
        public string TileSetId { get; set; }
        public int Rank { get; set; }
    }

    [Serializable]
    public class FunctionalRoleRef
    {
        public string RoleId { get; set; }
    }
}
