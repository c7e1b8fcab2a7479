/*
 * Exposes one Zodiac immittance device to the application and runs a scan that reports progress to
 * a discovery sink. The constructor only stores the injected services. GetImmittanceDevices hands
 * all of them to a new ZodiacDevice on each call. StartScanning does nothing until
 * SetDeviceDiscoverySink has supplied a sink.
 */
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using IxbeVel.Immittance.TestModel.Interface;
using IxbeVel.Immittance.Zodiac.Interface;
using ValdaVan.Modules.Common.ApplicationInfo.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using ValdaVan.Modules.Common.Tracking.Interface;

namespace IxbeVel.Immittance.Zodiac
{
    [RegisterType(typeof(IImmittanceDeviceProvider))]
    public class ZodiacImmittanceDeviceProvider : IImmittanceDeviceProvider, ICompositionDependency
    {
        /// <summary>
        /// Not readonly because SetDeviceDiscoverySink sets it after construction; while it is
        /// null, StartScanning returns without doing anything.
        /// </summary>
        private IImmittanceDeviceDiscoverySink _sink;
        private readonly ILogger _logger;
        private readonly IZodiacSerialPortFactory _portFactory;
        private readonly IZodiacUsbUtility _usbUtility;
        private readonly ITracking _tracking;
        private readonly IReflexThresholdDefaultValues _reflexThresholdDefaultValues;
        private readonly IReflexDecayDefaultValues _reflexDecayDefaultValues;
        private readonly IReleaseInfo _applicationReleaseInfo;

        public ZodiacImmittanceDeviceProvider(
            ILogger logger,
            ITracking tracking,
            IZodiacSerialPortFactory portFactory,
            IZodiacUsbUtility usbUtility,
            IReflexThresholdDefaultValues reflexThresholdDefaultValues,
            IReflexDecayDefaultValues reflexDecayDefaultValues,
            IReleaseInfo applicationReleaseInfo)
        {
            _logger = logger;
            _portFactory = portFactory;
            _usbUtility = usbUtility;
            _tracking = tracking;
            _reflexThresholdDefaultValues = reflexThresholdDefaultValues;
            _reflexDecayDefaultValues = reflexDecayDefaultValues;
            _applicationReleaseInfo = applicationReleaseInfo;
        }

        public IEnumerable<IImmittanceDevice> GetImmittanceDevices()
        {
            // A new device is built on every call, so two calls return two distinct ZodiacDevice
            // instances that share the same injected services.
            var zodiac = new ZodiacDevice(_logger, _tracking, _portFactory, _usbUtility, _reflexThresholdDefaultValues, _reflexDecayDefaultValues,_applicationReleaseInfo);
            // The list always holds exactly one device; covariance lets a List<ZodiacDevice> be
            // returned as IEnumerable<IImmittanceDevice>.
            return new List<ZodiacDevice> {zodiac};
        }

        public void SetDeviceDiscoverySink(IImmittanceDeviceDiscoverySink sink)
        {
            _sink = sink;
        }

        public void StartScanning()
        {
            // Without a sink there is nowhere to report progress, so the USB lookup is skipped
            // entirely.
            if (_sink != null)
            {
                _sink.ScanningProgress(10);
                // Passes 3123 as usbVid and 45 as usbPid; if this call throws, progress 100 is
                // never reported.
                _usbUtility.GetComPortName(3123, 45);
                _sink.ScanningProgress(100);
            }
        }
    }
}
