/*
 * Workflow action methods with Invalid at zero, so an unassigned value holds Invalid rather than
 * StartWorkflow or CompileWorkflow.
 */
using Belveza.Forms.Attributes;
using Belveza.Ftp4Elo.Configuration;
using System.Windows.Forms.Design;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Windows.Forms;
using Belveza.Parsers.Expressions;

namespace Belveza.Ftp4Elo.Configuration
{
    public enum WorkflowActionMethod
    {
        Invalid,
        StartWorkflow,
        CompileWorkflow
    }
}
