using System;
using System.Diagnostics;

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// EventArgs type for passing data regarding some event related to the measurement settings being changed or requested changed.
    /// </summary>
    [Serializable]
    public sealed class MeasurementSettingsEventArgs : EventArgs
    {
        private readonly IMeasurementSettings full;
        private readonly IDeltaMeasurementSettings delta;
        private readonly IDeltaMeasurementSettings requested;

        public MeasurementSettingsEventArgs(IMeasurementSettings full, IDeltaMeasurementSettings delta, IDeltaMeasurementSettings requested)
        {
            this.full = full;
            this.delta = delta;
            this.requested = requested;
        }

        /// <summary>
        /// Used when no separate request exists, so Requested is null and handlers must test for
        /// that.
        /// </summary>
        public MeasurementSettingsEventArgs(IMeasurementSettings full, IDeltaMeasurementSettings delta)
        {
            this.full = full;
            this.delta = delta;
            this.requested = null;
        }
        /// <summary>
        /// Depending of type of call gives either :
        /// - The "Full" measurementsettings to the server. I.e. The complete list of properties that should be inforced on the external unit (typically the AC440).
        /// </summary>
        public IMeasurementSettings Full
        {
            [DebuggerStepThrough]
            get { return full; }
        }

        /// <summary>
        /// Depending of type of call gives either :
        /// - The "Delta" measurementsettings to the server. I.e. The differential list of properties that where changed (typically by the GUI or internally) and 
        /// that hence needs to be enforced on the external unit (typically the AC440).
        /// </summary>
        public IDeltaMeasurementSettings Delta
        {
            [DebuggerStepThrough]
            get { return delta; }
        }

        /// <summary>
        /// The requested measurementsettings. Typically takes on the form of Full measurement settings, but need be expressed as
        /// deltameasurementsettings.
        /// 
        /// Note! Server may decide that differnet setting are needed than the requested. 
        /// 
        /// Usefule when using Aud.Lib in a single app setting where the local measurementsettips are different than the aestethik server.
        /// </summary>
        public IDeltaMeasurementSettings Requested
        {
            [DebuggerStepThrough]
            get { return requested; }
        }
    }
}
