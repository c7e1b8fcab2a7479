using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;

namespace ValdaVan.Modules.Common.JalvetroStateMachine.Interface
{
    /// <summary>The state-machine flows (automated test procedures) installed, keyed by name, with their definitions.</summary>
    public interface IFlowLoader : IGlobalSingletonDependency
    {
        IDictionary<string, string> GetFlows();
    }

    /// <summary>A measurement module that names the flow its automated test runs.</summary>
    public interface IFlowProvider
    {
        string FlowDefinition { get; }
    }
}
