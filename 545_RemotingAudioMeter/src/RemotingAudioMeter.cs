/*
 * Exposes a COM-visible audiometer control that lets a host read the remote audiometer's current
 * settings, stage new ones, and receive remote events as COM events. Setters never reach the
 * remote side: they write into the private rms object. Only ApplySettings, or ApplyInitialSetup on
 * connection changes, pushes rms to SingletonRemote.Instance.RemoteAud and then starts a fresh
 * one. Getters read the remote side's applied RemoteMeasSettings, so a staged value is not visible
 * through its getter until it is applied. The constructor wires up assembly resolution, error
 * forwarding and the connection and VU-meter callbacks before connectivity monitoring starts.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;
using System.IO;
using BriteMex.Kernel.RemoteAud;
using BriteMex.Kernel.RemoteKernel;
using Types = BriteMex.Kernel.RemoteAud.Types;

namespace RemotingAudioMeter
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(IRemotingAudioMeterEvents))]
    [Guid("7DCDF145-A133-438A-8492-09E46938375D")]
    [ComVisible(true)]
    public class RemotingAudioMeter : IRemotingAudioMeter
    {
        /// <summary>
        /// These are the host-facing signal codes. SignalType translates each one into the kernel's
        /// RSignalType, and any code not listed maps to Other.
        /// </summary>
        public const int RST_NoSignal = -1;
        public const int RST_Tone = 0;
        public const int RST_Warble = 1;
        public const int RST_NBN_Stimulus = 2;
        public const int RST_NBN_Masking = 3;
        public const int RST_WhiteNoise = 4;
        public const int RST_Mic = 5;
        public const int RST_SpeechNoise = 8;
        public const int RST_SourceA_Streaming = 22;
        public const int RST_SourceB_Streaming = 23;
        public const int RST_SourceA_Line = 54;
        public const int RST_SourceB_Line = 55;

        /// <summary>
        /// Bit 15 (32768) marks a source for sound-card mode. For example,
        /// RST_CalibratedSourceA_Line is 54 | 32768 = 32822. The Ch1Src and Ch2Src setters strip
        /// this bit and keep it as a separate flag.
        /// </summary>
        public const int RST_CalibratedSourceA_Streaming = RST_SourceA_Streaming | 32768;
        public const int RST_CalibratedSourceB_Streaming = RST_SourceB_Streaming | 32768;
        public const int RST_CalibratedSourceA_Line = RST_SourceA_Line | 32768;
        public const int RST_CalibratedSourceB_Line = RST_SourceB_Line | 32768;

        public const int ch_1 = 0;
        public const int ch_2 = 1;

        /// <summary>
        /// The setters cast transducer, side and speaker codes straight to the kernel enums, with
        /// no translation table.
        /// </summary>
        public const int Transducer_InsertPhone = 0;
        public const int Transducer_Phone = 1;
        public const int Transducer_HF_Phone = 2;
        public const int Transducer_BoneConductor = 3;
        public const int Transducer_SoundField = 4;

        public const int Side_Left = 0;
        public const int Side_Right = 1;
        public const int Side_Binoral = 2;

        public const int SpeakerSelection_None = 0;
        public const int SpeakerSelection_FrontLeft = 1;
        public const int SpeakerSelection_FrontRight = 2;
        /// <summary>
        /// The Socket values are single bits (1, 2, 4, 8). FrontLeft and FrontRight reuse the
        /// values 1 and 2 of Socket1 and Socket2.
        /// </summary>
        public const int SpeakerSelection_Socket1 = 1;
        public const int SpeakerSelection_Socket2 = 2;
        public const int SpeakerSelection_Socket3 = 4;
        public const int SpeakerSelection_Socket4 = 8;

        /// <summary>
        /// The constructor captures execAssembly and asmPath for CurrentDomain_AssemblyResolve,
        /// which loads unresolved references from asmPath.
        /// </summary>
        private Assembly execAssembly;
        private string asmPath;

        /// <summary>
        /// This is the staging area for pending setting changes. It is replaced by a new empty
        /// CRemoteMeasSettings after each push, so every batch carries only the fields set since
        /// the last push.
        /// </summary>
        private CRemoteMeasSettings rms;

        /// <summary>
        /// Connection states are reported to the host as 1 for connected and 0 for disconnected.
        /// </summary>
        public event VuMeterDelegate VuMeterEvent;
        public event ErrorDelegate ErrorEvent;
        public event ConnectionChangedDelegate DeviceConnectionChangedEvent;
        public event ConnectionChangedDelegate ZalriVioConnectionChangedEvent;

        /* Constructor */
        public RemotingAudioMeter()
        {
            execAssembly = Assembly.GetExecutingAssembly();
            asmPath = Path.GetDirectoryName(execAssembly.Location);
            // Assembly resolution is hooked before the constructor touches the referenced
            // Jalvetro assemblies below. A referenced assembly that cannot be found by the
            // default probing is then loaded from this DLL's own folder.
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
            rms = new CRemoteMeasSettings();
            // The initial setup is pushed here only when both the ZalriVio link and the device are
            // already up. Otherwise it happens later, from the connection handlers.
            if (ZalriVioConnected)
                if (DeviceConnected)
                    ApplyInitialSetup();

            SingletonRemote.Instance.ZalriVioConnectionChanged += new ZalriVioConnectedChangedHandler(Instance_ZalriVioConnectionChanged);

            SingletonRemote.Instance.RemoteCallback.VUMeterChangedEvent += new VUMeterChangedHandler(RemoteCallback_VUMeterChangedEvent);
            SingletonRemote.Instance.RemoteCallback.ZalriVioExceptionEvent += new ZalriVioExceptionHandler(RemoteCallback_ZalriVioExceptionEvent);
            SingletonRemote.Instance.RemoteCallback.ZalriVioWarningEvent += new ZalriVioWarningHandler(RemoteCallback_ZalriVioWarningEvent);
            SingletonRemote.Instance.RemoteCallback.DeviceConnectedChangedEvent += new ConnectedChangedHandler(RemoteCallback_DeviceConnectedChangedEvent);
            // Monitoring starts last, after every callback above has been attached.
            SingletonRemote.Instance.StartConnectivityMonitoring();
        }
        /// <summary>
        /// Pushes a fixed baseline: audiometry mode, both channels and both talk paths off, phones
        /// on both channels, all intensities at -100 and sound-card mode off. The baseline is
        /// written into the current rms, so staged fields it does not touch, such as a side or
        /// speaker selection, are pushed along with it. rms is then replaced by an empty object.
        /// </summary>
        private void ApplyInitialSetup()
        {
            rms.AudiometerTestMode = BriteMex.Kernel.RemoteAud.Types.AudiometerTestMode.Audiometry;
            rms.Ch1On = false;
            rms.Ch2On = false;
            rms.TalkbackOn = false;
            rms.TalkForwardOn = false;
            rms.Ch1Transducer = BriteMex.Kernel.RemoteAud.Types.TransducerSelection.Transducer_Phone;
            rms.Ch2Transducer = BriteMex.Kernel.RemoteAud.Types.TransducerSelection.Transducer_Phone;
            rms.SpeechIntensity1 = rms.ToneIntensity1 = -100;
            rms.SpeechIntensity2 = rms.ToneIntensity2 = -100;
            rms.SoundcardMode = false;
            SingletonRemote.Instance.RemoteAud.RemoteMeasSettings = rms;
            rms = new CRemoteMeasSettings();         // only change the settings you need for your plugin.
        }
        /// <summary>
        /// The runtime calls this when normal probing fails. It compares the simple name (the text
        /// before the first comma) of the requested assembly with each reference of this assembly.
        /// For example, a request for "Foo, Culture=neutral, PublicKeyToken=null" matches the
        /// reference "Foo" and loads asmPath\Foo.dll. A name that is not a direct reference returns
        /// null, and the load then fails as usual.
        /// </summary>
        private System.Reflection.Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            Assembly assembly = null;
            string otherAsm;
            System.Reflection.AssemblyName[] refAssemblies = execAssembly.GetReferencedAssemblies();
            foreach (AssemblyName asmName in refAssemblies)
            {
                if (asmName.FullName.Substring(0, asmName.FullName.IndexOf(",")) == args.Name.Substring(0, args.Name.IndexOf(",")))
                {
                    otherAsm = Path.Combine(asmPath, args.Name.Substring(0, args.Name.IndexOf(",")) + ".dll");
                    // LoadFile loads by exact path, so the DLL must sit next to this assembly
                    // under the same simple name.
                    assembly = Assembly.LoadFile(otherAsm);
                    break;
                }
            }
            return assembly;
        }
        private void RemoteCallback_DeviceConnectedChangedEvent()
        {

            // The callback carries no argument, so the device state is read from the remote side
            // when the event fires.
            bool fConnected = SingletonRemote.Instance.RemoteAud.Connected;
            // This gates on the device event's subscriber. If the host has not hooked
            // DeviceConnectionChangedEvent, neither the reset nor the device notification
            // happens.
            if (DeviceConnectionChangedEvent != null)
            {
                // Any connection change, including a disconnect, pushes the baseline before the
                // host hears about the change.
                ApplyInitialSetup();
                if (DeviceConnectionChangedEvent != null)
                    DeviceConnectionChangedEvent(fConnected ? 1 : 0);
            }
        }
        /// <summary>
        /// This handler handles any unhandled exceptions which occur in the plugin
        /// (like array index out of bounds). It passes the error to the host 
        /// for display.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="ex"></param>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs ex)
        {
            // ExceptionObject is cast to Exception, and the message string is all the host
            // receives.
            Exception exception = (Exception)ex.ExceptionObject;
            if (ErrorEvent != null)
                ErrorEvent(exception.Message);
        }
        /// <summary>
        /// Warnings and exceptions from the ZalriVio side both reach the host as plain text through
        /// the single ErrorEvent, so the host cannot tell them apart.
        /// </summary>
        private void RemoteCallback_ZalriVioWarningEvent(String warning)
        {
            if(ErrorEvent != null)
                ErrorEvent(warning);
        }
        private void RemoteCallback_ZalriVioExceptionEvent(Exception ex)
        {
            if(ErrorEvent != null)
                ErrorEvent(ex.Message);
        }

        private void Instance_ZalriVioConnectionChanged(bool fConnected)
        {
            // The host is told about the link change first, whatever the device state.
            if (ZalriVioConnectionChangedEvent != null)
                ZalriVioConnectionChangedEvent(fConnected ? 1 : 0);
            // A disconnect only notifies the host, and no settings are pushed.
            if (fConnected)
            {
                bool isConnected = SingletonRemote.Instance.RemoteAud.Connected;
                if (isConnected)
                {
                    // When the host has subscribed to DeviceConnectionChangedEvent, the device
                    // handler called next pushes the baseline a second time and then reports the
                    // device state.
                    ApplyInitialSetup();
                    RemoteCallback_DeviceConnectedChangedEvent();
                }
            }
        }

        /// <summary>
        /// This handler handles the VU Meter changed events.
        /// </summary>
        /// <param name="vml"></param>
        void RemoteCallback_VUMeterChangedEvent(CVUMeterLevels vml)
        {
            // The three levels are passed in the order channel 1, channel 2, microphone.
            if (VuMeterEvent != null)
                VuMeterEvent(vml.dBCh1.Value, vml.dBCh2.Value, vml.dBMic.Value);
        }
        public bool DeviceConnected
        {
            get
            {
                // The ZalriVio link is checked first, so RemoteAud is not queried while that link
                // is down.
                if (!SingletonRemote.Instance.ZalriVioConnected)
                    return false;
                return SingletonRemote.Instance.RemoteAud.Connected;
            }
        }

        public void Connect()
        {
            // Connect is skipped only when the device is already connected. While the ZalriVio
            // link is down, DeviceConnected is false, so the call is still made.
            if (!DeviceConnected)
                SingletonRemote.Instance.RemoteAud.Connect();
        }
        public bool ZalriVioConnected
        {
            get
            {
                return SingletonRemote.Instance.ZalriVioConnected;
            }
        }
        
        /// <summary>
        /// RST_NoSignal and any unknown code both give Other. For example, the code 6 cannot be
        /// told apart from no signal.
        /// </summary>
        private Types.RSignalType SignalType(int source)
        {
            switch (source)
            {
                case RST_NoSignal:
                    return Types.RSignalType.Other;
                case RST_Mic:
                    return Types.RSignalType.Mic;
                case RST_NBN_Masking:
                    return Types.RSignalType.NBN_Masking;
                case RST_NBN_Stimulus:
                    return Types.RSignalType.NBN_Stimulus;
                case RST_SourceA_Streaming:
                    return Types.RSignalType.SourceA_Streaming;
                case RST_SourceB_Streaming:
                    return Types.RSignalType.SourceB_Streaming;
                case RST_SourceA_Line:
                    return Types.RSignalType.SourceA_Line;
                case RST_SourceB_Line:
                    return Types.RSignalType.SourceB_Line;
                case RST_SpeechNoise:
                    return Types.RSignalType.SpeechNoise;
                case RST_Tone:
                    return Types.RSignalType.Tone;
                case RST_Warble:
                    return Types.RSignalType.Warble;
                case RST_WhiteNoise:
                    return Types.RSignalType.WhiteNoise;
                default:
                    return Types.RSignalType.Other;
            }


        }
        /// <summary>
        /// These flags come from bit 15 of the last value set through Ch1Src and Ch2Src. They
        /// survive ApplySettings and feed both the Src getters and SoundcardMode.
        /// </summary>
        private bool ch1SoundCardMode = false;
        private bool ch2SoundCardMode = false;
        public int Ch1Src
        {
            get
            {
                // Ch1Src holds only an RSignalType, so the getter adds bit 15 back from the local
                // flag.
                return (int)SingletonRemote.Instance.RemoteAud.RemoteMeasSettings.Ch1Src.Value | (ch1SoundCardMode ? 32768 : 0);
            }
            set
            {
                // Trace: the value 32822 (RST_CalibratedSourceA_Line) masks to 54, sets the flag
                // and maps to SourceA_Line. The value 54 maps the same way but clears the flag.
                int ch1Src = value & 32767;
                ch1SoundCardMode = (value & 32768) > 0;
                Types.RSignalType cha = SignalType(ch1Src);
                rms.Ch1Src = cha;
                // The test mode depends on where the mapped type falls in RSignalType relative to
                // SpeechNoise. Ch1Src and Ch2Src both write the same AudiometerTestMode, so
                // whichever setter runs last before ApplySettings decides it.
                if(cha > Types.RSignalType.SpeechNoise)
                    rms.AudiometerTestMode = Types.AudiometerTestMode.Speech;
                else
                    rms.AudiometerTestMode = Types.AudiometerTestMode.Audiometry;
            }
        }
        public int Ch2Src
        {
            get
            {
                return (int)SingletonRemote.Instance.RemoteAud.RemoteMeasSettings.Ch2Src.Value | (ch2SoundCardMode ? 32768 : 0);
            }
            set
            {
                // Same decoding as Ch1Src, applied to channel 2.
                int ch2Src = value & 32767;
                ch2SoundCardMode = (value & 32768) > 0;
                Types.RSignalType cha = SignalType(ch2Src);
                rms.Ch2Src = cha;
                if(cha > Types.RSignalType.SpeechNoise)
                    rms.AudiometerTestMode = Types.AudiometerTestMode.Speech;
                else
                    rms.AudiometerTestMode = Types.AudiometerTestMode.Audiometry;
            }
        }
        /// <summary>
        /// As with the other settable properties, the getter reads the applied remote value while
        /// the setter only stages into rms.
        /// </summary>
        public bool Ch1On
        {
            get
            {
                return SingletonRemote.Instance.RemoteAud.RemoteMeasSettings.Ch1On.Value;
            }
            set
            {
                rms.Ch1On = value;
            }
        }
        public bool Ch2On
        {
            get
            {
                return SingletonRemote.Instance.RemoteAud.RemoteMeasSettings.Ch2On.Value;
            }
            set
            {
                rms.Ch2On = value;
            }
        }
        public int Ch1Level
        {
            get
            {
                return SingletonRemote.Instance.RemoteAud.RemoteMeasSettings.ToneIntensity1.Value;
            }
            set
            {
                // One level sets both the tone and the speech intensity for the channel, but the
                // getter returns only the tone intensity.
                rms.ToneIntensity1 = (short)value;
                rms.SpeechIntensity1 = (short)value;
            }
        }
        public int Ch2Level
        {
            get
            {
                return SingletonRemote.Instance.RemoteAud.RemoteMeasSettings.ToneIntensity2.Value;
            }
            set
            {
                rms.ToneIntensity2 = (short)value;
                rms.SpeechIntensity2 = (short)value;
            }
        }
        public int Ch1Side
        {
            get
            {
                return (int)SingletonRemote.Instance.RemoteAud.RemoteMeasSettings.Ch1Side.Value;
            }
            set
            {
                // The int is cast to the kernel enum without a range check, so an undefined number
                // is staged as is.
                rms.Ch1Side = (Types.RoutingSelection)value;
            }
        }
        public int Ch2Side
        {
            get
            {
                return (int)SingletonRemote.Instance.RemoteAud.RemoteMeasSettings.Ch2Side.Value;
            }
            set
            {
                rms.Ch2Side = (Types.RoutingSelection)value;
            }
        }
        public int Ch1Transducer
        {
            get
            {
                return (int)SingletonRemote.Instance.RemoteAud.RemoteMeasSettings.Ch1Transducer.Value;
            }
            set
            {
                rms.Ch1Transducer = (BriteMex.Kernel.RemoteAud.Types.TransducerSelection)value;
            }
        }
        public int Ch2Transducer
        {
            get
            {
                return (int)SingletonRemote.Instance.RemoteAud.RemoteMeasSettings.Ch2Transducer.Value;
            }
            set
            {
                rms.Ch2Transducer = (BriteMex.Kernel.RemoteAud.Types.TransducerSelection)value;
            }
        }
        public int Ch1SpeakerSelection
        {
            get
            {
                return (int)SingletonRemote.Instance.RemoteAud.RemoteMeasSettings.Ch1SpeakerSelection.Value;
            }
            set
            {
                rms.Ch1SpeakerSelection = (BriteMex.Kernel.RemoteAud.Types.SpeakerSelection)value;
            }
        }
        public int Ch2SpeakerSelection
        {
            get
            {
                return (int)SingletonRemote.Instance.RemoteAud.RemoteMeasSettings.Ch2SpeakerSelection.Value;
            }
            set
            {
                rms.Ch2SpeakerSelection = (BriteMex.Kernel.RemoteAud.Types.SpeakerSelection)value;
            }
        }
        public bool TalkForwardOn
        {
            get
            {
                return SingletonRemote.Instance.RemoteAud.RemoteMeasSettings.TalkForwardOn.Value;
            }
            set
            {
                rms.TalkForwardOn = value;
            }
        }
        public int TalkForwardLevel
        {
            get
            {
                return SingletonRemote.Instance.RemoteAud.RemoteMeasSettings.TalkForwardLevel.Value;
            }
            set
            {
                // Levels are narrowed to short, as in the other level setters.
                rms.TalkForwardLevel = (short)value;
            }
        }

        public bool TalkbackOn
        {
            get
            {
                return SingletonRemote.Instance.RemoteAud.RemoteMeasSettings.TalkbackOn.Value;
            }
            set
            {
                rms.TalkbackOn = value;
            }
        }
        public int TalkbackLevel
        {
            get
            {
                return SingletonRemote.Instance.RemoteAud.RemoteMeasSettings.TalkbackLevel.Value;
            }
            set
            {
                rms.TalkbackLevel = (short)value;
            }
        }
        /// <summary>
        /// Pushes everything staged in rms. LevelStep is forced to 10, and SoundcardMode follows
        /// the two channel flags. When either flag is set, the streaming and line-in levels are
        /// zeroed.
        /// </summary>
        public void ApplySettings()
        {
            rms.LevelStep = 10;
            rms.SoundcardMode = ch1SoundCardMode || ch2SoundCardMode;
            if (ch1SoundCardMode || ch2SoundCardMode)
            {
                rms.StreamingLevelA = 0;
                rms.StreamingLevelB = 0;
                rms.LineInLevelA = 0;
                rms.LineInLevelB = 0;
            }

            // UseMultispeaker stays null when neither speaker selection was staged, and becomes
            // true when either staged selection is nonzero. Trace: Ch1 = 0 and Ch2 = 4 first give
            // false, then the second test sees false and yields true. Ch1 = 1 with Ch2 unset gives
            // true.
            bool? multispeaker = null;
            if (rms.Ch1SpeakerSelection != null)
                multispeaker = ((int)rms.Ch1SpeakerSelection) != 0;
            if (rms.Ch2SpeakerSelection != null)
                if ((multispeaker == null) || ((bool)multispeaker == false))
                    multispeaker = ((int)rms.Ch2SpeakerSelection) != 0;
            rms.UseMultispeaker = multispeaker;
            // After the push, rms starts over empty, so the next ApplySettings sends only what is
            // set again, while the sound-card flags carry over.
            SingletonRemote.Instance.RemoteAud.RemoteMeasSettings = rms;
            rms = new CRemoteMeasSettings();
        }
        public int Ch1TransducerType
        {
            get
            {
                // This read-only transducer type comes from TransType1 in the remote settings,
                // which is a separate field from the selected transducer returned by
                // Ch1Transducer.
                return (int)SingletonRemote.Instance.RemoteAud.RemoteMeasSettings.TransType1.Value;
            }
        }
        public int Ch2TransducerType
        {
            get
            {
                return (int)SingletonRemote.Instance.RemoteAud.RemoteMeasSettings.TransType2.Value;
            }
        }

        /// <summary>
        /// To retrieve speaker runmode. Returns 1 if the sound field is on the line output,
        /// otherwise 0.
        /// </summary>
        public int SpeakerMode {
            get
            {
                if (SingletonRemote.Instance.RemoteAud.IsSoundFieldOnLineOutput())
                    return 1;
                else
                    return 0;
            }
        }

        /// <summary>
        /// This property returns the type of audiometer device currently 
        /// being used.
        /// </summary>
        public int DeviceType {
            get
            {
                return (int)SingletonRemote.Instance.RemoteAud.RemoteMeasSettings.Audiometer.Value;
            }
        }

        /// <summary>
        /// This property returns the serial number of this audiometer.
        /// </summary>
        public String AudiometerSerialNumber
        {
            get
            {
                return SingletonRemote.Instance.RemoteAud.SerialNumber;
            }
        }
    }
}
