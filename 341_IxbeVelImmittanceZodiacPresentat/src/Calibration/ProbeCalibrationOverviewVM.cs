/*
 * Mirrors the stored calibration status of one probe kind, chosen by isQuickCheck, into four
 * CalStatusVM items: pressure, probetone, ipsi reflex and admittance. Each refresh rereads the
 * read model. Persisted data updates always trigger a refresh, while probe status updates trigger
 * one only for the same kind. Dispose unregisters from the messenger.
 */
using NorsaVel.WpfMvvm;
using IxbeVel.Immittance.Zodiac.Interface.Calibration.Model;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using System;

namespace IxbeVel.Immittance.Zodiac.Presentation.Calibration
{
    class ProbeCalibrationOverviewVM : ViewModelBase, IDisposable
    {
        private readonly ICalibrationReadModel _readmodel;
        private readonly bool _isQuickCheck;
        private readonly IGUIMessenger _messenger;

        /// <summary>
        /// Creates a dummy Overview. For use in interactive design support.
        /// </summary>
        public ProbeCalibrationOverviewVM()
        {
            Pressure = new CalStatusVM();
            Probetone = new CalStatusVM();
            IpsiReflex = new CalStatusVM();
            Admittance = new CalStatusVM();
        }

        /// <summary>
        /// Chains to the parameterless constructor so the four status items exist before
        /// UpdateFromReadModel writes into them.
        /// </summary>
        public ProbeCalibrationOverviewVM(IGUIMessenger messenger, ICalibrationReadModel readmodel, bool isQuickCheck)
            : this()
        {
            _readmodel = readmodel;
            _messenger = messenger;
            _isQuickCheck = isQuickCheck;
            UpdateFromReadModel();
            messenger.Register<CalibrationProbeStatusUpdatedEvent>(this, HandleEvent);
            messenger.Register<CalibrationDataUpdatedEvent<PersistedCalibrationData>>(this, HandleEvent);
        }

        private void HandleEvent(CalibrationDataUpdatedEvent<PersistedCalibrationData> ev)
        {
            UpdateFromReadModel();
        }

        /// <summary>
        /// Status updates for the other probe kind are ignored.
        /// </summary>
        private void HandleEvent(CalibrationProbeStatusUpdatedEvent ev)
        {
            if (ev.IsQuickCheck != _isQuickCheck)
                return;
            UpdateFromReadModel();
        }

        /// <summary>
        /// When the read model has no data for this probe kind, a new status reset with
        /// ResetAvailable(false) is shown instead.
        /// </summary>
        private void UpdateFromReadModel()
        {
            CalibrationProbeStatus status = new CalibrationProbeStatus();
            if (_readmodel.ProbeCalibrationData(_isQuickCheck)!=null)
            {
                status = _readmodel.ProbeCalibrationData(_isQuickCheck).Status;
            }
            else
            {
                status.ResetAvailable(false);
            }
            Pressure.Status = status.Pressure;
            Probetone.Status = status.Probetone;
            IpsiReflex.Status = status.IpsiReflex;
            Admittance.Status = status.Admittance;
        }

        public void Dispose()
        {
            _messenger.Unregister(this);
        }

        public CalStatusVM Pressure { get; private set; }

        public CalStatusVM Probetone { get; private set; }

        public CalStatusVM IpsiReflex { get; private set; }

        public CalStatusVM Admittance { get; private set; }
    }
}
