using System;
using System.Collections.Generic;
using System.IO;
using Jalvetro.Framework.DI.Interface.Register;

namespace ValdaVan.Modules.Common.JalvetroStateMachine.Interface
{
    /// <summary>
    /// The automated test flows installed with the program: each file of the installation folder's
    /// Flows folder (*.xml) is one flow, its name the file name without extension, its definition
    /// the file's text. Read on each call, so a flow installed later is offered too; none when the
    /// folder is missing.
    /// </summary>
    [RegisterType(typeof(IFlowLoader))]
    public class FlowLoader : IFlowLoader
    {
        private const string FlowsFolderName = "Flows";

        public IDictionary<string, string> GetFlows()
        {
            var flows = new Dictionary<string, string>(StringComparer.Ordinal);
            var folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, FlowsFolderName);
            if (!Directory.Exists(folder))
                return flows;

            foreach (var file in Directory.GetFiles(folder, "*.xml", SearchOption.TopDirectoryOnly))
                flows[Path.GetFileNameWithoutExtension(file)] = File.ReadAllText(file);
            return flows;
        }
    }
}
