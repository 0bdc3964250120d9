/*
 * Marks a task item as a backup task, adding nothing to TaskItem.
 */
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
    public class BackupTaskItem : TaskItem
    {
    }
}
