/*
 * Demo OtoFlex device that runs a simulated tymp sweep through its base class. The IOtoFlexDevice
 * setup calls do nothing, and the device-info call simply reports success.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using ValdaVan.Modules.Common.BtSerial.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface.Tymp;
using IxbeVel.Immittance.OtoFlex.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using System.Threading.Tasks;

namespace IxbeVel.Immittance.DemoDevices
{
    /// <summary>
    /// This is the class that is called when we need to make an OtoFlex
    /// </summary>
    public sealed class OtoFlexDemoDevice : DemoDeviceBase, IOtoFlexDevice
    {
        public OtoFlexDemoDevice(ILogger logger)
            : base(logger)
        { }

        /// <summary>
        /// Connects first if needed and sets the tymp running flag before the task starts, so stop
        /// requests made right after this call are recorded rather than dropped. The sweep then
        /// runs on a separate task with the screener settings and the default pressure range as its
        /// stop criterion, and the method returns without waiting for it.
        /// </summary>
        internal override void StartTympMeasurementAsync(bool isManual)
        {
            if (!IsConnected)
            {
                Connect();
            }
            StateMachine.IsTympRunning = true;

            var taskTymp = new Task(() =>
            {
                MakePressureSweep(TympDeviceSettings.PumpSpeedScreener,
                    TympDeviceSettings.SweepDirectionScreener, 
                    TympDeviceSettings.MinimumPressureScreener, 
                    TympDeviceSettings.MaximumPressureScreener,
                    isManual,
                    TympDeviceSettings.TympTypeCalculationEnabledScreener,
                    TympMeasurementStopCriteria.DefaultPressureRange);
            });
            taskTymp.Start();
        }

        [ExcludeFromCodeCoverage]
        public void SetUseOnlyOTOair(bool useOnlyOtoair)
        { }

        [ExcludeFromCodeCoverage]
        public void Initialize(List<IBtSerial> btSerial, IConnectInfo connectInfo, ILogger logger)
        { }

        /// <summary>
        /// Reports success at once without using the reset event.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public bool CollectDeviceInfo(ManualResetEvent resetEvent)
        {
            return true;
        }
    }
}
