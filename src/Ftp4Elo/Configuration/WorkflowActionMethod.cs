using Belveza.Forms.Attributes;
using Belveza.Ftp4Elo.Configuration;
using Belveza.Ftp4Elo.Configuration.ServiceConfig;
using Belveza.Runtime.Wrappers.ELOIndexServer.Communication;
using Belveza.Runtime.Wrappers.ELOIndexServer.DataObjects;
using System.Windows.Forms.Design;
using System.Xml.Schema;
using System.Xml.Serialization;
using Belveza.IO;
using Belveza.Runtime.InteropServices.Java;
using System.Windows.Forms;
using Belveza.Runtime.Wrappers.ELOIndexServer;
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
