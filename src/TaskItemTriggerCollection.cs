/*
 * Bindable list of task triggers with no added behavior.
 */
using System.ComponentModel;
using System;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
    [Serializable]
    public class TaskItemTriggerCollection : BindingList<TaskItemTrigger>
    {
    }
}
