/*
 * Exposes the audiometer and its audiogram to remote clients over .NET Remoting by wrapping the
 * Aud plugin's service and audio device. The constructor finds that service and subscribes to its
 * device and configuration events. Each event is turned into a transport type and broadcast
 * asynchronously to every client in a static callback table keyed by remoting object URI. Clients
 * call back in to read or change measurement settings, options and licenses, store data, inject
 * control-panel events, and exchange audiogram changes as delta XML. Work that must touch the
 * UI-owned plugin is marshalled onto the main thread through the host's sync object or the
 * Synchronizer singleton.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;
using BriteMex.Kernel;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Data;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI;
using BriteMex.Kernel.Logic.Service;
using BriteMex.Kernel.RemoteAud;
using BriteMex.Kernel.UI;
using BriteMex.Kernel.UI.Process;
using BriteMex.Data.Audiogram;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Data.Audiogram.Aud200;
using BriteMex.License;
using BriteMex.LowLevelUtility;


using BriteMex.Data.Audiogram.Aud200_5;
using BriteMex.Utility;
using Image = System.Drawing.Image;
using Bitmap = System.Drawing.Bitmap;
using System.ComponentModel;
using BriteMex.Diagnostics;
using SRremote;
using BriteMex.Kernel.RemoteAud.Types;
using AudiometerTestMode = BriteMex.Plugin.Aud.AudiometerTestMode;
using IMeasurementSettings = BriteMex.Plugin.Aud.IMeasurementSettings;

namespace BriteMex.Kernel.RemoteAud
{
    /// <summary>
    /// Remote facade over one audiometer. As a MarshalByRefObject, clients reach an instance by
    /// reference through a proxy, so every public member runs on a remoting thread unless it
    /// marshals itself onto the main thread.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class RemoteAud : MarshalByRefObject
    {
        
        /// <summary>
        /// Static lock taken by SyncToMain, so property writes marshalled to the main thread are
        /// serialized across all instances and AppDomains that share this static, not only within
        /// one object.
        /// </summary>
        private static readonly object mutex = new object();

        /// <summary>
        /// Parameterless delegate used to hand connect_NoInvoke to the sync object's Invoke.
        /// </summary>
        private delegate void ConnectDelegate();
        /// <summary>
        /// Delegate for main-thread work that returns a value, such as collectDeltaXmlData or the
        /// audiogram clone in the DeltaXmlData setter.
        /// </summary>
        private delegate object FunctionInvoke();
        
        /// <summary>
        /// Sync object - Used for marshaling to main thread
        /// </summary>
        ISynchronizeInvoke syncObject;

        /// <summary>
        /// Host service singleton, captured once in the constructor. It supplies the sync object,
        /// the plugin list, and the active-plugin checks used by Connect and
        /// IsCurrentPluginAudiometry.
        /// </summary>
        readonly ServiceInterface service;
        /// <summary>
        /// Aud plugin service found in the constructor's plugin scan. Every audiogram,
        /// configuration and session operation in this class goes through it.
        /// </summary>
        readonly AudService audService;
        /// <summary>
        /// Audiometer taken from audService.Audiogram's owner service; the connection checks,
        /// settings reads and writes, and sound status all use this single reference.
        /// </summary>
        readonly IAudioDevice audioDevice;
        /// <summary>
        /// Constant reported unchanged by InterfaceVersion, so clients can compare it with the
        /// version they were built against.
        /// </summary>
        private const string _version = "1.00.02.00";

        /// <summary>
        /// Last value written to Beep. The getter returns this flag, not the device's actual output
        /// state.
        /// </summary>
        bool _beep = false;

        //The key is the identifier of the clients who attach to this server.
        //NOTE: Multiple instances of RemoteAud 'services'/'objects' may be running at the same time (provided by multiple calls to CreateInstance/Connect method of the 'service')
        //RemoteAud will be running in different AppDomains (managed to be on separate threads)
        static Dictionary<string, IRemoteAudCallback> remCallbackClients = new Dictionary<string, IRemoteAudCallback>();	

        /// <summary>
        /// Order matters here. The host service must exist, then the Aud service must be found, and
        /// only then can events be subscribed and Init applied to the device. Either missing
        /// service aborts construction with a RemotingException, so the client never gets a
        /// half-built object.
        /// </summary>
        public RemoteAud()
        {
            // Records use of this remote interface and writes the method name to the verbose trace
            // before any lookup can fail.
            TrackingAnalyst.Instance.TrackFeature("Interface.RemoteAud");
            OdsTrace.Instance.WriteVerbose(MethodBase.GetCurrentMethod().Name);

            service = ServiceInterface.Instance;

            if (service == null)
            {
                // Both failure messages are returned to the remote caller inside a
                // RemotingException instead of a null object.
                string errMessage = "RemoteAud says: Unable to connect to ZalriVio's ServiceInterface";
                throw new System.Runtime.Remoting.RemotingException(errMessage);
            }

            //Retrieve the sync object which the class will use when invoking
            //service methods from its own thread.
            syncObject = service.SyncObject;

            //Locate the required plugin - Aud
            foreach (BriteMex.Kernel.Data.Types.Plugin p in service.Plugins)
            {
                // Each plugin is probed on its own. An exception while reading one plugin is
                // traced and the scan goes on to the next plugin.
                try
                {
                    // Matches on the exact type name string; every other plugin is skipped.
                    if (p.TypeName != "BriteMex.Plugin.Aud.AudPlugin")
                        continue;

                    // A matching plugin that does not implement IPluginEx is skipped. If several
                    // plugins match, audService ends up holding the last service that was
                    // assigned.
                    IPluginEx pluginEx = p.Instance as BriteMex.Plugin.IPluginEx;
                    if (pluginEx == null)
                        continue;

                    audService = pluginEx.service as AudService;
                }
                catch (Exception ex)
                {
                    OdsTrace.Instance.TraceException(ex);
                }
            }

            // Reached when no plugin matched or the matching plugin's service is not an
            // AudService.
            if (audService == null)
            {
                
                string errMessage = "Unable to get Aud service interface";
                throw new System.Runtime.Remoting.RemotingException(errMessage);
            }

            #region Event Handling

            // All three configuration sections share one handler, so a change in any of them sends
            // the same full CRemoteOptions snapshot to the clients.
            audService.Configuration.PluginConfiguration.OptionsChanged += new EventHandler(PluginConfiguration_OptionsChanged);
            audService.Configuration.ToneMeasurementSettings.OptionsChanged += new EventHandler(PluginConfiguration_OptionsChanged);
            audService.Configuration.GeneralMeasurementSettings.OptionsChanged += new EventHandler(PluginConfiguration_OptionsChanged);

            //Retrieve reference to audiometer
            audioDevice = audService.Audiometer;

            
            // Each device event handler below converts the plugin's event arguments into a
            // transport type and passes it to the matching Fire method, which broadcasts it to all
            // attached clients.
            audioDevice.MeasurementSettingsChanged += new EventHandler<MeasurementSettingsEventArgs>(audioDevice_MeasurementSettingsChanged);
            audioDevice.PatientResponse += new EventHandler<PatientResponseEventArgs>(audioDevice_PatientResponseChanged);
            audioDevice.VuMeterChanged += new EventHandler<VUMeterChangedEventArgs>(audioDevice_VUMeterChanged);
            audioDevice.ConnectedChanged += new EventHandler(_audioDevice_ConnectedChanged);
            audioDevice.ConnectCompleted += new AsyncCompletedEventHandler(_audioDevice_ConnectCompleted);
            audioDevice.SoundStatusChanged += new EventHandler<SoundStatusEventArgs>(_audioDevice_SoundStatusChanged);
            // Control-panel key and encoder events come from the Aud service, not the device. They
            // get a sequence number in acp_KeyEvent and acp_EncoderEvent before they are
            // broadcast.
            audService.AcpEncoderEventToClient += new EventHandler<AcpEncoderEventArgs>(acp_EncoderEvent);
            audService.AcpKeyEventToClient += new EventHandler<AcpKeyEventArgs>(acp_KeyEvent);
            #endregion 

            // Runs last, after all subscriptions are in place, so the device-settings change it
            // may cause reaches the clients through audioDevice_MeasurementSettingsChanged.
            Init();
        }

        /// <summary>
        /// Joins the numbers with a dot by appending a dot after each one and then dropping the
        /// trailing dot. For example, {1, 2, 3} becomes "1.2.3". An empty array leaves the builder
        /// empty, so the Remove call with start -1 throws ArgumentOutOfRangeException.
        /// </summary>
        private static string intArray2String(int[] intArray)
        {
            StringBuilder buf = new StringBuilder();

            foreach (int i in intArray)
            {
                buf.Append(i);
                buf.Append(".");
            }

            buf.Remove(buf.Length - 1, 1); //Remove the lastly appended separator
            return buf.ToString();
        }

        /// <summary>
        /// The sender and event arguments are ignored. RemoteOptions is read fresh from the
        /// configuration at the moment the event fires.
        /// </summary>
        void PluginConfiguration_OptionsChanged(object sender, EventArgs e)
        {
            FireOptionsEvent(this.RemoteOptions);
        }

        /// <summary>
        /// Copies both channel statuses through TypeConverter and keeps the device time stamp. The
        /// polled SoundStatus property does not set a time stamp.
        /// </summary>
        void _audioDevice_SoundStatusChanged(object sender, SoundStatusEventArgs e)
        {
            CSoundStatus cSoundStatus = new CSoundStatus();
            cSoundStatus.soundStatus1 = TypeConverter.Convert(e.SoundStatus1);
            cSoundStatus.soundStatus2 = TypeConverter.Convert(e.SoundStatus2);
            cSoundStatus.timeStamp = e.TimeStamp;
            FireSoundStatusEvent(cSoundStatus);
        }

        void _audioDevice_ConnectedChanged(object sender, EventArgs e)
        {
            FireConnectedChangedEvent();
        }

        void _audioDevice_ConnectCompleted(object sender, EventArgs e)
        {
            FireConnectCompletedEvent();
        }

        /// <summary>
        /// Forwards only the left and right response flags to the clients.
        /// </summary>
        void audioDevice_PatientResponseChanged(object sender, PatientResponseEventArgs e)
        { 
            CPatientResponse pr = new CPatientResponse();
            pr.LeftResponseOn = e.LeftResponseOn;
            pr.RightResponseOn = e.RightResponseOn;
            FirePatientResponseEvent(pr);
        }

        /// <summary>
        /// Passes the three levels (channel 1, channel 2 and microphone) on unchanged.
        /// </summary>
        void audioDevice_VUMeterChanged(object sender, VUMeterChangedEventArgs e)
        {
            CVUMeterLevels cvml = new CVUMeterLevels();
            cvml.dBCh1 = e.dBCh1;
            cvml.dBCh2 = e.dBCh2;
            cvml.dBMic = e.dBMic;
            FireVUMeterEvent(cvml);
        }

        /// <summary>
        /// The settings converted from e.Full together with e.Delta go to
        /// FireMeasurementSettingsEvent as its second argument. The settings converted from e.Full
        /// alone go as its first argument.
        /// </summary>
        void audioDevice_MeasurementSettingsChanged(object sender, MeasurementSettingsEventArgs e)
        {
            CRemoteMeasSettings fullRMS = RmsHelper.MeasurementSettings2CRemoteMeasSettings(e.Full, e.Delta);

            CRemoteMeasSettings deltaRMS = RmsHelper.MeasurementSettings2CRemoteMeasSettings(e.Full);

            FireMeasurementSettingsEvent(deltaRMS, fullRMS);
        }

        /// <summary>
        /// Puts the device in a neutral start state: both channels off and not reversed, 1000 Hz on
        /// both channels, and continuous presentation. The settings are only pushed when the device
        /// is connected and reports that it can be controlled; otherwise nothing is sent.
        /// </summary>
        void Init()
        {
            MeasurementSettings settings = new MeasurementSettings(false);
            settings.Channel1Reverse = false;
            settings.Channel2Reverse = false;

            settings.Channel1On = false;
            settings.Channel2On = false;

            settings.TonePoint.Freq1 = 1000;
            settings.TonePoint.Freq2 = 1000;

            settings.MeasCond.PresentType1 = TPresentType.Cont;
            settings.MeasCond.PresentType2 = TPresentType.Cont;

            if(audioDevice.Connected && audioDevice.DeviceCapabilities.CanBeControlled)
                audioDevice.SetMeasurementSettings(settings);
        }

        /// <summary>
        /// Only a lease still in its Initial state can have its times changed, so the zero initial
        /// lease time is set only then. An already active lease is returned unchanged.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            System.Runtime.Remoting.Lifetime.ILease lease = (System.Runtime.Remoting.Lifetime.ILease)base.InitializeLifetimeService();
            if (lease.CurrentState == System.Runtime.Remoting.Lifetime.LeaseState.Initial)
            {
                lease.InitialLeaseTime = TimeSpan.Zero;  // infinite lifetime
            }
            return lease;
        }

        public string InterfaceVersion
        {
            get { return _version; }
        }

        public bool Connected
        {
            get { return audioDevice.Connected; }
        }

        /// <summary>
        /// Compares only the first active plugin alias with the exact string "Audiometry".
        /// </summary>
        public bool IsCurrentPluginAudiometry
        {
            get { return service.ActivePluginAlias[0] == "Audiometry"; }
        }

        /// <summary>
        /// When called from a remoting thread, the connect runs synchronously on the main thread
        /// through Invoke, so this method returns only after the modality switch and the connect
        /// request have been made.
        /// </summary>
        public void Connect()
        { 
            if (syncObject.InvokeRequired) 
            {

                //In this situation you'll be calling the object's ConnectAsync method on the Main thread.
                //In this case, no background thread will be involved.
                ConnectDelegate d = new ConnectDelegate(connect_NoInvoke);
                syncObject.Invoke(d, new object[] { });
            } 
            else
            {
                connect_NoInvoke();
            }
        }

        /// <summary>
        /// The check is repeated after the modality change request because that request can fail.
        /// If Audiometry is still not active, the error is traced and the method returns without
        /// connecting or throwing, so the caller gets no sign of the failure.
        /// </summary>
        private void connect_NoInvoke()
        {
            if (!service.IsActivePluginAudiometry)
            {
                changeTestModality("BriteMex.Plugin.Aud.ToneAudiogram");
            }
            if (!service.IsActivePluginAudiometry) // the test modality change failed
            {
                OdsTrace.Instance.WriteError("RemoteAud.connect_NoInvoke says: Could not activate ToneAudiogram TM");
                return;
            }
            else
            {
                audService.Connect();
            }
        }

        /// <summary>
        /// Asks the tray control singleton to switch to the test modality with the given type name.
        /// </summary>
        private static void changeTestModality(string testModality)
        {
            TrayControlSingleton.Instance.RequestChangeTestModality(testModality);
        }

        /// <summary>
        /// Forwarded straight to the Aud service on the caller's thread, without marshalling to the
        /// main thread.
        /// </summary>
        public void FrequencyChangeOnStore()
        {
            audService.FrequencyChangeOnStore();
        }

        /// <summary>
        /// Like FrequencyChangeOnStore, this is a direct forward on the caller's thread.
        /// </summary>
        public void TurnMaskingOffOnStore()
        {
            audService.TurnMaskingOffOnStore();
        }

        /// <summary>
        /// Read from the device information each time it is requested; this class keeps no cached
        /// copy.
        /// </summary>
        public string SerialNumber
        {
            get
            {
                return audioDevice.DeviceInfo.SerialNumber;
            }
        }

        public DateTime CalibrationDate
        {
            get
            {
                return audioDevice.DeviceInfo.DateOfLastCalibration;
            }
        }

        /// <summary>
        /// With no audiogram loaded the getter returns an empty string, and the setter ignores null
        /// or empty values. So writing back an unchanged default has no effect. Non-empty values
        /// are applied as a modification through the Synchronizer, which sends the change to the
        /// Aud service's ModifyData.
        /// </summary>
        public string Tester
        {
            get 
            {
                if (audService.Audiogram != null)
                    return audService.Audiogram.AudiometricProperty.Tester;
                else
                    return String.Empty;
            }
            
            set
            {
                if (!String.IsNullOrEmpty(value))
                    Synchronizer.GetInstance().Synchronize((obj) =>
                        {
                            var testerChange = new AudiometricPropertiesTesterChange();
                            testerChange.Tester = value;

                            audService.ModifyData(testerChange);
                        });
            }
        }

        /// <summary>
        /// Mirrors Tester. DateTime.MinValue is returned when no audiogram is loaded and is ignored
        /// on write. Any other date is sent as a test-date modification through the Synchronizer.
        /// </summary>
        public DateTime TestDate
        {
            get
            {
                if (audService.Audiogram != null)
                    return audService.Audiogram.AudiometricProperty.DateTestPerformed;
                else
                    return DateTime.MinValue;
            }

            set
            {
                if (value != DateTime.MinValue)
                    Synchronizer.GetInstance().Synchronize((obj) =>
                        {
                            var testDateChange = new AudiometricPropertiesTestDateChange();
                            testDateChange.TestDate = value;

                            audService.ModifyData(testDateChange);
                        });
            }
        }

        /// <summary>
        /// Maps the remote transducer and side to a plugin transducer and then asks the device
        /// capabilities about it. For phones, inserts, high-frequency phones and sound field, Right
        /// picks the right or line-2 variant and any other side picks the left or line-1 variant.
        /// Unlisted transducer values return false without asking the device.
        /// </summary>
        public bool HasTransducer(BriteMex.Kernel.RemoteAud.Types.TransducerSelection transducer, BriteMex.Kernel.RemoteAud.Types.RoutingSelection side)
        {
            BriteMex.Plugin.Aud.Transducers tr;

            switch (transducer)
            {
                case BriteMex.Kernel.RemoteAud.Types.TransducerSelection.InsertPhone:
                    if (side == BriteMex.Kernel.RemoteAud.Types.RoutingSelection.Right)
                        tr = BriteMex.Plugin.Aud.Transducers.RightInsert;
                    else
                        tr = BriteMex.Plugin.Aud.Transducers.LeftInsert;
                    break;
                case BriteMex.Kernel.RemoteAud.Types.TransducerSelection.Phone:
                    if (side == BriteMex.Kernel.RemoteAud.Types.RoutingSelection.Right)
                        tr = BriteMex.Plugin.Aud.Transducers.Right;
                    else
                        tr = BriteMex.Plugin.Aud.Transducers.Left;
                    break;
                case BriteMex.Kernel.RemoteAud.Types.TransducerSelection.HF_Phone:
                    if (side == BriteMex.Kernel.RemoteAud.Types.RoutingSelection.Right)
                        tr = BriteMex.Plugin.Aud.Transducers.RightHF;
                    else
                        tr = BriteMex.Plugin.Aud.Transducers.LeftHF;
                    break;
                // For bone conduction the side argument is not used. BC2 or BC1 is chosen from the
                // bone conductor selection in the device's current measurement settings.
                case BriteMex.Kernel.RemoteAud.Types.TransducerSelection.BoneConductor:
                    IMeasurementSettings mSettings;
                    audioDevice.GetMeasurementSettings(out mSettings);
                    if(mSettings.MeasCond.BoneConductorSelection == BoneConductorSelection.Right)
                        tr = BriteMex.Plugin.Aud.Transducers.BC2;
                    else
                        tr = BriteMex.Plugin.Aud.Transducers.BC1;
                    break;
                case BriteMex.Kernel.RemoteAud.Types.TransducerSelection.SoundField:
                    if (side == BriteMex.Kernel.RemoteAud.Types.RoutingSelection.Right)
                        tr = BriteMex.Plugin.Aud.Transducers.Ff_Line_2;
                    else
                        tr = BriteMex.Plugin.Aud.Transducers.Ff_Line_1;      
                    break;
                default:
                    return false;
            }

            return audioDevice.DeviceCapabilities.HasTransducer(tr);
        }



        public bool IsSoundFieldOnLineOutput()
        { 
            Dictionary<BriteMex.Plugin.Aud.Transducers, BriteMex.Plugin.Aud.TransducerInfo> transducerInfo;
            audioDevice.GetTransducerInfo(out transducerInfo);

            if (transducerInfo[BriteMex.Plugin.Aud.Transducers.Ff_Line_1].status == TransducerStatus.Connected)
                return transducerInfo[BriteMex.Plugin.Aud.Transducers.Ff_Line_1].externalAmplified;
            else if (transducerInfo[BriteMex.Plugin.Aud.Transducers.Ff_Line_2].status == TransducerStatus.Connected)
                return transducerInfo[BriteMex.Plugin.Aud.Transducers.Ff_Line_2].externalAmplified;

            return false;
        }
        /// <summary>
        /// Returns an image for the side, transducer
        /// </summary>
        public ImageWrapper GetSymbol(BriteMex.Kernel.RemoteAud.Types.Symbols jalvetroSymbolFlags)
        {
            // Any failure in converting the flags, looking up the symbol or creating its image
            // gives a blank 32x32 bitmap with no colour, instead of an error to the remote caller.
            ImageWrapper w = null;
            try
            {
                IDictionary<BriteMex.Plugin.Aud.Data.Configuration.Symbols, SymbolAppearance> symbolDictionary = SymbolProviderGeneric.Instance.SymbolDictionary;
                BriteMex.Plugin.Aud.Data.Configuration.Symbols oSymbolFlags = TypeConverter.Convert(jalvetroSymbolFlags);
                SymbolAppearance appearance = symbolDictionary[oSymbolFlags];
                w = new ImageWrapper(appearance.CreateImage(), appearance.Color);
            }
            catch (Exception)
            {
                Bitmap blankImage = new Bitmap(32, 32);
                w = new ImageWrapper(blankImage);
            }
            return w;
        }

        /// <summary>
        /// On each channel, a missing weighting or dBA weighting becomes dBFlat; every other
        /// weighting is left as it is. This normalizes the key for added tone points before the
        /// dictionary lookup.
        /// </summary>
        private static void adjustMeasCondForZalriVio(ref MeasCond mc)
        {
            if ((mc.dBWeighting1 == null) || (mc.dBWeighting1 == TdBWeighting.dBA))
                mc.dBWeighting1 = TdBWeighting.dBFlat;
            if ((mc.dBWeighting2 == null) || (mc.dBWeighting2 == TdBWeighting.dBA))
                mc.dBWeighting2 = TdBWeighting.dBFlat;
        }

        /// <summary>
        /// Both directions run the audiogram access on the main thread and turn any failure into a
        /// RemoteAudException carrying the original message. The getter serializes the result of
        /// collectDeltaXmlData to a string.
        /// </summary>
        public string DeltaXmlData
        {
            get
            {
                try
                {
                    DeltaXMLData d = new DeltaXMLData();
 
                    FunctionInvoke fi = new FunctionInvoke(this.collectDeltaXmlData);

                    return DeltaXMLData.DeltaXMLData2String((DeltaXMLData)syncObject.Invoke(fi, null));
                }
                catch (Exception ex)
                {
                    OdsTrace.Instance.TraceException(ex);
                    throw new RemoteAudException("Error getting DeltaXML : " + ex.Message);
                }
            }

            // Applies a delta to the object returned by audService.Audiogram.Clone in a fixed
            // order. For tone data: deleted curves, deleted points, added points, secondary points
            // and the Weber curve. For speech data: deleted curves, deleted points and added
            // points. The result goes to LoadAudioMeasurement only at the end, so if any step
            // throws, it is never loaded.
            set
            {
                try
                {
                    DeltaXMLData d = DeltaXMLData.String2DeltaXMLData(value);

                    FunctionInvoke fi = new FunctionInvoke(() =>
                    {
                        return audService.Audiogram.Clone();
                    });

                    AudioMeasurement fixUpAudiogram = (AudioMeasurement)syncObject.Invoke(fi, null);

                    #region ToneAudiogram

                    // Each deleted curve is located by a MeasCond key rebuilt from the wire
                    // condition and the test mode implied by its tone type. Tone types that
                    // getAudiometerTestMode does not support throw and abort the whole delta.
                    foreach (XMLToneMeasCond xmlTMC in d.DeletedToneCurves)
                    {
                        MeasCond mesCond = MeasCond.FromTMeasCond(xmlTMC.MeasCond, getAudiometerTestMode(xmlTMC.ToneMeasurementType), xmlTMC.ToneMeasurementType, BriteMex.Data.Audiogram.AudCommon.SpeechMeasurementType.WordRecognition);
                        mesCond.ToneMeasurementType = xmlTMC.ToneMeasurementType;

                        // The key built here is not passed through adjustMeasCondForZalriVio,
                        // unlike in the add loop. A curve stored under dBFlat may therefore not
                        // match a deletion sent with dBA.
                        fixUpAudiogram.Tone.Audiograms.Remove(mesCond);
                    }

                    // Points are removed by their Freq1 only, and only from a curve whose key
                    // already exists. Deletions for unknown curves are ignored silently.
                    foreach (XMLToneAudiogram xmlTA in d.DeletedTonePoints)
                    { 
                        MeasCond mesCond = MeasCond.FromTMeasCond(xmlTA.ToneMeasCond.MeasCond, getAudiometerTestMode(xmlTA.ToneMeasCond.ToneMeasurementType), xmlTA.ToneMeasCond.ToneMeasurementType, BriteMex.Data.Audiogram.AudCommon.SpeechMeasurementType.WordRecognition);
                        mesCond.ToneMeasurementType = xmlTA.ToneMeasCond.ToneMeasurementType;

                        if (fixUpAudiogram.Tone.Audiograms.ContainsKey(mesCond))
                        { 
                            foreach (TTonePoint tp in xmlTA.Curve)
                            {
                                fixUpAudiogram.Tone.Audiograms[mesCond].Curve.Remove(tp.Freq1);
                            }
                        }
                    }

                    // Missing curves are created with an empty sorted list. Each supplied point is
                    // stored by Freq1 and replaces any existing point at that frequency. For
                    // example, adding 1000 Hz to a curve that already has 1000 Hz overwrites the
                    // old point.
                    foreach (XMLToneAudiogram xmlTA in d.AddedTonePoints)
                    {
                        MeasCond mesCond = MeasCond.FromTMeasCond(xmlTA.ToneMeasCond.MeasCond, getAudiometerTestMode(xmlTA.ToneMeasCond.ToneMeasurementType), xmlTA.ToneMeasCond.ToneMeasurementType, BriteMex.Data.Audiogram.AudCommon.SpeechMeasurementType.WordRecognition);
                        mesCond.ToneMeasurementType = xmlTA.ToneMeasCond.ToneMeasurementType;

                        adjustMeasCondForZalriVio(ref mesCond);

                        ToneAudiogramData tad;
                        if (!fixUpAudiogram.Tone.Audiograms.TryGetValue(mesCond, out tad))
                        {
                            TonePointSortedList newList = new TonePointSortedList();
                            tad = new ToneAudiogramData(mesCond, newList);
                            fixUpAudiogram.Tone.Audiograms.Add(tad.MeasCond, tad);
                        }

                        foreach (TTonePoint tp in xmlTA.Curve)
                        {
                            TonePoint tonepoint = new TonePoint(tp,null);
                            tad.Curve[tp.Freq1] = tonepoint;
                        }
                    }

                    // When secondary points are not ignored, the supplied set fully replaces the
                    // existing secondary data. First the secondary intensity, masking threshold
                    // and secondary status of every point in every tone curve are reset to
                    // undefined or None. Then only the supplied points are written back.
                    if (!d.IgnoreSecondaryTonePoints)
                    {
                        foreach (BriteMex.Plugin.Aud.IMeasCond key in fixUpAudiogram.Tone.Audiograms.Keys)
                        {
                            foreach (TonePoint tp in fixUpAudiogram.Tone.Audiograms[key].Curve.Values)
                            {
                                tp.IntensitySecondary = (short)UndefinedValues.Undefined;
                                tp.MaskingThreshold = (short)UndefinedValues.Undefined;
                                tp.StatusSecondary = TPointStatus.None;
                            }
                        }

                        foreach (XMLToneAudiogram xmlTA in d.SecondaryTonePoints)
                        {
                            MeasCond mesCond = MeasCond.FromTMeasCond(xmlTA.ToneMeasCond.MeasCond, getAudiometerTestMode(xmlTA.ToneMeasCond.ToneMeasurementType), xmlTA.ToneMeasCond.ToneMeasurementType,BriteMex.Data.Audiogram.AudCommon.SpeechMeasurementType.WordRecognition);
                            mesCond.ToneMeasurementType = xmlTA.ToneMeasCond.ToneMeasurementType;

                            // Curves or frequencies that do not exist yet are created. A new point
                            // gets only Freq1 and the secondary fields. An existing point keeps
                            // its primary data and only its secondary intensity and status change.
                            if (!fixUpAudiogram.Tone.Audiograms.TryGetValue(mesCond, out var toneAudiogramData))
                            {
                                var sortedList = new TonePointSortedList();
                                toneAudiogramData = new ToneAudiogramData(mesCond, sortedList);
                                fixUpAudiogram.Tone.Audiograms.Add(toneAudiogramData.MeasCond, toneAudiogramData);
                            }

                            foreach (TTonePoint tp in xmlTA.Curve)
                            {
                                var isNewTonePoint = false;
                                if (!toneAudiogramData.Curve.TryGetValue(tp.Freq1, out var tonepoint))
                                {
                                    tonepoint = new TonePoint();
                                    isNewTonePoint = true;
                                }

                                tonepoint.Freq1 = tp.Freq1;
                                tonepoint.IntensitySecondary = tp.Intensity1;
                                tonepoint.StatusSecondary = tp.Status;

                                if (isNewTonePoint)
                                {
                                    toneAudiogramData.Curve.Add(tonepoint.Freq1.Value, tonepoint);
                                }
                            }
                        }
                    }

                    // Unless Weber data is ignored, the curve is cleared and rebuilt from the
                    // delta. Undefined points are dropped, and points with the same frequency
                    // overwrite one another, so the last one wins.
                    if (!d.IgnoreWeberCurve)
                    { 
                        fixUpAudiogram.WeberAudiogram.Clear();

                        foreach (TWeberPoint tWP in d.WeberCurve)
                        {
                            var weberPoint = (WeberPoint)tWP;
                            if (!weberPoint.IsUndefined)
                            {
                                fixUpAudiogram.WeberAudiogram.Curve[weberPoint.Freq.Value] = weberPoint;
                            }
                        }
                    }

                    #endregion

                    #region Speech Measurements

                    //Delete speech curves completely
                    foreach (XMLSpeechMeasCond xmlSMC in d.DeletedSpeechCurves)
                    {
                        // Only the first matching measurement is removed, even if several
                        // measurements match the condition.
                        var fullMatches = FindAllSpeechMeasurements(xmlSMC, fixUpAudiogram);
                        fixUpAudiogram.Speech.SpeechMeasurements.Remove(fullMatches.FirstOrDefault(m => true));
                    }

                    //Delete individual speech points from existing curves
                    foreach (XMLSpeechAudiogram xmlSA in d.DeletedSpeechPoints)
                    {
                        // Points are removed from the first matching measurement only. Once its
                        // curve becomes empty, the whole measurement is taken out of the speech
                        // list.
                        var fullMatches = FindAllSpeechMeasurements(xmlSA.SpeechMeasCond, fixUpAudiogram);

                        if (fullMatches.Count > 0)
                        {
                            var existingMeas = fullMatches[0];

                            foreach (XMLSpeechPoint xmlSP in xmlSA.Curve)
                            {
                                existingMeas.Curve.RemovePointAtSameIntensity((SpeechPoint)(TSpeechPoint)xmlSP);
                               
                                //If we have removed the only speech point from the 
                                //speech audiogram, remove the measurement all together.
                                if (existingMeas.Curve.Count == 0)
                                {
                                    fixUpAudiogram.Speech.SpeechMeasurements.Remove(existingMeas);
                                }
                            }
                        }
                    }

                    //Add speech points or bring new curves into the speech audiogram
                    foreach (XMLSpeechAudiogram xmlSA in d.AddedSpeechPoints)
                    {
                        // The condition built here becomes the stored MeasCond of the target
                        // measurement at the end of this iteration, after its signal type has been
                        // fixed up.
                        MeasCond mc = MeasCond.FromTMeasCond(xmlSA.SpeechMeasCond.MeasCond, BriteMex.Plugin.Aud.AudiometerTestMode.Normal,ToneMeasurementType.Unknown, xmlSA.SpeechMeasCond.SpeechMeasurementType);

                        var fullMatches = FindAllSpeechMeasurements(xmlSA.SpeechMeasCond, fixUpAudiogram);

                        SpeechMeasurement existingMeas;

                        // A new measurement is made when nothing matches, or always in
                        // accumulative view mode. Its index is one above the highest existing
                        // index; for example, indexes 0 and 2 give 3. With an empty list, the
                        // index is left as FromTMeasCond set it. Otherwise the first match is
                        // reused.
                        if ((fullMatches.Count == 0) || audService.Configuration.SpeechViewOptions.SpeechViewMode == MeasurementViewMode.Accumulative)
                        {
                            //We need to keep track of existing indexes
                            if (fixUpAudiogram.Speech.SpeechMeasurements.Count != 0)
                            {
                                mc.Index = fixUpAudiogram.Speech.SpeechMeasurements.Max(m => m.Index) + 1;
                            }
                            
                            existingMeas = new SpeechMeasurement(new SpeechAudiogramCurve(), mc);
                            fixUpAudiogram.Speech.SpeechMeasurements.Add(existingMeas);
                        }
                        else
                        {
                            //Retrieve first of all supplied matches for replacement
                            existingMeas = fullMatches[0];
                        }

                        //Cleanup all but 1x1x1x1
                        if (existingMeas.Type == SpeechMeasurementType.Unknown ||
                            existingMeas.Type == SpeechMeasurementType.SpeechBarA ||
                            existingMeas.Type == SpeechMeasurementType.SpeechBarB)
                        {
                            existingMeas.Curve.Clear();
                        }
 
                        // The capacity check runs once, before any point is added, against the
                        // count left after the optional clear.
                        if (existingMeas.Curve.Count >= existingMeas.Curve.MaxCount)
                            throw new OutOfMemoryException(ResourceStrings.MaxNoOfPointsReached);

                        //Actually add the values in
                        foreach (XMLSpeechPoint tsp in xmlSA.Curve)
                        {
                            // Each wire point is converted and then given the status carried on
                            // the wire point before it is added.
                            SpeechPoint speechPoint = (SpeechPoint)tsp;
                            speechPoint.Status = tsp.SpechPointStatus;
                            existingMeas.Curve.Add(speechPoint);
                        }


                        //Fix up the measurement conditions
                        if (mc.SignalType1 == null || !mc.SignalType1.HasValue || mc.SignalType1.Value == TSignalType.None)
                            mc.SignalType1 = TSignalType.Speech; //Let's not default to CW as we can't in the case where we switch to speech modality, then reason we default.
                        
                        existingMeas.MeasCond = new MeasCond(mc);
                    }
                    #endregion
                    // Fix-ups and loading run together through the Synchronizer, so the plugin
                    // never receives the audiogram before fixPoorAuditbaseData has corrected it.
                    Synchronizer.GetInstance().Synchronize((obj) =>
                        {
                            fixPoorAuditbaseData(fixUpAudiogram);
                            audService.LoadAudioMeasurement(fixUpAudiogram);
                        });

                }
                catch (Exception ex)
                {
                    OdsTrace.Instance.TraceException(ex);
                    throw new RemoteAudException("Error setting DeltaXML: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Some external applications may make measurements without setting in the info to make sure that we correct the below.
        /// </summary>
        /// <param name="audioMeasurement"></param>
        internal void fixPoorAuditbaseData(AudioMeasurement audioMeasurement)
        {
            // Decides for each tone curve which channel holds the measured intensities. If channel
            // 1's signal is a stimulus, side 2 is checked; otherwise, if channel 2's signal is a
            // stimulus, side 1 is checked. A curve is corrected only when at least one point has a
            // defined intensity on that side.
            foreach (var toneAudiogram in audioMeasurement.Tone.Audiograms.Values)
            {
                var measSide = 0;
                bool foundMissingSetup = false;

                if (toneAudiogram.MeasCond.SignalType1.Value.IsStimulusSignal())
                {
                    measSide = 2;
                }
                else if (toneAudiogram.MeasCond.SignalType2.Value.IsStimulusSignal())
                {
                    measSide = 1;
                }

                //No point in correcting the auditory diagnostic data as the only point
                //in the curves are undefined.
                if (measSide != 0)
                {
                    foreach (TonePoint tp in toneAudiogram.Curve.Values)
                    {
                        if ((measSide == 1) && (tp.Intensity1 != (int)UndefinedValues.Undefined))
                        {
                            foundMissingSetup = true;
                            break;
                        }

                        if ((measSide == 2) && (tp.Intensity2 != (int)UndefinedValues.Undefined))
                        {
                            foundMissingSetup = true;
                            break;
                        }
                    }

                    // Example: side 1 with a defined Intensity1 and a non-noise signal gets
                    // SignalType1 set to Tone. On side 2, Sweep becomes Spirit, Rolling becomes
                    // ReverseRolling, BuiltIn becomes External, and a Sweep signal becomes ARTag.
                    // Values that do not match are left untouched.
                    if (foundMissingSetup)
                    {
                        var sameSignalAsStimulus = measSide == 1 ? toneAudiogram.MeasCond.SignalType1.Value : toneAudiogram.MeasCond.SignalType2.Value;

                        //If the signal is a noise we leave it as is.
                        if (!sameSignalAsStimulus.IsNoiseSignal() || sameSignalAsStimulus == TSignalType.None)
                        {
                            if (measSide == 1)
                            {
                                toneAudiogram.MeasCond.SignalType1 = TSignalType.Tone;
                            }

                            if (measSide == 2)
                            {
                                if (toneAudiogram.MeasCond.TransType2 == TTransType.Sweep)
                                    toneAudiogram.MeasCond.TransType2 = TTransType.Spirit;

                                if (toneAudiogram.MeasCond.Condition2 == THICondition.Rolling)
                                    toneAudiogram.MeasCond.Condition2 = THICondition.ReverseRolling;

                                if (toneAudiogram.MeasCond.SignalOutput2 == TSignalOutput.BuiltIn)
                                    toneAudiogram.MeasCond.SignalOutput2 = TSignalOutput.External;

                                if (toneAudiogram.MeasCond.SignalType2 == TSignalType.Sweep)
                                    toneAudiogram.MeasCond.SignalType2 = TSignalType.ARTag;
                            }
                        }

                    }

                }
            }
        }

        /// <summary>
        /// Builds a probe measurement from the wire condition and returns, in list order, every
        /// stored speech measurement with the same aiding, side, type and transducer group. The SNR
        /// mode must also match, but only when the probe type is SNR.
        /// </summary>
        private static List<SpeechMeasurement> FindAllSpeechMeasurements(XMLSpeechMeasCond speechMeasCond, AudioMeasurement audioMeasurement)
        {
            MeasCond mc = MeasCond.FromTMeasCond(speechMeasCond.MeasCond, BriteMex.Plugin.Aud.AudiometerTestMode.Normal,ToneMeasurementType.Unknown, speechMeasCond.SpeechMeasurementType);
            SpeechMeasurement matchMe = new SpeechMeasurement(new SpeechAudiogramCurve(), mc);

            bool ignoreSnr = matchMe.Type != SpeechMeasurementType.SNR;

            var fullMatches = audioMeasurement.Speech.SpeechMeasurements.Where(m =>
            {
                if ((m.Aiding == matchMe.Aiding) && (m.Side == matchMe.Side) && (m.Type == matchMe.Type) && (m.TransducerGroup == matchMe.TransducerGroup))
                {
                    if (!ignoreSnr)
                    {
                        return m.MeasCond.SpeechMeasurementSnrMode == matchMe.MeasCond.SpeechMeasurementSnrMode;
                    }
                    return true;
                }
                return false;
            }).ToList();

            return fullMatches;
        }

        /// <summary>
        /// Discrete, Continued and HTL all map to Tone mode. Any other tone type throws
        /// ArgumentException, which the DeltaXmlData setter turns into a RemoteAudException.
        /// </summary>
        private BriteMex.Plugin.Aud.AudiometerTestMode getAudiometerTestMode(ToneMeasurementType tonetype)
        {
            switch (tonetype)
            {
                case ToneMeasurementType.Discrete:
                    return BriteMex.Plugin.Aud.AudiometerTestMode.Tone;
                case ToneMeasurementType.Continued:
                    return BriteMex.Plugin.Aud.AudiometerTestMode.Tone;
                case ToneMeasurementType.HTL:
                    return BriteMex.Plugin.Aud.AudiometerTestMode.Tone;
                default:
                    throw new ArgumentException("Not supported ToneMeasurementType: " + tonetype.ToString());
            }
        }

        #region Beep
        /// <summary>
        /// Starts a new session in the Aud service through the Synchronizer instead of on the
        /// remoting thread.
        /// </summary>
        public void NewSession()
        {
            Synchronizer.GetInstance().Synchronize((obj) =>
            {
                audService.NewSession();
            });
        }

        /// <summary>
        /// Starts or stops a continous beep sound.
        /// </summary>
        public bool Beep
        {
            get
            {
                return _beep;
            }

            // The flag is stored before the device is touched. On true, both channels are switched
            // on with continuous 1000 Hz CW tone in Tone mode and a level step of 10. On false,
            // fresh settings with both channels off are sent, regardless of what else the device
            // was doing.
            set
            {
                _beep = value;

                if (value == true)
                {
                    MeasurementSettings settings = new MeasurementSettings(false);
                    settings.Channel1Reverse = false;
                    settings.Channel2Reverse = false;

                    settings.Channel1On = false;
                    settings.Channel2On = false;
                    
                    settings.LevelStep = 10;

                    settings.TonePoint.Freq1 = 1000;
                    settings.TonePoint.Freq2 = 1000;
                    
                    settings.MeasCond.PresentType1 = TPresentType.Cont;
                    settings.MeasCond.PresentType2 = TPresentType.Cont;
                    settings.MeasCond.TestMode = AudiometerTestMode.Tone;
                    settings.Channel1On = true;
                    settings.Channel2On = true;

                    settings.MeasCond.SignalType1 = TSignalType.CW;
                    settings.MeasCond.SignalType2 = TSignalType.CW;
                    
                    audioDevice.SetMeasurementSettings(settings);
                }
                else
                {
                    MeasurementSettings settings = new MeasurementSettings(false);
                    settings.Channel1On = false;
                    settings.Channel2On = false;
                    audioDevice.SetMeasurementSettings(settings);
                }
            }
        }
        #endregion

        /// <summary>
        /// Like Connect, this runs the work synchronously on the main thread when called from
        /// another thread.
        /// </summary>
        private delegate void ShowOrHideTalkForwardDialogDelegate();
        public void ShowOrHideTalkForwardDialog()
        {
            //In this situation you'll be executing the method from a an external thread.
                if (syncObject.InvokeRequired)
                { 
                    ShowOrHideTalkForwardDialogDelegate d = new ShowOrHideTalkForwardDialogDelegate(showOrHideTalkForwardDialog_NoInvoke);
                    syncObject.Invoke(d, new object[]{} );
                }
                else
                {
                    showOrHideTalkForwardDialog_NoInvoke();
                }
        }

         /// <summary>
         /// Reads the running mode through a global-value notification. In DockledTool tray mode it
         /// hides the talk-forward dialog when CurrentTrayMode is true and shows it when
         /// CurrentTrayMode is false. In any other tray mode nothing changes.
         /// </summary>
         private void showOrHideTalkForwardDialog_NoInvoke()
         {
             BriteMex.Plugin.GetGlobalValueNotification getGlobalNotification = new BriteMex.Plugin.GetGlobalValueNotification(BriteMex.Plugin.GlobalValue.RunningMode, null);

             //Will not work if the MainWindow is hidden
             audService.NotificationEngine.Execute(getGlobalNotification);
             IRunningMode mode = (IRunningMode)getGlobalNotification.Value;
             if (mode.TrayModeType.Equals(TrayModeType.DockledTool) && mode.CurrentTrayMode) 
             {
                 OdsTrace.Instance.WriteVerbose(MethodBase.GetCurrentMethod().Name + " says: Hiding the talk forward");
                 TalkForwardHandler.Instance.TalkForwardShown = false;
             }


             if (mode.TrayModeType.Equals(TrayModeType.DockledTool) && !mode.CurrentTrayMode)
             { 
                OdsTrace.Instance.WriteVerbose(MethodBase.GetCurrentMethod().Name + " says: Showing the talk forward");
                TalkForwardHandler.Instance.TalkForwardShown = true;
             }
         }
        /// <summary>
        /// Both directions need a connected device. The disconnect exception is traced without the
        /// extra flag and then, like every other failure, is rethrown as a RemoteAudException, so
        /// clients only ever see that type.
        /// </summary>
        public CRemoteMeasSettings RemoteMeasSettings
        {
            get
            { 
                try
                {
                    IMeasurementSettings ics;
                    
                    if (audioDevice.Connected)
                        audioDevice.GetMeasurementSettings(out ics);
                    else
                        throw new RemoteAudDisconnectedException("Device is disconnected cannot return RemoteMeasSettings");

                    return RmsHelper.MeasurementSettings2CRemoteMeasSettings(ics);
                }
                catch (RemoteAudDisconnectedException ex)
                {
                    OdsTrace.Instance.TraceException(ex, false);                    
                    throw new RemoteAudException("Error getting RemoteMeasSettings: " + ex.Message);
                }
                catch (Exception ex)
                {
                    OdsTrace.Instance.TraceException(ex);
                    throw new RemoteAudException("Error getting RemoteMeasSettings: " + ex.Message);
                }
            }
            // The device's current settings are read and converted to remote form, then passed
            // with the incoming value to CRemoteMeasSettings2MeasurementSettings. The result of
            // that conversion is what gets written to the device.
            set
            { 
                try
                {
                    if (audioDevice.Connected)
                    {
                        IMeasurementSettings ics;
                        audioDevice.GetMeasurementSettings(out ics);
                        MeasurementSettings mss = RmsHelper.CRemoteMeasSettings2MeasurementSettings(value,RmsHelper.MeasurementSettings2CRemoteMeasSettings(ics));
                        audioDevice.SetMeasurementSettings(mss);
                    }
                    else
                        throw new RemoteAudDisconnectedException("Device is disconnected cannot set RemoteMeasSettings");
                }
                catch (RemoteAudDisconnectedException ex)
                {
                    OdsTrace.Instance.TraceException(ex, false);
                    throw new RemoteAudException("Error setting RemoteMeasSettings: " + ex.Message);
                }
                catch (Exception ex)
                {
                    OdsTrace.Instance.TraceException(ex);
                    throw new RemoteAudException("Error setting RemoteMeasSettings: " + ex.Message);
                }
            }

        }

        /// <summary>
        /// When disconnected, RemoteAudDisconnectedException reaches the caller directly. Failures
        /// during the store are traced and wrapped in RemoteAudException.
        /// </summary>
        public void Store()
        {
            if (audioDevice.Connected)
            { 
                try
                {
                    audioDevice.StoreData();
                }
                catch (Exception ex)
                {
                    OdsTrace.Instance.TraceException(ex);
                    throw new RemoteAudException("Error in RemoteAud.Store: " + ex.Message);
                }
            }
            else
            {
                throw new RemoteAudDisconnectedException("Device is disconnected, can't store");
            }
        }
        /// <summary>
        /// A null answer from the license control and any exception both give false, so a failed
        /// license lookup looks the same as a disabled feature.
        /// </summary>
        public bool IsFeatureEnabled(BriteMex.Kernel.RemoteAud.Types.RemoteControledFeatures feature)
        {
            try
            {
                return LazySingletonBase<FeatureLicenseControl>.Instance.IsFeatureEnabled(TypeConverter.Convert(feature)) ?? false;
            }
            catch(Exception ex)
            {
                OdsTrace.Instance.TraceException(ex);
            }
            return false;
        }

        /// <summary>
        /// Convenience overload that stores a permanent license under the key "License".
        /// </summary>
        public void AddFeatureLicense(byte[] license, long serialNo)
        {
            AddFeatureLicense("License", LicenseType.Permanence, license, serialNo); 
        }

        /// <summary>
        /// Exceptions are traced and swallowed, so callers cannot tell whether the license was
        /// added.
        /// </summary>
        public void AddFeatureLicense(string key, BriteMex.License.LicenseType licenseType, byte[] license, long serialNo)
        {
            try
            {
                LazySingletonBase<FeatureLicenseControl>.Instance.AddEncryptedLicense(key, licenseType, serialNo, license, LicenseFeatureGroup.NoChangeNeeded, false);
            }
            catch (Exception ex)
            {
                OdsTrace.Instance.TraceException(ex);
            }
        }

        /// <summary>
        /// Clears trial, temporary and permanent licenses. Any exception is traced and not passed
        /// to the caller.
        /// </summary>
        public void ClearAllFeatureLicenses()
        {
            try
            {
                LazySingletonBase<FeatureLicenseControl>.Instance.Clear("", new List<LicenseType>() { LicenseType.Trial, LicenseType.Temporary, LicenseType.Permanence });
            }
            catch (Exception ex)
            {
                OdsTrace.Instance.TraceException(ex);
            }
        }

        /// <summary>
        /// Reads the "DSP version" entry from the device information strings. When disconnected, it
        /// throws RemoteAudDisconnectedException instead of returning a value.
        /// </summary>
        public string DSPversion
        {
            get
            {
                string ver = "NA";
                if(audioDevice.Connected)
                {
                   audioDevice.DeviceInfoStrings.TryGetValue("DSP version", out ver);
                   return ver;
                }
                throw new RemoteAudDisconnectedException("Device is disconnected, can't get DSP version");
            }
        }

        #region ACP

        private delegate void AcpEncoderEventDelegate(BriteMex.Kernel.RemoteAud.Types.AcpEncoderInfo acpinfo);
        private delegate void AcpKeyEventDelegate(BriteMex.Kernel.RemoteAud.Types.AcpKeyInfo acpinfo);

        /// <summary>
        /// Starts one asynchronous call per attached client while holding the table lock.
        /// Completion and failures are handled later in AsyncCallbackHandler, so one slow client
        /// does not hold up the others.
        /// </summary>
        private void FireAcpKeyEvent(BriteMex.Kernel.RemoteAud.Types.AcpKeyInfo acpinfo)
        {
            //Avoid race condition when sending remoting callback (notice that some client events would like to call back, thus enabling the race condition again)
            lock (remCallbackClients)
            {
                OdsTrace.Instance.WriteVerbose("HandleAcpKey message will be sent to all clients.");

                foreach (IRemoteAudCallback cb in remCallbackClients.Values)
                {
                    AcpKeyEventDelegate asyncOptionChangedDelegate = new AcpKeyEventDelegate(cb.HandleAcpKey);
                    AsyncCallBackData ad = new AsyncCallBackData();
                    ad.clientEventDelegate = asyncOptionChangedDelegate;
                    ad.MbrBeingCalled = (MarshalByRefObject)cb;

                    asyncOptionChangedDelegate.BeginInvoke(acpinfo, new AsyncCallback(AsyncCallbackHandler), ad);
                }
            }
        }

        /// <summary>
        /// Same broadcast pattern as FireAcpKeyEvent, calling each client's HandleAcpEncoder.
        /// </summary>
        private void FireAcpEncoderEvent(BriteMex.Kernel.RemoteAud.Types.AcpEncoderInfo acpinfo)
        {
            //Avoid race condition when sending remoting callback (notice that some client events would like to call back, thus enabling the race condition again)
            lock (remCallbackClients)
            {
                OdsTrace.Instance.WriteVerbose("HandleAcpEncoder message will be sent to all clients.");

                foreach (IRemoteAudCallback cb in remCallbackClients.Values)
                {
                    AcpEncoderEventDelegate asyncOptionChangedDelegate = new AcpEncoderEventDelegate(cb.HandleAcpEncoder);
                    AsyncCallBackData ad = new AsyncCallBackData();
                    ad.clientEventDelegate = asyncOptionChangedDelegate;
                    ad.MbrBeingCalled = (MarshalByRefObject)cb;

                    asyncOptionChangedDelegate.BeginInvoke(acpinfo, new AsyncCallback(AsyncCallbackHandler), ad);
                }
            }
        }

        /// <summary>
        /// Per-instance sequence numbers. The counters number outgoing events starting at 0, and
        /// the last-injected fields start at -1 so that the first injected id, 0, is accepted.
        /// </summary>
        private int _acp_KeyEvent_Counter = 0;
        private int _last_InjectAcpKeyEvent = -1;

        private int _acp_EncoderEvent_Counter = 0;
        private int _last_InjectAcpEncoderEvent = -1;


        /// <summary>
        /// Tags the converted key event with the next counter value before broadcasting, so clients
        /// can send it back with an id for the duplicate check in InjectAcpKeyEvent.
        /// </summary>
        private void acp_KeyEvent(object sender, AcpKeyEventArgs e)
        {
            BriteMex.Kernel.RemoteAud.Types.AcpKeyInfo info = TypeConverter.Convert(e);
            info.EventId = _acp_KeyEvent_Counter++;

            this.FireAcpKeyEvent(info);
        }

        private void acp_EncoderEvent(object sender, AcpEncoderEventArgs e)
        {
            BriteMex.Kernel.RemoteAud.Types.AcpEncoderInfo info = TypeConverter.Convert(e);
            info.EventId = _acp_EncoderEvent_Counter++;

            this.FireAcpEncoderEvent(info);
        }

        private delegate void InjectAcpKeyEventDelegate(AcpKeyEventArgs e);
        /// <summary>
        /// Ignores any id not greater than the last one accepted. For example, with last -1, ids 0
        /// and 5 are accepted, then a repeated 5 or a late 3 is dropped. Accepted events are
        /// applied on the main thread, and this call blocks until they have been applied.
        /// </summary>
        public void InjectAcpKeyEvent(BriteMex.Kernel.RemoteAud.Types.AcpKeyInfo info)
        {
            if (info.EventId <= this._last_InjectAcpKeyEvent)
            {
                //Event already processed. Do nothing.
            }
            else
            {
                this._last_InjectAcpKeyEvent = info.EventId;
                AcpKeyEventArgs args = TypeConverter.Convert(info);
                this.SyncToMain(new InjectAcpKeyEventDelegate(this.InjectAcpKeyEvent), args);
            }
            
        }
        private void InjectAcpKeyEvent(AcpKeyEventArgs e)
        {
            audService.InjectAcpKeyEvent(e);
        }


        private delegate void InjectAcpEncoderEventDelegate(AcpEncoderEventArgs e);
        /// <summary>
        /// Uses the same duplicate filter as key injection, with its own last-accepted id.
        /// </summary>
        public void InjectAcpEncoderEvent(BriteMex.Kernel.RemoteAud.Types.AcpEncoderInfo info)
        {
            if (info.EventId <= this._last_InjectAcpEncoderEvent)
            {
                //Event already processed. Do nothing.
            }
            else
            {
                this._last_InjectAcpEncoderEvent = info.EventId;
                AcpEncoderEventArgs args = TypeConverter.Convert(info);
                this.SyncToMain(new InjectAcpEncoderEventDelegate(this.InjectAcpEncoderEvent), args);
            }
        }
        private void InjectAcpEncoderEvent(AcpEncoderEventArgs e)
        {
            audService.InjectAcpEncoderEvent(e);
        }
        #endregion

        #region Modality independent
        /// <summary>
        /// Returns the sound status on the line out
        /// </summary>
        public CSoundStatus SoundStatus
        { 
            // Polls both channel statuses from a connected device. When disconnected, it throws
            // RemoteAudDisconnectedException directly instead of returning None values.
            get
            {
                BriteMex.Plugin.Aud.SoundStatus ss1 = BriteMex.Plugin.Aud.SoundStatus.None;
                BriteMex.Plugin.Aud.SoundStatus ss2 = BriteMex.Plugin.Aud.SoundStatus.None;
                if (audioDevice.Connected)
                {
                    audioDevice.GetSoundStatus(out ss1,out ss2);   
                }
                else
                    throw new RemoteAudDisconnectedException("Device is disconnected cannot return SoundStatus");
                return new CSoundStatus() { soundStatus1 = TypeConverter.Convert(ss1), soundStatus2 = TypeConverter.Convert(ss2) };
            }        
        }
        /// <summary>
        /// Things that are not measurementsettings
        /// </summary>
        public CRemoteOptions RemoteOptions
        {
            // Builds a new snapshot from three configuration sections each time it is read.
            // DualResponders is true only when the patient responder selection is Dual. Any
            // failure is wrapped in RemoteAudException.
            get
            {
                try
                {
                    return new CRemoteOptions()
                    {
                        MaskingNoiseType = TypeConverter.Convert(audService.Configuration.ToneMeasurementSettings.MaskingNoiseType),
                        StepSize = TypeConverter.Convert(audService.Configuration.GeneralMeasurementSettings.MeasurementSelection.StepSize),
                        FrequencyResolution = TypeConverter.Convert(audService.Configuration.GeneralMeasurementSettings.FrequencyResolution),
                        StimulusLevelArrowKeys = TypeConverter.Convert(audService.Configuration.GeneralMeasurementSettings.StimulusLevelArrowKeys),
                        GoTo1000Hz20dBonEarChange = audService.Configuration.ToneMeasurementSettings.GoTo1000Hz20dBonEarChange,
                        TurnMaskingOffOnStore = audService.Configuration.ToneMeasurementSettings.TurnMaskingOffOnStore,
                        DualResponders = audService.Configuration.PluginConfiguration.AdvancedTransducerSetup.PatientResponder == PatientResponderSelection.Dual,
                        ManualEntry = audService.Configuration.GeneralMeasurementSettings.ManualEntry
                    };
                }
                catch (Exception ex)
                {
                    OdsTrace.Instance.TraceException(ex);
                    throw new RemoteAudException("Error getting RemoteMeasSettings: " + ex.Message);
                }
            }
        }

        public BriteMex.Kernel.RemoteAud.Types.FrequencyResolution FrequencyResolution
        {
            get
            {
                return TypeConverter.Convert(audService.Configuration.GeneralMeasurementSettings.FrequencyResolution);
            }
            // Blocks the caller until the main thread has applied the converted value.
            set
            {
                //This method can only be called from non-main thread - thus the SyncToMain i.e. used for marshalling onto main (UI) thread
                this.SyncToMain(new FrequencyResolutionDelegate(SetFrequencyResolution), value);
            }
        }
        private delegate void FrequencyResolutionDelegate(BriteMex.Kernel.RemoteAud.Types.FrequencyResolution freq);
        private void SetFrequencyResolution(BriteMex.Kernel.RemoteAud.Types.FrequencyResolution freq)
        {
            audService.Configuration.GeneralMeasurementSettings.FrequencyResolution = TypeConverter.Convert(freq);
        }

        /// <summary>
        /// Runs CreateNewAudiogramAction on the main thread with both flags, in order, and waits
        /// for it to finish.
        /// </summary>
        public void NewAudiogram(bool basedOnExistingAudiogram, bool clearDevice)
        {
            TwoBoolParam d = new TwoBoolParam((a, b) =>
                {
                    audService.CreateNewAudiogramAction(a, b);
                });
            
            //This method can only be called from non-main thread - thus the invoke i.e. used for marshalling onto main (UI) thread
            syncObject.Invoke(d, new object[] { basedOnExistingAudiogram, clearDevice });
        }
        private delegate void TwoBoolParam(bool a, bool b);

        public bool ManualEntry
        {
            get
            {
                return audService.Configuration.GeneralMeasurementSettings.ManualEntry;
            }
            set
            {
                //This method can only be called from non-main thread - thus the SyncToMain i.e. used for marshalling onto main (UI) thread
                this.SyncToMain(new ManualEntryDelegate(SetManualEntry), value);
            }
        }
        private delegate void ManualEntryDelegate(bool manualEntry);
        private void SetManualEntry(bool manualEntry)
        {
            audService.Configuration.GeneralMeasurementSettings.ManualEntry = manualEntry;
        }
        #endregion
        #region Events
        /// <summary>
        /// Passes the two settings objects to every client in the order it receives them. Each call
        /// is started asynchronously while the table lock is held.
        /// </summary>
        private void FireMeasurementSettingsEvent(CRemoteMeasSettings fullRMS, CRemoteMeasSettings deltaRMS)
        {
            //Avoid race condition when sending remoting callback (notice that some client events would like to call back, thus enabling the race condition again)
            lock (remCallbackClients)
            {
                OdsTrace.Instance.WriteVerbose("MeasurementsetingsChanged message will be sent to all clients.");
                
                foreach (IRemoteAudCallback cb in remCallbackClients.Values)
                { 
                    MeasurementSettingsEventDelegate asyncMeasChangedDelegate = new MeasurementSettingsEventDelegate(cb.MeasurementSettingsChanged);
                    AsyncCallBackData ad = new AsyncCallBackData();
                    ad.clientEventDelegate = asyncMeasChangedDelegate;
                    ad.MbrBeingCalled = (MarshalByRefObject)cb;

                    asyncMeasChangedDelegate.BeginInvoke(fullRMS, deltaRMS, new AsyncCallback(AsyncCallbackHandler), ad);
                }
            }
        }

        /// <summary>
        /// Same broadcast pattern, calling each client's PatientResponseChanged.
        /// </summary>
        private void FirePatientResponseEvent(CPatientResponse pr)
        {
            //Avoid race condition when sending remoting callback (notice that some client events would like to call back, thus enabling the race condition again)
            lock (remCallbackClients)
            {
                OdsTrace.Instance.WriteVerbose("PatientResponseChanged message will be sent to all clients.");

                foreach (IRemoteAudCallback cb in remCallbackClients.Values)
                {
                    PatientResponseEventDelegate asyncOptionChangedDelegate = new PatientResponseEventDelegate(cb.PatientResponseChanged);
                    AsyncCallBackData ad = new AsyncCallBackData();
                    ad.clientEventDelegate = asyncOptionChangedDelegate;
                    ad.MbrBeingCalled = (MarshalByRefObject)cb;

                    asyncOptionChangedDelegate.BeginInvoke(pr, new AsyncCallback(AsyncCallbackHandler), ad);
                }
            }


        }

        /// <summary>
        /// Sends each VU meter update without a trace message, unlike the other broadcasts.
        /// </summary>
        private void FireVUMeterEvent(CVUMeterLevels cvml)
        {
            //Avoid race condition when sending remoting callback (notice that some client events would like to call back, thus enabling the race condition again)
            lock (remCallbackClients)
            {
                foreach (IRemoteAudCallback cb in remCallbackClients.Values)
                {
                    VUMeterEventDelegate asyncOptionChangedDelegate = new VUMeterEventDelegate(cb.VUMeterChanged);
                    AsyncCallBackData ad = new AsyncCallBackData();
                    ad.clientEventDelegate = asyncOptionChangedDelegate;
                    ad.MbrBeingCalled = (MarshalByRefObject)cb;

                    asyncOptionChangedDelegate.BeginInvoke(cvml, new AsyncCallback(AsyncCallbackHandler), ad);
                }
            }


        }

        /// <summary>
        /// Same broadcast pattern with no payload, calling each client's ConnectedChanged.
        /// </summary>
        private void FireConnectedChangedEvent()
        {
            //Avoid race condition when sending remoting callback (notice that some client events would like to call back, thus enabling the race condition again)
            lock (remCallbackClients)
            {
                OdsTrace.Instance.WriteVerbose("ConnectedChanged message will be sent to all clients.");

                foreach (IRemoteAudCallback cb in remCallbackClients.Values)
                {
                    ConnectedChangedEventDelegate asyncOptionChangedDelegate = new ConnectedChangedEventDelegate(cb.ConnectedChanged);
                    AsyncCallBackData ad = new AsyncCallBackData();
                    ad.clientEventDelegate = asyncOptionChangedDelegate;
                    ad.MbrBeingCalled = (MarshalByRefObject)cb;

                    asyncOptionChangedDelegate.BeginInvoke(new AsyncCallback(AsyncCallbackHandler), ad);
                }
            }


        }

        /// <summary>
        /// Same broadcast pattern with no payload, calling each client's ConnectCompleted.
        /// </summary>
        private void FireConnectCompletedEvent()
        {
            //Avoid race condition when sending remoting callback (notice that some client events would like to call back, thus enabling the race condition again)
            lock (remCallbackClients)
            {
                OdsTrace.Instance.WriteVerbose("ConnectCompleted message will be sent to all clients.");

                foreach (IRemoteAudCallback cb in remCallbackClients.Values)
                {
                    ConnectCompletedEventDelegate asyncOptionChangedDelegate = new ConnectCompletedEventDelegate(cb.ConnectCompleted);
                    AsyncCallBackData ad = new AsyncCallBackData();
                    ad.clientEventDelegate = asyncOptionChangedDelegate;
                    ad.MbrBeingCalled = (MarshalByRefObject)cb;

                    asyncOptionChangedDelegate.BeginInvoke(new AsyncCallback(AsyncCallbackHandler), ad);
                }
            }


        }

        /// <summary>
        /// Same broadcast pattern, calling each client's SoundStatusChanged.
        /// </summary>
        private void FireSoundStatusEvent(CSoundStatus soundStatus)
        {
            //Avoid race condition when sending remoting callback (notice that some client events would like to call back, thus enabling the race condition again)
            lock (remCallbackClients)
            {
                OdsTrace.Instance.WriteVerbose("SoundStatus message will be sent to all clients.");

                foreach (IRemoteAudCallback cb in remCallbackClients.Values)
                {
                    SoundStatusEventDelegate asyncOptionChangedDelegate = new SoundStatusEventDelegate(cb.SoundStatusChanged);
                    AsyncCallBackData ad = new AsyncCallBackData();
                    ad.clientEventDelegate = asyncOptionChangedDelegate;
                    ad.MbrBeingCalled = (MarshalByRefObject)cb;

                    asyncOptionChangedDelegate.BeginInvoke(soundStatus, new AsyncCallback(AsyncCallbackHandler), ad);

                }
            }


        }

        /// <summary>
        /// Same broadcast pattern, calling each client's OptionsChanged with the snapshot it was
        /// given.
        /// </summary>
        private void FireOptionsEvent(CRemoteOptions options)
        {
            //Avoid race condition when sending remoting callback (notice that some client events would like to call back, thus enabling the race condition again)
            lock (remCallbackClients)
            {
                OdsTrace.Instance.WriteVerbose("OptionsChanged message will be sent to all clients.");

                foreach (IRemoteAudCallback cb in remCallbackClients.Values)
                {
                    OptionsEventDelegate asynOptionChangedDelegate = new OptionsEventDelegate(cb.OptionsChanged);
                    AsyncCallBackData ad = new AsyncCallBackData();
                    ad.clientEventDelegate = asynOptionChangedDelegate;
                    ad.MbrBeingCalled = (MarshalByRefObject)cb;

                    asynOptionChangedDelegate.BeginInvoke(options, new AsyncCallback(AsyncCallbackHandler), ad);
                }
            }
        }
        #endregion

        #region Remoting delegates and data types

        /// <summary>
        /// Delegate types used with BeginInvoke for the client callbacks. AsyncCallbackHandler must
        /// recognize each one by type to call the matching EndInvoke.
        /// </summary>
        private delegate void MeasurementSettingsEventDelegate(CRemoteMeasSettings fullRMS, CRemoteMeasSettings deltaRMS);
        private delegate void OptionsEventDelegate(CRemoteOptions options);
        private delegate void PatientResponseEventDelegate(CPatientResponse pr);
        private delegate void SoundStatusEventDelegate(CSoundStatus soundStatus);
        private delegate void VUMeterEventDelegate(CVUMeterLevels cvlm);
        private delegate void ConnectedChangedEventDelegate();
        private delegate void ConnectCompletedEventDelegate();

        /// <summary>
        /// Async state for one client call. It holds the delegate needed for EndInvoke and the
        /// client proxy, whose URI identifies the entry to remove if the call fails.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        private class AsyncCallBackData
        {
            public object clientEventDelegate;
            public MarshalByRefObject MbrBeingCalled;
        }
        
        /// <summary>
        /// Completes a callback by calling EndInvoke on the delegate type it was started with. Any
        /// exception, including a delegate type not listed here, is logged and the client is
        /// removed from the shared table by its URI. No retry is made, so a client that fails once
        /// must attach again.
        /// </summary>
        public static void AsyncCallbackHandler(IAsyncResult ar)
        {
            AsyncCallBackData cbd = (AsyncCallBackData)ar.AsyncState;

            try
            {
                if (cbd.clientEventDelegate is PatientResponseEventDelegate)
                {
                    ((PatientResponseEventDelegate)cbd.clientEventDelegate).EndInvoke(ar);
                }
                else if (cbd.clientEventDelegate is VUMeterEventDelegate)
                {
                    ((VUMeterEventDelegate)cbd.clientEventDelegate).EndInvoke(ar);
                }
                else if (cbd.clientEventDelegate is MeasurementSettingsEventDelegate)
                {
                    ((MeasurementSettingsEventDelegate)cbd.clientEventDelegate).EndInvoke(ar);
                }
                else if (cbd.clientEventDelegate is ConnectedChangedEventDelegate)
                {
                    ((ConnectedChangedEventDelegate)cbd.clientEventDelegate).EndInvoke(ar);
                }
                else if (cbd.clientEventDelegate is SoundStatusEventDelegate)
                {
                    ((SoundStatusEventDelegate)cbd.clientEventDelegate).EndInvoke(ar);
                }
                else if (cbd.clientEventDelegate is ConnectCompletedEventDelegate)
                {
                    ((ConnectCompletedEventDelegate)cbd.clientEventDelegate).EndInvoke(ar);
                }
                else if (cbd.clientEventDelegate is OptionsEventDelegate)
                {
                    ((OptionsEventDelegate)cbd.clientEventDelegate).EndInvoke(ar);
                }
                else if (cbd.clientEventDelegate is AcpKeyEventDelegate)
                {
                    ((AcpKeyEventDelegate)cbd.clientEventDelegate).EndInvoke(ar);
                }
                else if (cbd.clientEventDelegate is AcpEncoderEventDelegate)
                {
                    ((AcpEncoderEventDelegate)cbd.clientEventDelegate).EndInvoke(ar);
                }
                else
                { 
                    throw new Exception("Unknown event completed async");
                }
                
            }
            catch (Exception ex)
            {
                OdsTrace.Instance.WriteError("Client call failed: " + ex.Message);
                
                //Avoid race condition when sending remoting callback (notice that some client events would like to call back, thus enabling the race condition again)
                lock (remCallbackClients)
                {
                    //For client side call - removing client, as no retry is to be done or?
                    remCallbackClients.Remove(System.Runtime.Remoting.RemotingServices.GetObjectUri(cbd.MbrBeingCalled)); //Remove client - notify
                }
            }
        }

        /// <summary>
        /// Starts the delegate on the main thread and waits for it to complete, under the shared
        /// mutex. This makes it a blocking, serialized call that takes exactly one argument.
        /// </summary>
        private void SyncToMain(Delegate method, object value)
        {
            lock (mutex)
            {
                IAsyncResult result = syncObject.BeginInvoke(method, new object[] { value });
                syncObject.EndInvoke(result);
            }
        }

        /// <summary>
        /// The client's remoting URI is the key. Attaching the same client again replaces its entry
        /// instead of adding a duplicate.
        /// </summary>
        public void AttachRemCallback(IRemoteAudCallback ircb)
        {
            lock (remCallbackClients)
            {
                remCallbackClients[System.Runtime.Remoting.RemotingServices.GetObjectUri((MarshalByRefObject)ircb)] = ircb;
            }
        }

        /// <summary>
        /// Attaches only when the client's URI is not already present in the table.
        /// </summary>
        public void EnsureRemCallbackAttached(IRemoteAudCallback ircb)
        {
            if (!IsCallbackAttached((MarshalByRefObject)ircb))
            {
                AttachRemCallback(ircb);
            }
        }

        /// <summary>
        /// Removes the client by its URI. A client that is not in the table is simply not found.
        /// </summary>
        public void DetachRemCallback(MarshalByRefObject ircb)
        {
            lock (remCallbackClients)
            {
                remCallbackClients.Remove(System.Runtime.Remoting.RemotingServices.GetObjectUri(ircb));
            }
        }

        /// <summary>
        /// Checks the shared table by URI without taking the table lock.
        /// </summary>
        public bool IsCallbackAttached(MarshalByRefObject rcb)
        {
            return remCallbackClients.ContainsKey(System.Runtime.Remoting.RemotingServices.GetObjectUri(rcb));
        }

        #endregion

        /// <summary>
        /// Runs on the main thread and collects only Weber points and secondary tone data. A Weber
        /// point with no frequency is reported at 500 Hz.
        /// </summary>
        private object collectDeltaXmlData()
        {
            DeltaXMLData d = new DeltaXMLData();

            //Weber
            foreach (WeberPoint wp in audService.Audiogram.WeberAudiogram.Curve.Values)
            {
                TWeberPoint tw = new TWeberPoint();
                tw.Result = wp.Result.Value;
                tw.Freq = wp.Freq ?? (short)500;
                d.WeberCurve.Add(tw);
            }


            //Tone

            //Secondary
            foreach (var at in audService.Audiogram.Tone.AudiogramList)
            {
                // A point is included only if it is defined and has a defined secondary intensity
                // or masking threshold. These go into Intensity1 and Intensity2, together with
                // both frequencies and the secondary status.
                XMLToneAudiogram xa = new XMLToneAudiogram();
                foreach (var tp in at.Curve)
                {
                    if (!tp.IsUndefined)
                    {
                        if ((tp.IntensitySecondary != (int)UndefinedValues.Undefined) || (tp.MaskingThreshold != (int)UndefinedValues.Undefined))
                        {
                            TTonePoint ttp = new TTonePoint();
                            ttp.Intensity1 = tp.IntensitySecondary;
                            ttp.Intensity2 = tp.MaskingThreshold;
                            ttp.Freq1 = tp.Freq1;
                            ttp.Freq2 = tp.Freq2;
                            ttp.Status = (TPointStatus)tp.StatusSecondary;
                            xa.Curve.Add(ttp);
                        }
                    }
                }

                // Curves that produced no points are left out. The rest carry their condition,
                // converted through the plugin MeasCond to the transport TMeasCond, and their tone
                // type.
                if (xa.Curve.Count > 0)
                {
                    xa.ToneMeasCond.MeasCond = (BriteMex.Data.Audiogram.Aud200.TMeasCond)(BriteMex.Plugin.Aud.MeasCond)at.MeasCond;
                    xa.ToneMeasCond.ToneMeasurementType = at.MeasCond.ToneMeasurementType;
                    d.SecondaryTonePoints.Add(xa);
                }
            }

            return (object)d;

        }
    }


}
