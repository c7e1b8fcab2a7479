#region

using System;
using System.Windows.Forms;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using BriteMex.Plugin.Shared.Vsm.Data.SparcRemDevice;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface;
using BriteMex.Plugin.Shared.Vsm.Types;

#endregion

namespace BriteMex.Plugin.Vsm.Logic.ServiceInterface
{
    /// <summary>
    /// Interface to manage communication to the device
    /// </summary>
    public interface IDeviceControl
    {
        /// <summary>
        /// Syncronized Event, fired when a device is found during BT Discovery
        /// </summary>
        event Shared.Vsm.Logic.DeviceManager.DeviceFoundEventHandler DeviceFoundSync;

        /// <summary>
        /// Asynchronized Event, fired when a device is found during BT Discovery
        /// </summary>
        event Shared.Vsm.Logic.DeviceManager.DeviceFoundEventHandler DeviceFoundAsync;

        /// <summary>
        /// Syncronized Event, fired when a DeviceObject has changed
        /// </summary>
        event DeviceObjectEventHandler DeviceObjectChangedSync;

        /// <summary>
        /// Asyncronlized Event, fired when a DeviceObject has changed
        /// </summary>
        event DeviceObjectEventHandler DeviceObjectChangedAsync;

        /// <summary>
        /// Syncronized Event, fired when progress of SW upgrade has changed
        /// </summary>
        event Shared.Vsm.Logic.DeviceManager.UpgradeFirmwareProgressEventHandler UpgradeFirmwareProgressSync;

        /// <summary>
        /// Asyncronized Event, fired when progress of SW uograde has changed
        /// </summary>
        event Shared.Vsm.Logic.DeviceManager.UpgradeFirmwareProgressEventHandler UpgradeFirmwareProgressAsync;

        /// <summary>
        /// Syncronized Event, fired when connection failed
        /// </summary>
        event System.EventHandler ConnectionFailedSync;

        /// <summary>
        /// Asyncronized Event, fired when connection failed
        /// </summary>
        event System.EventHandler ConnectionFailedAsync;

        /// <summary>
        /// Syncronized Event, fired when new firmware is available
        /// </summary>
        event Shared.Vsm.Logic.DeviceManager.NewFWAvailableEventHandler NewFirmwareAvailableSync;

        /// <summary>
        /// Asyncronized Event, fired when new firmware is available
        /// </summary>
        event Shared.Vsm.Logic.DeviceManager.NewFWAvailableEventHandler NewFirmwareAvailableAsync;

        /// <summary>
        /// Syncronized Event, fired for progress information during device discovery, sends information about the current step and the evaluated comports in the comport list
        /// </summary>
        event Shared.Vsm.Logic.DeviceManager.DeviceScanProgressEventHandler DeviceScanProgressSync;

        /// <summary>
        /// Asyncronized Event, fired for progress information during device discovery, sends information about the current step and the evaluated comports in the comport list
        /// </summary>
        event Shared.Vsm.Logic.DeviceManager.DeviceScanProgressEventHandler DeviceScanProgressAsync;

        /// <summary>
        /// Re-open all communication, try to connect to device and get all available information from device
        /// 
        /// This method may be used if the communicationto the device seems to be broken
        /// </summary>
        void RepairConnection();

        /// <summary>
        /// Runs the connection wizard to connect to a VIA device or connects to a known device
        /// Operation continues async.
        /// </summary>
        /// <param name="action">The connect action, shall be one of: 
        /// - ConnectAction.ConnectDefaultStrategy : Try to connect to a known VIA device, if no device is known, the disconnect form will be shown to select a VIA device
        /// - ConnectAction.ShowConnectForm : Show the connect form to select a VIA device.
        /// - ConnectAction.DisconnectAndConnectForm : If connected, disconnect from device. 
        ///   Show the connect form to select a VIA device.
        /// - ConnectAction.ChangeToBluetooth : If already connected over USB, it disonnects and runs BT pairing wizard
        /// - ConnectAction.ChangeToUsb : If already connected via BT, it disonnects and run USB connect form
        /// </param>
        /// <param name="ownerWindow">If present, the progress dlg</param>
        void Connect(ConnectAction action, IWin32Window ownerWindow);

        /// <summary>
        /// Runs the connection wizard to locally connect to a VIA device
        /// </summary>
        /// <returns>None-zero, at least one device is paired</returns>
        bool ConnectLocal(IWin32Window ownerWindow);

        /// <summary>
        /// Runs the connection wizard to locally connect to a VIA device (no return value)
        /// </summary>
        void ConnectLocal1(IWin32Window ownerWindow);

        /// <summary>
        /// Tries to connect the sepcified with the specified action
        /// </summary>
        /// <param name="ownerWindow">If present, the progress dlg</param>
        /// <param name="connectAtion">The connect action</param>
        /// <param name="anyFlag">To be used later to connect to any device</param>
        /// <param name="action">Action wizard to be used, default is ConnectLocal</param>
        /// <param name="action1">Action wizard to be used, default is ConnectLocal1</param>
        /// <param name="action2">Action wizard to be used, default is Connect</param>
        /// <param name="action3">Action wizard to be used, </param>
        /// <returns>True , when connection request has completed successfully</returns>
        bool TryConnectAction(IWin32Window ownerWindow, ConnectAction connectAtion, bool anyFlag, System.Action action = null,
            System.Action<IWin32Window> action1 = null, System.Action<ConnectAction, IWin32Window> action2 = null, System.Action<bool> action3 = null);

        /// <summary>
        /// Locally disconnect from device
        /// </summary>
        void DisconnectLocal();

        /// <summary>
        /// Start Background bluetooth device scanning
        /// Operation continues async.
        /// </summary>
        /// <param name="Repair">True - Repair Open devices, continue connection</param>
        void StartDeviceScanning(bool Repair);

        /// <summary>
        /// Abort Background bluetooth device scanning
        /// </summary>
        void AbortDeviceScanning();

        /// <summary>
        /// Removes a Device from the Devices which are paired
        /// </summary>
        /// <param name="deviceInfo">The device to be removed</param>
        // ReSharper disable once AssignNullToNotNullAttribute
        void RemoveDevice(Shared.Vsm.Data.DeviceHandling.DeviceInfo deviceInfo);

        /// <summary>
        /// The device currently in use.
        /// </summary>
        Shared.Vsm.Data.DeviceHandling.DeviceInfo DeviceInfo { get; }

        string BlueToothFriendlyName { get; set; }

        Shared.Vsm.Data.DeviceHandling.DeviceInfo SelectedDevice { get; set; }

        /// <summary>
        /// Reads or writes one device object by its id. A change is reported through
        /// DeviceObjectChangedSync and DeviceObjectChangedAsync.
        /// </summary>
        object GetDeviceObject(DeviceObjectId deviceObjectId);

        void SetDeviceObject(DeviceObjectId deviceObjectId, object deviceObject);

        /// <summary>
        /// Runs VIA Firmware Upgrade
        /// </summary>
        void UpgradeFirmware();
    }

    /// <summary>
    /// Interface do the initilaization and sound outpud for the Headphone Calibration
    /// </summary>
    public interface IHeadphoneCalibration
    {
        /// <summary>
        /// Start Calibration, Set initial volume
        /// </summary>
        /// <param name="ear">esLeft or esRight</param>
        void StartCalibration(EarStates ear);

        /// <summary>
        /// Stop Calibration, stops all tones
        /// </summary>
        void StopCalibration();

        /// <summary>
        /// Play sound for Calibration
        /// </summary>
        void PlayCalibrationSound();

        /// <summary>
        /// Rewind the tone 
        /// </summary>
        void StopCalibrationSound();

        /// <summary>
        /// Read or write Calib offset in runtime state
        /// </summary>
        /// <returns>Left/Right Calib offset, independed from Ear state</returns>
        double CalibOffset { get; set; }

        /// <summary>
        /// Store Calib offset of and ear the disk
        /// </summary>
        /// <param name="ear">Left or Right</param>
        /// <param name="offset">Calib offset</param>
        void StoreCalibOffset(EarStates ear, double offset);

        /// <summary>
        /// Report status 'Calibrated'
        /// </summary>
        bool IsCalibrated { get; }

    }

    /// <summary>
    /// Calibration modes
    /// </summary>
    internal enum CalibrationState
    {
        /// <summary>
        /// Calibration is off
        /// </summary>
        Off,
        /// <summary>
        /// Calibration for phones
        /// </summary>
        Headphone,
        /// <summary>
        /// Calibration for SL Speaker
        /// </summary>
        Speaker,
        /// <summary>
        /// Calibration for Reference Mic
        /// </summary>
        RefMic,
        /// <summary>
        /// Calibration for Sweep Tone in Tube
        /// </summary>
        Tube
    }

    /// <summary>
    /// Handler for changes of the current volume
    /// </summary>
    public delegate void CurrentVolumeEventHandler(object sender, EventArgs<SoundUtility.Volume> e);

    /// <summary>
    /// Interface for all measurement
    /// </summary>
    public interface IMeasure
    {
        /// <summary>
        /// Measurement Event
        /// </summary>
        event DataReadyEventHandler DataReady;

        /// <summary>
        /// IMeasure Event
        /// </summary>
        event BoolEventHandler MeasuringSync;

        /// <summary>
        /// IMeasure Event
        /// </summary>
        event BoolEventHandler MeasuringAsync;

        /// <summary>
        /// Interface-Unterfunktion zum Resetten der FFT-Peak-Kurven(SupraThreshold)
        /// </summary>
        void ResetPeakHold();

        /// <summary>
        /// Saves the measurement on a meadia
        /// </summary>
        void SaveMeasurement();

        /// <summary>
        /// Gets Editing permission for the specified ear
        /// </summary>
        /// <param name="ear">Ear to get permission for</param>
        void RequestEditingPermission(EarStates ear);

        /// <summary>
        /// Check if the selected measurements are full
        /// </summary>
        /// <returns >
        /// True - Measurement of selected ears is complete
        /// False -Measurement is not complete
        /// </returns>
        bool IsFull();

        /// <summary>
        /// Interface-Unterfunktion zum Loeschen alle Messungen des Audiogramms via SPL-Messung fuer das 
        /// aktuell eingestellte Ohr
        /// </summary>
        void DeleteAllFftCurves(EarStates ear);

        /// <summary>
        /// Interface-Unterfunktion zum gezielten Loeschen einer Messungen des Audiogramms (SPL-Meastest)
        /// am aktuell eingestellten Ohr
        /// </summary>
        /// <param name="timeStamp">Time stamp  of the measurements, which shall be delted</param>
        /// <param name="ear">Ear of the</param>
        void DeleteFftCurve(DateTime timeStamp, EarStates ear);

        /// <summary>
        /// Interface funcion to set the legend text of a specific FFT Curve (e.g for printing purposes)
        /// </summary>
        /// <param name="timeStamp">Timestamp (unique id) of the curve</param>
        /// <param name="legendText">New legend text</param>
        void SetLegendText(DateTime timeStamp, string legendText);


        /// <summary>
        /// Interface-Unterfunktion zum Hinzufügen und Löschen von Punkten im simulierten Experten-Audiogramm (für
        /// SPL- und Sprach-Measurements) und später für die Abspeicherung im Hörerprofil.
        /// </summary>
        /// <param name="ear">
        /// Das Ohr und der gleichzeitige Kurven-Skalierung und Save-Speicherplatz im simulierten 
        /// Expertenaudiogramm (für SPL- und Sprach-Messungen) und später für die in der internen Datenbank 
        /// vorgesehenen Plätze für die Aufbewahrung der Hörprofile.
        /// </param>
        /// <param name="curveType">UCP oder Physikalisch</param>
        /// <param name="frequency">Die zugehörige Frequenz auf der X-Achse des Audiogramms</param>
        /// <param name="level">Der zugehörige Pegel auf der Y-Achse des Audiogramms</param>
        /// <param name="operation">Insert, Delete, Update on curve at specific f und dB level</param>
        void ChangeAudiogram(EarStates ear, AudiogramCurveType curveType, int frequency, int level, AudiogramCurveOperation operation);

        /// <summary>
        /// Reload of simulated audiogram on Tester request
        /// </summary>
        void ReloadSimulationAudiogram();
    }

    /// <summary>
    /// Interface to manage all tone outputs
    /// </summary>
    public interface IPlayerControl : IPlayerControlBase
    {        
        /// <summary>
        /// Simulate tones when FFT Curves are displayed
        /// </summary>
        bool SimulatedFft { set; }

        /// <summary>
        /// Get and set calibration mode to switch to other sensitivity on commands of the slider.
        /// </summary>
        bool Calibration { get; }

        /// <summary>
        /// Changes to this value are reported through SingleSpeakerVolumeChanged.
        /// </summary>
        double SingleSpeakerVolume { get; set; }

        SoundUtility.Volume CurrentVolume { get; }

        SoundUtility.ICdContent CdContent { get;}
        event EventHandler<EventArgs<bool>> TalkOverStateChanged;
        event EventHandler<EventArgs<bool>> SimulationModeChanged;
        event EventHandler<EventArgs<char>> CurrentCdDriveChanged;
        event EventHandler<EventArgs<double>> SingleSpeakerVolumeChanged;
        /// <summary>
        /// Sets up all sound port mixers and signal mapping to prepare all further requests called from the VSM application
        /// </summary>
        void TestModalitySetup();
    }

    /// <summary>
    /// Interface inherited by the ServiceContract interface IVsmService
    /// Used to make visible token in the entire VSM stack but not the ServiceContract
    /// </summary>
    public interface IService : IServiceBase
    {
        /// <summary>
        /// Pointer to live data store
        /// </summary>
        BriteMex.Plugin.Shared.Vsm.Data.StateStore.IVsmData VsmData { get; }

        /// <summary>
        /// Access to speech banana curve
        /// </summary>
        /// <param name="normal">if true, normal hearing ucp banana, else pathologic banana </param>
        /// <param name="ear">speech banana for this ear </param>
        /// <returns></returns>
        BriteMex.Plugin.Shared.Vsm.Data.StateStore.IToneAudiogramCurve GetSpeechBanana(bool normal, EarStates ear);

        /// <summary>
        /// Access to the speech letters
        /// </summary>
        /// <param name="normal">if true, normal hearing ucp banana, else pathologic banana </param>
        /// <param name="ear">speech banana for this ear </param>
        /// <returns>speech letters</returns>
        BriteMex.Plugin.Shared.Vsm.Data.Configuration.ISymbolPoints GetSpeechLetters(bool normal, EarStates ear);

        /// <summary>
        /// Method to create a new action, but include also the presentation layer
        /// </summary>
        /// <param name="noahDataType">Type of the new action</param>
        /// <param name="useExistingData">Reuse existing ContactTime and Patient Name</param>
        /// <param name="bothSides">Set ear state to both</param>
        /// <returns></returns>
        bool CreateNewAction(NorsaVel.NoahDataTypeCodes.DataType noahDataType, bool useExistingData, bool bothSides);

        /// <summary>
        /// Headphone calibration functions to support headphone calibration use-case
        /// </summary>
        IHeadphoneCalibration HeadPhoneCalibration { get; }

        /// <summary>
        /// Functions to support speaker calibration
        /// </summary>
        BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface.ISpeakerCalibration SpeakerCalibration { get; }
    }

    /// <summary>
    /// Handler for changes of the microphone sensitivity
    /// </summary>
    public delegate void MicrophoneSensitivityEventHandler(object sender, EventArgs<double> e);
}
