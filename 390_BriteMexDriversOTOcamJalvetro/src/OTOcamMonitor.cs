using System;
using System.Collections.Generic;
using System.ComponentModel;
using BriteMex.Diagnostics;
using Timer = System.Timers.Timer;

namespace BriteMex.Drivers.OTOcamJalvetro
{
    /// <summary>
    /// Watches the OTOcam video otoscope: which camera is connected (CamConnectionState, with
    /// PropertyChanged) and, while monitoring, its button presses as CameraEvent. The M2 camera
    /// is reached over USB HID (OTOcamM2), the M1 camera through the ALC interface (DeviceUtil).
    /// </summary>
    public sealed class OTOcamMonitor : INotifyPropertyChanged
    {
        private static readonly OTOcamMonitor instance = new OTOcamMonitor();
        private readonly object sync = new object();
        private readonly Timer pollTimer = new Timer(200);
        private OTOcamM2 m2;
        private OTOcamConnectionState camConnectionState = OTOcamConnectionState.Disconnected;

        private OTOcamMonitor()
        {
            pollTimer.AutoReset = true;
            pollTimer.Elapsed += (sender, e) => Poll();
        }

        public static OTOcamMonitor Instance
        {
            get { return instance; }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Button presses of the connected camera, raised while monitoring.</summary>
        public event CamEventHandler CameraEvent;

        public OTOcamConnectionState CamConnectionState
        {
            get { return camConnectionState; }
            private set
            {
                if (camConnectionState == value)
                {
                    return;
                }
                bool wasConnected = camConnectionState != OTOcamConnectionState.Disconnected;
                camConnectionState = value;
                PropertyChangedEventHandler handler = PropertyChanged;
                if (handler != null)
                {
                    handler(this, new PropertyChangedEventArgs("CamConnectionState"));
                    if (wasConnected != IsCamConnected)
                    {
                        handler(this, new PropertyChangedEventArgs("IsCamConnected"));
                    }
                }
            }
        }

        /// <summary>A camera is connected (PropertyChanged "IsCamConnected" when this changes).</summary>
        public static bool IsCamConnected
        {
            get { return instance.CamConnectionState != OTOcamConnectionState.Disconnected; }
        }

        /// <summary>
        /// Raised with the M2 camera when it is found with older firmware than the firmware
        /// delivered with the program.
        /// </summary>
        public event Action<object> FirmwareUpgrade;

        /// <summary>
        /// The live view takes the camera buttons over while it is shown. No other handler of the
        /// buttons (button hook) runs in this program, so there is nothing to stop or restart.
        /// </summary>
        public static void KillButtonHook()
        {
            OdsTrace.Instance.WriteVerbose("OTOcamMonitor.KillButtonHook: no button hook runs");
        }

        public static void PossiblyRestartButtonHook()
        {
            OdsTrace.Instance.WriteVerbose("OTOcamMonitor.PossiblyRestartButtonHook: no button hook to restart");
        }

        /// <summary>
        /// Sets the camera's light on and heater off again, as the live view starts with them.
        /// </summary>
        public void RefreshLHC()
        {
            if (IsCamConnected)
            {
                DeviceUtil.SetLightAndHeat(true, false);
            }
        }

        /// <summary>Looks for a connected camera once; monitoring starts with StartMonitor.</summary>
        public void Init()
        {
            lock (sync)
            {
                if (m2 == null)
                {
                    m2 = new OTOcamM2("OTOcamMonitor");
                }
                CamConnectionState = Detect();
            }
        }

        public void StartMonitor()
        {
            Init();
            pollTimer.Start();
        }

        public void StopMonitor()
        {
            pollTimer.Stop();
        }

        private OTOcamConnectionState Detect()
        {
            try
            {
                if (m2.ConnectLocal())
                {
                    if (camConnectionState != OTOcamConnectionState.Cam300M2Connected && m2.FwUpgrNeeded())
                    {
                        Action<object> firmwareUpgrade = FirmwareUpgrade;
                        if (firmwareUpgrade != null)
                        {
                            firmwareUpgrade(m2);
                        }
                    }
                    return OTOcamConnectionState.Cam300M2Connected;
                }
            }
            catch (Exception ex)
            {
                OdsTrace.Instance.WriteVerbose("OTOcamMonitor: no M2 camera: " + ex.Message);
            }
            try
            {
                if (DeviceUtil.InitAlc() == AlcStatus.Success)
                {
                    return OTOcamConnectionState.Cam300M1Connected;
                }
            }
            catch (Exception ex)
            {
                // The ALC interface is a native library of Windows; without it there is no M1 camera.
                OdsTrace.Instance.WriteVerbose("OTOcamMonitor: no M1 camera: " + ex.Message);
            }
            return OTOcamConnectionState.Disconnected;
        }

        private void Poll()
        {
            List<CamEvent> events = new List<CamEvent>();
            lock (sync)
            {
                if (CamConnectionState == OTOcamConnectionState.Disconnected)
                {
                    CamConnectionState = Detect();
                    return;
                }
                if (CamConnectionState != OTOcamConnectionState.Cam300M2Connected)
                {
                    return;
                }
                try
                {
                    foreach (OTOcamM2.StatusEvent statusEvent in m2.PollStatusEvents())
                    {
                        events.Add(ToCamEvent(statusEvent));
                    }
                }
                catch (Exception ex)
                {
                    OdsTrace.Instance.WriteVerbose("OTOcamMonitor: camera lost: " + ex.Message);
                    CamConnectionState = OTOcamConnectionState.Disconnected;
                }
            }
            CamEventHandler handler = CameraEvent;
            if (handler != null)
            {
                foreach (CamEvent camEvent in events)
                {
                    handler(this, new CamEventArgs(camEvent));
                }
            }
        }

        private static CamEvent ToCamEvent(OTOcamM2.StatusEvent statusEvent)
        {
            switch (statusEvent)
            {
                case OTOcamM2.StatusEvent.LeftPressed:
                    return CamEvent.LeftButtonPressed;
                case OTOcamM2.StatusEvent.RightPressed:
                    return CamEvent.RightButtonPressed;
                // A press with the light off is a press as well: the live view (438) captures on
                // LeftButtonPressed/RightButtonPressed and rejects every event it does not list.
                case OTOcamM2.StatusEvent.LeftPressedWithLightOff:
                    return CamEvent.LeftButtonPressed;
                default:
                    return CamEvent.RightButtonPressed;
            }
        }
    }
}
