using System;
using System.ComponentModel;

namespace Belveza.Ftp4Elo.Configuration
{
    /// <summary>
    /// The workflow actions an import rule runs after filing.
    /// </summary>
    [Serializable]
    public class WorkflowActionCollection : BindingList<WorkflowActionMethod>
    {
    }

    /// <summary>
    /// The REST service profiles an import rule calls, by name.
    /// </summary>
    [Serializable]
    public class RESTServiceProfileCollection : BindingList<string>
    {
    }

    /// <summary>
    /// The views a data service offers, by name.
    /// </summary>
    [Serializable]
    public class ViewDefinitionCollection : BindingList<string>
    {
    }

    /// <summary>
    /// UDP is the only protocol defined, so code that switches on this enum has a single case to
    /// handle.
    /// </summary>
    public enum SyslogProtocol
    {
        UDP
    }

    /// <summary>
    /// Ignore is the only defined way to treat objects that already exist at the migration target.
    /// </summary>
    public enum MigrationExistingObjectsMethod
    {
        Ignore
    }
}
