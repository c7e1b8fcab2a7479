/*
 * Supplies a fixed set of three demo immittance devices and answers scan requests without any real
 * discovery. The sink passed to SetDeviceDiscoverySink is stored. When StartScanning runs, the
 * sink is told at once that scanning is at 100, so callers see a scan that finishes immediately.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using IxbeVel.Immittance.DataController.Interface.Patient;
using ValdaVan.Modules.Common.Logger.Interface;
using IxbeVel.Immittance.TestModel.Interface;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.Immittance.DemoDevices
{
    /// <summary>
    /// Provides a list of available devices for scanning
    /// </summary>
    [RegisterType(typeof(IImmittanceDeviceProvider))]
    public sealed class DemoDevicesProvider : IImmittanceDeviceProvider
    {
        #region Private Variables
        private IImmittanceDeviceDiscoverySink _sink;
        private readonly ILogger _logger;
        private IPatientController _patientController; 
        #endregion


        public DemoDevicesProvider(IPatientController patientController, ILogger logger)
        {
            _logger = logger;
            _patientController = patientController;
        }

        /// <summary>
        /// Builds a new list of new device instances on every call, so devices from two calls are
        /// distinct objects. All three share the injected logger and patient controller and differ
        /// only in their name string.
        /// </summary>
        public IEnumerable<IImmittanceDevice> GetImmittanceDevices()
        {
            return new List<IImmittanceDevice>
            {
                new ZodiacDemoDevice(_logger,_patientController, "Quick Check"),
                new ZodiacDemoDevice(_logger,_patientController, "Diagnostic"),
                new ZodiacDemoDevice(_logger,_patientController, "Clinical")
            };
        }

        [ExcludeFromCodeCoverage]
        public void SetDeviceDiscoverySink(IImmittanceDeviceDiscoverySink sink)
        {
            _sink = sink;
        }

        [ExcludeFromCodeCoverage]
        public void StartScanning()
        {
            // If no sink has been set beforehand, scanning does nothing and reports nothing.
            if (_sink != null)
            {
                _sink.ScanningProgress(100);
            }
        }
    }
}
