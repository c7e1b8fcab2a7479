/*
 * Declares the event delegate types and the two COM-visible contracts of the audiometer component.
 * IRemotingAudioMeter exposes channel, side, transducer, speaker and talk settings as integer
 * codes and booleans, plus Connect and ApplySettings. IRemotingAudioMeterEvents is an IDispatch
 * event interface with fixed DispIds 0 to 3. The COM-interop delegates at the bottom have the same
 * parameter lists as those event methods, so each can be bound to one of them. The other delegates
 * pass the remote kernel types or plain values, and SingletonRemote raises the ZalriVio connection
 * and message ones while it polls.
 */
using System;
using System.Runtime.Remoting.Lifetime;
using BriteMex.Kernel.RemoteAud.Types;
using BriteMex.Kernel.RemoteAud;
using BriteMex.Kernel.RemoteKernel.Types;
using BriteMex.Kernel.RemoteKernel;
using Microsoft.Win32;
using System.Runtime.InteropServices;

namespace RemotingAudioMeter
{
    //Define event delegates
    public delegate void OptionsNameChangedHandler(string optionsName); //Fires when Device Option Set name changes
    /// <summary>
    /// Carries a whole CVUMeterLevels object; its COM-facing counterpart is VuMeterDelegate, whose
    /// three floats match VuMeterEvent.
    /// </summary>
    public delegate void VUMeterChangedHandler(CVUMeterLevels vml);
    /// <summary>
    /// Receives the CPatientResponse object as a single argument, so a handler reads any detail
    /// from that object.
    /// </summary>
    public delegate void PatientResponseChangedHandler(CPatientResponse pr);
    /// <summary>
    /// Passes the new CSoundStatus object to the handler.
    /// </summary>
    public delegate void SoundStatusChangedHandler(CSoundStatus soundStatus);
    //OTO event delegates (BACK)
    public delegate void RemoteOptionsChangedHandler(CRemoteOptions options);
    /// <summary>
    /// Handlers get two settings objects, the full set and the delta, so they can either apply only
    /// the delta or replace everything.
    /// </summary>
    public delegate void RemoteMeasurementSettingsChangedHandler(CRemoteMeasSettings fullRMS, CRemoteMeasSettings deltaRMS);
    /// <summary>
    /// The flag is the new tray state, passed directly instead of being read back by the handler.
    /// </summary>
    public delegate void TrayModeChangedHandler(bool tray);
    /// <summary>
    /// Takes no arguments, so a handler must query the current connection state, such as
    /// DeviceConnected, itself.
    /// </summary>
    public delegate void ConnectedChangedHandler();
    /// <summary>
    /// Also takes no arguments; it only signals that a connect attempt has finished.
    /// </summary>
    public delegate void ConnectCompletedHandler();
    /// <summary>
    /// SingletonRemote raises this with its new connected flag whenever the flag changes and once
    /// on the very first poll, even when the value is false.
    /// </summary>
    public delegate void ZalriVioConnectedChangedHandler(bool fConnected);
    /// <summary>
    /// Passes the Exception object itself, so handlers can inspect its type and inner exceptions.
    /// </summary>
    public delegate void ZalriVioExceptionHandler(Exception ex);
    /// <summary>
    /// Carries a warning as plain text.
    /// </summary>
    public delegate void ZalriVioWarningHandler(string warning);
    /// <summary>
    /// SingletonRemote raises this with a text when the interface versions become unsupported, or
    /// when the kernel leaves AB tray mode.
    /// </summary>
    public delegate void ConnectivityMonitoringMessageHandler(string message);
    /// <summary>
    /// Passes an AcpEncoderInfo object to the handler.
    /// </summary>
    public delegate void AcpEncoderHandler(AcpEncoderInfo info);
    /// <summary>
    /// Passes an AcpKeyInfo object to the handler.
    /// </summary>
    public delegate void AcpKeyHandler(AcpKeyInfo info);

    //Event handler delegates for COM interop
    public delegate void VuMeterDelegate(float CH1val, float CH2_val, float MIC_val);
    /// <summary>
    /// Matches ErrorEvent, DispId 1, so connection errors reach COM clients as a single message
    /// string.
    /// </summary>
    public delegate void ErrorDelegate(string message);
    /// <summary>
    /// The flag is an int rather than a bool because DeviceConnectionChangedEvent and
    /// ZalriVioConnectionChangedEvent, DispIds 2 and 3, declare it that way, so dispatch clients
    /// receive an integer.
    /// </summary>
    public delegate void ConnectionChangedDelegate(int fConnected);

    //Interface definition of a COM class (typically designed for scripting use);
    //this interface isn't normally implemented by the component itself.
    [Guid("6141B98E-06E4-4CFB-90DC-4BAEFE9350E7")]
    [System.Runtime.InteropServices.ComVisible(true)]
    public interface IRemotingAudioMeter
    {
        ///<summary>
        ///Signals if a audiometer device is connected.
        ///</summary>
        bool DeviceConnected { get; }

        ///<summary>
        ///Invokes a process to establish a connection with the audiometer device.
        ///</summary>
        void Connect();
        
        ///<summary>
        ///CH1 Source. The values for CH1 Source are 0-8.  These values represent the following enumeration.
        ///  0: SineTone
        ///  1: NBN
        ///  2: NBS
        ///  3: Speech
        ///  4: None
        ///  5: Over-the-air SineTone
        ///  6: Over-the-air NBN
        ///  7: Over-the-air NBS
        ///  8: Over-the-air Speech
        ///</summary>
        int Ch1Src { set; get; }

        ///<summary>
        ///CH2 Source.  See CH1 Source for values.
        ///</summary>
        int Ch2Src { set; get; }

        ///<summary>
        ///CH1 Sound On State (On = true, Off = false)
        ///</summary>
        bool Ch1On { set; get; }

        ///<summary>
        ///CH2 Sound On State (On = true, Off = false)
        ///</summary>
        bool Ch2On { set; get; }

        /// <summary>
        /// Channel 1 Level
        /// </summary>
        int Ch1Level { set; get; }

        ///<summary>
        ///Channel 2 Level
        ///</summary>
        int Ch2Level { set; get; }

        ///<summary>
        ///CH1 Side.  The values for CH1 Side are 0-5.  These values represent the following enumeration.
        ///  0: Right
        ///  1: Left
        ///  2: Both Ears
        ///  3: Aided Left
        ///  4: Aided Right
        ///  5: AC Bilateral
        ///</summary>
        int Ch1Side { set; get; }

        ///<summary>
        ///CH2 Side.  See CH1 Side for values.
        ///</summary>
        int Ch2Side { set; get; }

        ///<summary>
        /// CH1 EP7 values.  The values for CH1 EP7 are 0-6.  
        /// These values represent the following enumeration.
        /// 0: Air Conduction.
        /// 1: Aided Air Conduction.
        /// 2: Bone Conduction.
        /// 3: Ear Inserts.
        /// 4: Sound Field.
        /// 6: Inactive.
        ///</summary>
        int Ch1Transducer { set; get; }

        ///<summary>
        ///CH2 EP7 - see CH1 EP7.
        ///</summary>
        int Ch2Transducer { set; get; }

        ///<summary>
        /// CH1 Speaker selection.  For audiometers with a sound field option, this 
        /// property selects which speaker to use.  The values for CH1 Speaker selection
        /// are 1=Left,2=Right.  Channel 1 has no affect when the EP7 property is used
        /// to designate the sound field speaker.
        ///</summary>
        int Ch1SpeakerSelection { set; get; }

        ///<summary>
        /// CH2 Speaker selection.  For audiometers with a sound field option, this 
        /// property selects which speaker to use.  The values for CH2 Speaker selection
        /// are 1=Left,2=Right.  Channel 2 only controls the State of the amplifiers
        /// (Mute/No Mute).
        ///</summary>
        int Ch2SpeakerSelection { set; get; }

        ///<summary>
        ///Returns the current connectivity state with ZalriVio to support the VUMeter controller.
        ///</summary>
        bool ZalriVioConnected { get; }

        ///<summary>
        /// Turn the Talk Forward On or Off (On = true, Off = false)
        ///</summary>
        bool TalkForwardOn { set; get; }

        ///<summary>
        /// Talk Forward level
        ///</summary>
        int TalkForwardLevel { set; get; }

        ///<summary>
        /// Turn the talkback On or Off (On = true, Off = false)
        ///</summary>
        bool TalkbackOn { set; get; }

        ///<summary>
        ///Talkback level
        ///</summary>
        int TalkbackLevel { set; get; }

        ///<summary>
        /// Applies the current EP7 settings and prompts the device to assume it.
        ///</summary>
        void ApplySettings();

        /// <summary>
        /// Returns the type of transducer connected for CH1.
        /// </summary>
        int Ch1TransducerType { get; }

        /// <summary>
        /// Returns the type of transducer connected for CH2.
        /// </summary>
        int Ch2TransducerType { get; }

        /// <summary>
        /// Specifies the type of speaker the device is using (left/right, monaural...). 
        /// The value is one of the following enumerated values. 
        /// 1: SpeakerModeIso
        /// 2: SpeakerModeAuto
        /// 3: SpeakerModeMonoLeft
        /// 4: SpeakerModeMonoRight
        /// </summary>
        int SpeakerMode { get; }

        /// <summary>
        /// Returns the type of device identified during the DCP exchange.
        /// </summary>
        int DeviceType { get; }

        /// <summary>
        /// Returns the serial number of the DCP device.
        /// </summary>
        string AudiometerSerialNumber { get; }
    }

    //Interface definition of an instance of a COM class;
    //this both describes properties and methods of the component
    //and describes events that the component generates.
    [Guid("C134C334-7E1C-4241-B8A2-47F9EF300683")]
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IRemotingAudioMeterEvents
    {
        ///<summary>
        ///VU Meter Event reports the instantaneous voltage levels for channels 1 and 2.
        ///</summary>
        [System.Runtime.InteropServices.DispId(0)]
        void VuMeterEvent(float CH1val, float CH2_val, float MIC_val);

        ///<summary>
        ///Error Event reports errors when connecting to a device.
        ///</summary>
        [System.Runtime.InteropServices.DispId(1)]
        void ErrorEvent(string message);

        ///<summary>
        ///Device connection state 
        ///</summary>
        [System.Runtime.InteropServices.DispId(2)]
        void DeviceConnectionChangedEvent(int fConnected);

        ///<summary>
        ///ZalriVio connection Event tells caller when ZalriVio is connected (running).
        ///</summary>
        [System.Runtime.InteropServices.DispId(3)]
        void ZalriVioConnectionChangedEvent(int fConnected);
    }
}
