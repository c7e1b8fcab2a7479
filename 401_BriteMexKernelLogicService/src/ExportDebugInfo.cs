/*
 * Carries one boolean option for an export of debug information. The class has no behavior of its
 * own, so callers set and read the flag directly.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;

using Jalvetro.Framework.DI.Interface;
using NorsaVel.BinarySerializer;
using NorsaVel.NoahDataTypeCodes;
using IxbeVel.MeasurementMetaData.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.GuiSyncContext.Interface;
using ValdaVan.Modules.Common.RemoteCall.RebusClient.Interface;
using ValdaVan.Modules.Common.RemoteCall.RebusServer.Interface;
using BriteMex.Diagnostics;
using BriteMex.DiDependentTypes;
using BriteMex.Kernel.Data.Types;
using BriteMex.Kernel.Logic.ActionHandler;
using BriteMex.Kernel.RequiredMeasurements.Interface;
using BriteMex.License;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin;

using Measurement = System.Object;
using BriteMex.Kernel.Logic.ActionSerializer;


namespace BriteMex.Kernel.Logic.Service
{
    public class ExportDebugInfo
    {
        /// <summary>
        /// As an auto-property this starts out false, so a new instance does not ask for
        /// computer-specific settings unless a caller sets it to true.
        /// </summary>
        public bool ExportSettingsSpecificToThisComputer { get; set; }
    };
}
