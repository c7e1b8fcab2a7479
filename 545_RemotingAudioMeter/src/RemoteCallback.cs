/*
 * Receives callbacks from the remote audiometer kernel and raises each one again as a local .NET
 * event. The class derives from MarshalByRefObject, so the remote side calls it through a proxy
 * while the method bodies and the subscribed handlers run in this process. Each callback method
 * reads its event field and raises the event only when a subscriber is attached, so a callback
 * with no listener does nothing. The lifetime lease is set up so that it never expires, which
 * keeps the remote reference valid.
 */
using System;
using BriteMex.Kernel.RemoteAud;
using BriteMex.Kernel.RemoteKernel;
using System.Security.Permissions;
namespace RemotingAudioMeter
{
    [Serializable]
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    public class RemoteCallback : MarshalByRefObject, IRemoteAudCallback, IRemoteKernelCallback
    {
        /// <summary>
        /// Each event mirrors one callback method below. RemotingAudioMeter subscribes to
        /// VUMeterChangedEvent, ZalriVioExceptionEvent, ZalriVioWarningEvent and
        /// DeviceConnectedChangedEvent.
        /// </summary>
        public event RemoteMeasurementSettingsChangedHandler MeasurementSettingsChangedEvent;
        public event PatientResponseChangedHandler PatientResponseChangedEvent;
        public event VUMeterChangedHandler VUMeterChangedEvent;
        public event OptionsNameChangedHandler OptionsNameChangedEvent;
        public event ConnectedChangedHandler DeviceConnectedChangedEvent;
        public event ConnectCompletedHandler DeviceConnectCompletedEvent;
        public event TrayModeChangedHandler TrayModeChangedEvent;
        public event SoundStatusChangedHandler SoundStatusChangedEvent;
        public event RemoteOptionsChangedHandler OptionsChangedEvent;
        public event ZalriVioExceptionHandler ZalriVioExceptionEvent;
        public event ZalriVioWarningHandler ZalriVioWarningEvent;
        public event AcpKeyHandler AcpKeyEvent;
        public event AcpEncoderHandler AcpEncoderEvent;

        /// <summary>
        /// Under .NET Remoting, an InitialLeaseTime of TimeSpan.Zero means an infinite lease, so
        /// the remoting lifetime service never disconnects this callback object.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            System.Runtime.Remoting.Lifetime.ILease lease = (System.Runtime.Remoting.Lifetime.ILease)base.InitializeLifetimeService();

            // Lease properties can only be changed while the lease is still in the Initial state,
            // and setting them later throws, so the change is guarded by this check.
            if (lease.CurrentState == System.Runtime.Remoting.Lifetime.LeaseState.Initial)
            {
                lease.InitialLeaseTime = TimeSpan.Zero;
            }
            return lease;
        }
        public void HandleAcpKey(BriteMex.Kernel.RemoteAud.Types.AcpKeyInfo info)
        {
            // The null test stops a callback with no subscriber from throwing
            // NullReferenceException. Every raising method below follows the same pattern.
            if (AcpKeyEvent != null)
                AcpKeyEvent(info);
        }
        public void HandleAcpEncoder(BriteMex.Kernel.RemoteAud.Types.AcpEncoderInfo info)
        {
            if (AcpEncoderEvent != null)
                AcpEncoderEvent(info);
        }

        /// <summary>
        /// fullRMS and deltaRMS are passed on unchanged as a pair, and no merging happens here.
        /// </summary>
        public void MeasurementSettingsChanged(CRemoteMeasSettings fullRMS, CRemoteMeasSettings deltaRMS)
        {
            if (MeasurementSettingsChangedEvent != null)
                MeasurementSettingsChangedEvent(fullRMS, deltaRMS);
        }

        private delegate void measurementSettingsChanged_Delegate(CRemoteMeasSettings fullRMS, CRemoteMeasSettings deltaRMS);
        private void measurementSettingsChanged_Method(CRemoteMeasSettings fullRMS, CRemoteMeasSettings deltaRMS)
        {
            if (MeasurementSettingsChangedEvent != null)
                MeasurementSettingsChangedEvent(fullRMS, deltaRMS);
        }

        public void PatientResponseChanged(CPatientResponse pr)
        {
            if (PatientResponseChangedEvent != null)
                PatientResponseChangedEvent(pr);
        }

        public void VUMeterChanged(CVUMeterLevels vml)
        {
            if (VUMeterChangedEvent != null)
                VUMeterChangedEvent(vml);
        }
        public void ConnectedChanged()
        {
            if (DeviceConnectedChangedEvent != null)
                DeviceConnectedChangedEvent();
        }
        public void ConnectCompleted()
        {
            if (DeviceConnectCompletedEvent != null)
                DeviceConnectCompletedEvent();
        }
        public void SoundStatusChanged(CSoundStatus soundStatus)
        {
            if (SoundStatusChangedEvent != null)
                SoundStatusChangedEvent(soundStatus);
        }
        public void OptionsChanged(CRemoteOptions options)
        {
            if (OptionsChangedEvent != null)
                OptionsChangedEvent(options);
        }

        public void OptionsNameChanged(string optionsName)
        {
            if (OptionsNameChangedEvent != null)
                OptionsNameChangedEvent(optionsName);
        }

        /// <summary>
        /// The tray flag is forwarded as is.
        /// </summary>
        public void TraymodeChanged(bool tray)
        {
            if (TrayModeChangedEvent != null)
                TrayModeChangedEvent(tray);
        }
        public void ZalriVioWarningReceived(String warning)
        {
            if (ZalriVioWarningEvent != null)
                ZalriVioWarningEvent(warning);
        }
        /// <summary>
        /// The exception is handed to subscribers as an argument and is not thrown, so a failure
        /// reported here does not unwind this call.
        /// </summary>
        public void ZalriVioExceptionReceived(Exception ex)
        {
            if (ZalriVioExceptionEvent != null)
                ZalriVioExceptionEvent(ex);
        }
        public void TraymodeRequest(bool tray)
        {
            // not used by plugins.
        }
        public void SaveData()
        {
            // not used by plugins.
        }
    }
}
