/*
 * Structure modes Default, StructureTree and ELOAutoIndex, numbered 0 to 2.
 */
namespace Belveza.Ftp4Elo.Configuration
{
    public enum StructuresMode
    {
        Default,
        StructureTree,
        ELOAutoIndex
    }
}
