/*
 * Declares an empty SideBarItem class deriving from CloningParentBase. Two DataActionAttribute
 * entries attach an ELO import action and a side-bar start action, each with a caption and a
 * tooltip.
 */
using System;
using System.Linq;

using Belveza.Forms.Attributes;
using Belveza.Ftp4Elo.Configuration.Security;

namespace Belveza.Ftp4Elo.Configuration.SideBar
{
    [Serializable()]
    [DataActionAttribute(
        Caption = "ELO-DropZone-Import",
        Tooltip = "Import DropZone settings from ELO",
        ActionType = typeof(SideBarELOImportAction)
    )]
    [DataActionAttribute(
        Caption = "Start side bar",
        Tooltip = "Start the side bar of this installation",
        ActionType = typeof(SideBarStartAction)
    )]
    public class SideBarItem : CloningParentBase
    {
    }
}
