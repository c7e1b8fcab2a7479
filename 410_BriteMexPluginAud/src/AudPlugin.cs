/*
 * Implements the audiometry plugin component the host kernel calls through its plugin interfaces,
 * and routes those calls to a shared service, a configuration and UI process components kept in
 * one static container. The first instance builds that container and the configuration. Every
 * instance registers software licenses, initializes the OTOcam monitor and connects to the kernel
 * so kernel notifications reach Notify. The service is fetched lazily from the container, and its
 * events are wired to handlers that request test modality changes, refresh visibility or update
 * UIs by raising SendNotification or PostNotification back to the kernel. Data calls such as
 * saving, export, printing, Noah conversion and session or actor changes go first to the service
 * and then to the external test modalities collected when ActiveTestModality is set.
 */
using System;
using System.Linq;
using System.Reflection;
using System.ComponentModel;
using System.Drawing;
using System.Collections.Generic;
using System.Xml;
using NorsaVel.NoahDataTypeCodes;
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.Data.OtherInfo_0_0;
using BriteMex.Diagnostics;
using BriteMex.Drivers.OTOcamJalvetro;
using BriteMex.Plugin.Aud.Data.Configuration;

// ReSharper disable once CheckNamespace
namespace BriteMex.Plugin.Aud
{
  [CLSCompliant(false)]
  [ToolboxBitmapAttribute(typeof(AudPlugin), "res.AudPlugin.ico")]
  [PluginMeta(typeof(ResourceStrings), "AudPlugin", "AudPluginDescription", new[] { "Audiometry" }, "Aud")]
  public sealed class AudPlugin : Component, IPluginEx, IPlugin, IConfigurable, IViewOptions, BriteMex.Plugin.IMeasurementSettings, IGeneralConfiguration, IDeviceInfoEx, IEvaluateMeasurements, IDiDependent
  {
    // Shared by all plugin instances. It holds the components looked up by the keys "Services" and
    // "Configuration" and the UI process components that GetComponent and CanEndEditing scan. It
    // is null before the first constructor runs and again after Dispose.
    internal static System.ComponentModel.Container MyContainer { get; private set; }

    // These wrappers put creation, membership and clearing of the shared container in one place;
    // each one except InstantiateMyContainer assumes MyContainer is not null.
    internal static void AddToMyContainer(System.ComponentModel.IComponent component, string s)
    {
      MyContainer.Add(component,s);
    }

    internal static void RemoveFromMyContainer(System.ComponentModel.IComponent component)
    {
      MyContainer.Remove(component);
    }

    internal static void InstantiateMyContainer()
    {
      MyContainer = new Container();
    }

    internal static void NullifyMyContainer()
    {
      MyContainer = null;
    }

    // Each instance connects to the kernel, but only the instance that finds MyContainer null
    // creates the container and the configuration. Later instances reuse them, while license
    // registration and OTOcam initialization run for every instance.
    public AudPlugin()
    {
      // (*R7) Connects this instance of the plugin to the plugin kernel.
      Logic.AudKernelAccess.Instance.Connect((sender, e) => Notify(e.Notification));

      if (MyContainer == null)
      {
        HelpInfo.Culture = System.Globalization.CultureInfo.InvariantCulture;
        InstantiateMyContainer();
        // TickCount values are in milliseconds and time only the configuration creation; for
        // example, a start of 1000 and an end of 1250 logs "Aud creation took 250ms".
        int timerSt = System.Environment.TickCount;
        // instantiate the configuration
        Configurator.CreateInstances();
        int timerEnd = System.Environment.TickCount - timerSt;
        OdsTrace.Instance.WriteInfo("Aud creation took " + timerEnd.ToString(System.Globalization.CultureInfo.InvariantCulture) + "ms");

      }

      // Runs after the container exists, because AddSoftwareLicenses reads the configuration
      // component from it.
      AddSoftwareLicenses();
      OTOcamMonitor.Instance.Init();
    }

    // Stays null until Service is first read; Dispose checks this field so it unhooks handlers
    // only if the service was actually wired.
    private Logic.AudService _service;

    // The first read fetches the service from the container and subscribes all handlers once;
    // later reads return the cached instance.
    private Logic.AudService Service
    {
      get { return _service ?? (_service = ConstructService()); }
    }

    // Requires the container to hold an AudService under "Services". Each handler subscribed here
    // has a matching unsubscription in Dispose, so any handler added here must also be removed
    // there.
    private Logic.AudService ConstructService()
    {
      Logic.AudService service = MyContainer.Components["Services"] as Logic.AudService;
      service.NotificationEngine.NotifyKernel += NotificationEngine_NotifyKernel;
      service.Audiometer.MeasurementSettingsChanged += Audiometer_MeasurementSettings;
      service.Configuration.PluginConfiguration.IdentifiedOptionChanged += PluginConfiguration_IdentifiedOptionChanged;
      service.Configuration.LipReadMeasurementSettings.IdentifiedOptionChanged += UpdateLipReadGUI;
      service.Configuration.GeneralViewOptions.IdentifiedOptionChanged += GeneralViewOptions_IdentifiedOptionChanged;
      service.TestModalityChangeRequest += service_TestModalityChangeRequest;
      service.DeviceChangeRequest += localServiceVar_DeviceChangeRequest;
      service.Audiometer.ConnectedChanged += service_connectedChanged;
      return service;
    }

    // Changes to lip-reading settings redraw only an active LipReadProcess; with no process, or an
    // inactive one, the change is ignored.
    private void UpdateLipReadGUI(object sender, EventArgs<AudNotificationID> eventArgs)
    {
      var lipReadProcess = GetComponent<UI.LipReadProcess>();
      if (lipReadProcess == null || !lipReadProcess.Active)
      {
        return;
      }
      lipReadProcess.UpdateGUI();
    }

    // Answers by setting ResponseToDeviceChangeRequest on the sender on both paths: Ok when no
    // QuickSIN process exists, otherwise whatever the QuickSIN process returns for the device
    // change.
    private void localServiceVar_DeviceChangeRequest(object sender, System.EventArgs e)
    {
      var localServiceVar = (Logic.AudService)sender;
      var quickSin = GetComponent<UI.QuickSINProcess>();
      if (quickSin == null)
      {
        localServiceVar.ResponseToDeviceChangeRequest = EndEditingResult.Ok;
        return;
      }
      EndEditingResult response = quickSin.HandleDeviceChange();
      localServiceVar.ResponseToDeviceChangeRequest = response;
    }

    // Recomputed on each change of the audiometer connection, because Oldenburg tab visibility is
    // derived from the device name the service reports.
    private void service_connectedChanged(object sender, System.EventArgs eventArgs)
    {
      bool oldenburgVisibility = Logic.MolmAppHandler.GetOldenburgVisibility(Service.DeviceNameForOldenburg);
      Service.Configuration.PluginConfiguration.SpecialTestTabs.ShowOldenburg = oldenburgVisibility;
    }

    // Static access to the same container entry the Service property wraps, but without
    // subscribing any handlers; returns null when the entry is missing or of another type.
    public static Logic.AudService GetService()
    {
      return MyContainer.Components["Services"] as Logic.AudService;
    }

    // Requests raised by the service pass measSettingsChanged as false, so the per-modality
    // exceptions in ShouldWeChangeTm do not apply to them.
    private void service_TestModalityChangeRequest(object sender, EventArgs<TM> e)
    {
      PossiblyChangeTm(GetTypeOf(e.Value), false);
    }

    // Maps a modality value to the type whose full name is sent in
    // RequestTestmodalityChangeNotification. Undefined and any value not listed, for example
    // TM.Tinnitus or TM.None, give null, which ShouldWeChangeTm treats as no change.
    private static Type GetTypeOf(TM tm)
    {
      switch (tm)
      {
        case TM.Tone:
          return typeof(ToneAudiogram);
        case TM.Speech:
          return typeof(SpeechAudiogram);
        case TM.ABLB:
          return typeof(ABLBTest);
        case TM.SISI:
          return typeof(SISITest);
        case TM.MLD:
          return typeof(MLDTest);
        case TM.DLI:
          return typeof(DLITest);
        case TM.QuickSIN:
          return typeof(QuickSINTest);
        case TM.LipRead:
          return typeof(LipReadTest);
        case TM.Bekesy:
          return typeof(BekesyTest);
        case TM.LoudnessScaling:
          return typeof(LoudnessScalingTest);
        case TM.ANL:
          return typeof(ANLTest);
        case TM.Undefined:
          return null;
        default:
          return null;
      }
    }

    // Only the face view option affects layout here; other general view options are ignored.
    private void GeneralViewOptions_IdentifiedOptionChanged(object sender, EventArgs<GeneralViewOptionsNotificationID> e)
    {
      if (e.Value == GeneralViewOptionsNotificationID.otFaceView)
      {
        OnPostNotification(new VisibilityChangedNotification());
      }
    }
    
    // Options in the first group change what the current modality shows, so the active modality is
    // requested again. Options in the second group change only panel layout or visibility. Any
    // other ID is ignored.
    private void PluginConfiguration_IdentifiedOptionChanged(object sender, EventArgs<ConfigNotificationID> e)
    {
      switch (e.Value)
      {
        case ConfigNotificationID.otFmHeadphone:
        case ConfigNotificationID.otFmSpeaker:
        case ConfigNotificationID.otPediatricEnable6kHz:
        case ConfigNotificationID.otPediatricEnableSdt:
          RefreshTM();
          break;
        case ConfigNotificationID.otEasyControlPanelsEnable:
        case ConfigNotificationID.otEasyFaceControlPanelsSetup:
        case ConfigNotificationID.otEasyNeckControlPanelsSetup:
        case ConfigNotificationID.otEasyLowerResControlPanelsSetup:
        case ConfigNotificationID.otEasyFaceLowerResControlPanelsSetup:
        case ConfigNotificationID.otEasyNeckLowerResControlPanelsSetup:
        case ConfigNotificationID.otShowFaceOrNeck:
        case ConfigNotificationID.otLookPatientInTheEye:
        case ConfigNotificationID.otStimulusPosition:
        case ConfigNotificationID.otPANLDataMaskingMethod:
          OnPostNotification(new VisibilityChangedNotification());
          break;
      }
    }

    // Re-sends a change request that names the currently active type, for example ToneAudiogram
    // while Tone is active. Nothing is sent when no modality is active or when it reports TM.None.
    private void RefreshTM()
    {
      if (Service != null)
      {
        if (Service.ActiveTestModality != null)
        {
          if (Service.ActiveTestModality.TestModality != TM.None)
          {
            OdsTrace.Instance.WriteVerbose("RefreshTM. ActiveTM = " + Service.ActiveTestModality.GetType());
            var notification = new RequestTestmodalityChangeNotification(Service.ActiveTestModality.GetType().ToString());
            OnSendNotification(notification);
          }
        }
      }
    }

    // Each feature whose function license is valid is added to the shared FeatureLicenseControl as
    // a software license in the audiometer feature group; features without one are skipped.
    private void AddSoftwareLicenses()
    {
      if (License.FunctionLicense.HasValidLicense(typeof(License.QuickSINLicenseGuidPlaceholder)))
      {
        LowLevelUtility.LazySingletonBase<License.FeatureLicenseControl>.Instance.AddEncryptedLicense(
            "QuickSinLicense",
            License.LicenseType.Software,
            0,
            License.FeatureLicenseControl.QuickSinLicense,
            License.LicenseFeatureGroup.AudiometerFeatures,
            false);
      }
      if (License.FunctionLicense.HasValidLicense(typeof(License.TENLicenseGuidPlaceholder)))
      {
        LowLevelUtility.LazySingletonBase<License.FeatureLicenseControl>.Instance.AddEncryptedLicense(
            "TenLicense",
            License.LicenseType.Software,
            0,
            License.FeatureLicenseControl.TenLicense,
            License.LicenseFeatureGroup.AudiometerFeatures,
            false);
      }
      if (License.FunctionLicense.HasValidLicense(typeof(License.LoudnessScalingLicenseGuidPlaceholder)))
      {
        LowLevelUtility.LazySingletonBase<License.FeatureLicenseControl>.Instance.AddEncryptedLicense(
            "LoudnessScalingLicense",
            License.LicenseType.Software,
            0,
            License.FeatureLicenseControl.LoudnessScalingLicense,
            License.LicenseFeatureGroup.AudiometerFeatures,
            false);
      }
      if (License.FunctionLicense.HasValidLicense(typeof(License.LipReadLicenseGuidPlaceholder)))
      {
        LowLevelUtility.LazySingletonBase<License.FeatureLicenseControl>.Instance.AddEncryptedLicense(
           "LipReadLicense",
           License.LicenseType.Software,
           0,
           License.FeatureLicenseControl.LipReadLicense,
           License.LicenseFeatureGroup.AudiometerFeatures,
           false);
      }
      if (License.FunctionLicense.HasValidLicense(typeof(License.PediatricLicenseGuidPlaceholder)))
      {
        LowLevelUtility.LazySingletonBase<License.FeatureLicenseControl>.Instance.AddEncryptedLicense(
           "PediatricLicense",
           License.LicenseType.Software,
           0,
           License.FeatureLicenseControl.PediatricLicense,
           License.LicenseFeatureGroup.AudiometerFeatures,
           false);
      }

      if (License.FunctionLicense.HasValidLicense(typeof(License.ANLLicenseGuidPlaceholder)))
      {
        LowLevelUtility.LazySingletonBase<License.FeatureLicenseControl>.Instance.AddEncryptedLicense(
           "ANLLicense",
           License.LicenseType.Software,
           0,
           License.FeatureLicenseControl.ANLLicense,
           License.LicenseFeatureGroup.AudiometerFeatures,
           false);
      }

      // ANL tab visibility follows the feature control result, and a null answer counts as
      // disabled.
      var specialTestTabs = ((IConfiguration)MyContainer.Components["Configuration"]).PluginConfiguration.SpecialTestTabs;
      specialTestTabs.ShowANL = Logic.AudService.Instance.FeatureLicenseCntrl.IsFeatureEnabled(License.ControledFeatures.ANLEnabled) ?? false;
    }

    // Returns early while no modality is active, because ShouldWeChangeTm and SameAsOld read the
    // active modality.
    private void Audiometer_MeasurementSettings(object sender, MeasurementSettingsEventArgs e)
    {
      if (ActiveTestModality == null)
      {
        return;
      }
      Type tmType;
      // Follows the test mode reported by the audiometer; any mode not listed falls back to
      // ToneAudiogram.
      switch (e.Full.MeasCond.TestMode)
      {
        case AudiometerTestMode.ABLB:
          tmType = typeof(ABLBTest);
          break;
        case AudiometerTestMode.SISI:
          tmType = typeof(SISITest);
          break;
        case AudiometerTestMode.MLD:
          tmType = typeof(MLDTest);
          break;
        case AudiometerTestMode.DLI:
          tmType = typeof(DLITest);
          break;
        case AudiometerTestMode.Speech:
          tmType = typeof(SpeechAudiogram);
          break;
        case AudiometerTestMode.Tone:
          tmType = typeof(ToneAudiogram);
          break;
        default:
          tmType = typeof(ToneAudiogram);
          break;
      }
      // Example: with LoudnessScaling active and the audiometer reporting Tone, tmType is
      // ToneAudiogram, and the change is suppressed because it came from a settings change.
      PossiblyChangeTm(tmType, true);
    }

    // The request goes out through SendNotification only when ShouldWeChangeTm agrees. The log
    // line reads the active modality, which ShouldWeChangeTm already requires to be set.
    private void PossiblyChangeTm(Type tmType, bool measSettingsChanged)
    {
      if (ShouldWeChangeTm(tmType, measSettingsChanged))
      {
        OdsTrace.Instance.WriteVerbose(String.Format("Changing TM from {0} to {1}", Service.ActiveTestModality.TestModality, tmType.FullName));

        var notification = new RequestTestmodalityChangeNotification(tmType.FullName);
        OnSendNotification(notification);
      }
    }

    // A null type means no change. Otherwise a change happens only when the new type differs from
    // the active one, with two exceptions. A settings-driven switch to Speech is ignored during
    // QuickSIN, ANL and LipRead, and a settings-driven switch to Tone is ignored during Bekesy,
    // ABLB, NPure1Krampen, Tinnitus and LoudnessScaling. While the active modality reports
    // Undefined, every change is blocked.
    private bool ShouldWeChangeTm(Type newTmType, bool measSettingsChanged)
    {
      if (newTmType == null)
      {
        return false;
      }

      switch (Service.ActiveTestModality.TestModality)
      {
        case TM.None:
        case TM.Tone:
        case TM.Speech:
        case TM.SISI:
        case TM.MLD:
        case TM.DLI:
          return !SameAsOld(newTmType);
        case TM.QuickSIN:
          if (measSettingsChanged && IsSpeech(newTmType)) // because we don't care about measSetting changes regarding speech test
          {
            return false;
          }
          return !SameAsOld(newTmType);
        case TM.ANL:
          if (measSettingsChanged && IsSpeech(newTmType)) // because we don't care about measSetting changes regarding speech test
          {
            return false;
          }
          return !SameAsOld(newTmType);
        case TM.LipRead:
          if (measSettingsChanged && IsSpeech(newTmType)) // because we don't care about measSetting changes regarding speech test
          {
            return false;
          }
          return !SameAsOld(newTmType);
        case TM.Bekesy:
          if (measSettingsChanged && IsTone(newTmType)) // because we don't care about measSetting changes regarding ntone test
          {
            return false;
          }
          return !SameAsOld(newTmType);

        case TM.ABLB: // because we don't care about measSetting changes regarding ABLB test
          if (measSettingsChanged && IsTone(newTmType))
          {
            return false;
          }
          return !SameAsOld(newTmType);

        case TM.NPure1Krampen:
          if (measSettingsChanged && IsTone(newTmType)) // because we don't care about measSetting changes regarding npure test
          {
            return false;
          }
          return !SameAsOld(newTmType);

        case TM.Tinnitus:
          if (measSettingsChanged && IsTone(newTmType)) // because we don't care about measSetting changes regarding RI test
          {
            return false;
          }
          return !SameAsOld(newTmType);

        case TM.LoudnessScaling:
          if (measSettingsChanged && IsTone(newTmType)) // because we don't care about measSetting changes regarding loudness scaling test
          {
            return false;
          }
          return !SameAsOld(newTmType);
        case TM.Undefined:
          return false;
        default:
          return !SameAsOld(newTmType);
      }
    }

    // Compares exact runtime types, so a subclass of the requested type counts as different.
    private bool SameAsOld(Type newTmType)
    {
      var currentTmType = ActiveTestModality.GetType();
      return (newTmType == currentTmType);
    }

    private static bool IsSpeech(Type t)
    {
      return t == typeof(SpeechAudiogram);
    }

    private static bool IsTone(Type t)
    {
      return t == typeof(ToneAudiogram);
    }
    
    // A LoadOptionRequestNotification from the service goes out through PostNotification; every
    // other notification goes through SendNotification.
    private void NotificationEngine_NotifyKernel(object sender, NotificationEventArgs e)
    {
      if (e.Notification is LoadOptionRequestNotification)
      {
        OnPostNotification(e.Notification);
      }
      else
      {
        OnSendNotification(e.Notification);
      }
    }

    // Filled by the ActiveTestModality setter. Each entry is added once and receives the same data
    // calls as the service, after the service.
    private List<IPluginDataHandling> externalTestModalities;

    private List<IPluginDataHandling> ExternalTestModalities
    {
      get { return externalTestModalities ?? (externalTestModalities = new List<IPluginDataHandling>()); }
    }

    // TrackConfigPerSession runs on every Dispose call, including when disposing is false. The
    // remaining cleanup runs only when disposing is true and the shared container still exists.
    protected override void Dispose(bool disposing)
    {
      TrackConfigPerSession();

      if (disposing)
      {
        if (MyContainer != null)
        {
          OdsTrace.Instance.WriteInfo("Disposing AudPlugin - BEGIN");
          // Handlers are unsubscribed only when the service was created, so disposal does not
          // construct the service just to unhook them.
          if (_service != null)
          {
            Service.NotificationEngine.NotifyKernel -= NotificationEngine_NotifyKernel;
            Service.Audiometer.MeasurementSettingsChanged -= Audiometer_MeasurementSettings;
            Service.Configuration.GeneralViewOptions.IdentifiedOptionChanged -= GeneralViewOptions_IdentifiedOptionChanged;
            Service.Configuration.PluginConfiguration.IdentifiedOptionChanged -= PluginConfiguration_IdentifiedOptionChanged;
            Service.Configuration.LipReadMeasurementSettings.IdentifiedOptionChanged -= UpdateLipReadGUI;
            Service.TestModalityChangeRequest -= service_TestModalityChangeRequest;
            Service.DeviceChangeRequest -= localServiceVar_DeviceChangeRequest;
            Service.Audiometer.ConnectedChanged -= service_connectedChanged;
          }
          
          // This instance is removed first so the loop below does not dispose it again.
          RemoveFromMyContainer(this);
          // GetTotalMemory(true) forces a collection before it reports the size.
          OdsTrace.Instance.WriteInfo("RemoveFromComponents Succeeded. Total Mem = " + GC.GetTotalMemory(true));

          if (MyContainer.Components.Count > 0)
          {
            // Disposes components from the last one backward. A component may remove itself while
            // disposing; if the count is unchanged afterwards, it is removed here, so each pass
            // shrinks the collection and the loop ends. Example: with 3 components, index 2 is
            // disposed, the count is still 3, so index 2 is removed explicitly.
            while (MyContainer.Components.Count > 0)
            {
              var index = MyContainer.Components.Count - 1;
              IDisposable d = MyContainer.Components[index];
              if (d != null)
              {
                d.Dispose();
              }
              if (MyContainer.Components.Count == index + 1)
              {
                RemoveFromMyContainer(MyContainer.Components[index]);
              }
            }

            OdsTrace.Instance.WriteInfo("components.Dispose Succeeded");

            OdsTrace.Instance.WriteInfo("components - remove all Succeeded");
          }
          else
          {
            OdsTrace.Instance.WriteInfo("components is empty");
          }

          // Clearing the shared statics lets a later constructor rebuild the container,
          // configuration and service from scratch.
          NullifyMyContainer();
          Logic.LoudnessScalingEventHandler.NullifyInstance();
          _service = null;
          Logic.Synchronizer.Nullify();

          OdsTrace.Instance.WriteInfo("Disposing AudPlugin - END");
        }
      }

      base.Dispose(disposing);
    }

    #region IPlugin methods
    // Usage tracking runs first, then the tone-test save flag on the audiometer, and finally each
    // external modality.
    public void PrepareForSaving(IAction action)
    {
      if (action == null)
      {
        throw new ArgumentNullException("action");
      }

      TrackAudData(action);

      // Do not save temp data for a WriteAudiogram.
      // NB: RequestAudiogram and RequestAudiogramName may not be saved ever!
      if (action.ActionData.ActionId.DataType == DataType.App200_ToneTest &&
        Service.Audiogram != null &&
        Service.Audiogram.CanWrite == true)
      {
        Service.Audiometer.FlagCurrentClientAsSaved();
      }

      foreach(IPluginDataHandling externalTestModality in ExternalTestModalities)
      {
        externalTestModality.PrepareForSaving(action);
      }
    }

    // The service receives the action as a one-element array with ModifyAction as the reason, and
    // then each external modality is told in turn.
    public void ActionChanged(IAction action)
    {
      if (action == null)
      {
        throw new ArgumentNullException("action");
      }

      Service.ActionChanged(new[] { action }, ActionChangeReason.ModifyAction);

      foreach (IPluginDataHandling externalTestModality in ExternalTestModalities)
      {
        externalTestModality.ActionChanged(action);
      }
    }

    // Set by the host. Only values implementing IAudTestModality reach the service; any other
    // value clears the service's active modality, but it is still kept as an external modality if
    // it implements IPluginDataHandling.
    public ITestModality ActiveTestModality
    {
      set
      {
        if ((value != null) && (value is IPluginDataHandling) && !ExternalTestModalities.Contains((IPluginDataHandling)value))
        {
          ExternalTestModalities.Add((IPluginDataHandling)value);
        }

        var audTestModality = value as IAudTestModality;

        Service.ActiveTestModality = audTestModality;

        // The OTOcam monitor runs while a modality is set. Removing the handler before adding it
        // keeps it subscribed at most once.
        if ((value != null) && (_cameraMonitorRunning == false))
        {
          OTOcamMonitor.Instance.StartMonitor();
          OTOcamMonitor.Instance.CameraEvent -= HandleCameraEvent;
          OTOcamMonitor.Instance.CameraEvent += HandleCameraEvent;
          _cameraMonitorRunning = true;
        }

        // A null modality stops the monitor and unsubscribes, so camera events are not handled
        // while no test is open.
        if ((value == null) && (_cameraMonitorRunning == true))
        {
          OTOcamMonitor.Instance.StopMonitor();
          OTOcamMonitor.Instance.CameraEvent -= HandleCameraEvent;
          _cameraMonitorRunning = false;
        }
      }

      get
      {
        return Service.ActiveTestModality;
      }
    }

    // Records whether this instance started the OTOcam monitor, so start and stop run only on
    // transitions between null and non-null modalities.
    private bool _cameraMonitorRunning;

    // Status changes run the show-or-hide command only when the OTOcam window is open, while a
    // plugged-in camera or a connect request runs it only when the window is closed. Other events
    // are ignored, and so is every event while no modality is active. GetComponent must find a
    // ProcessBase here.
    private void HandleCameraEvent(object sender, CamEventArgs e)
    {
      if (ActiveTestModality == null)
      {
        return;
      }

      switch (e.CamEvent)
      {
        case CamEvent.RunningStatusChanged:
        case CamEvent.CameraStatusChanged:
          if (Service.Configuration.RuntimeState.OtocamWindowOpen)
          {
            GetComponent<UI.ProcessBase>().Execute(ReflectedCommandNames.ShowOrHideOtocamCommand);
          }
          break;
        case CamEvent.CameraPluggedIn:
        case CamEvent.ConnectRequested:
          if (!Service.Configuration.RuntimeState.OtocamWindowOpen)
          {
            GetComponent<UI.ProcessBase>().Execute(ReflectedCommandNames.ShowOrHideOtocamCommand);
          }
          break;
      }

    }

    // Actors are stored on the service first and then forwarded to each external modality.
    public void ActorsChanged(Actors actors)
    {
      Service.Actors = actors;

      foreach (IPluginDataHandling externalTestModality in ExternalTestModalities)
      {
        externalTestModality.ActorsChanged(actors);
      }
    }

    // Accepts two forms. A legacy XmlNode array contributes only serial port options, and the rest
    // of the stored configuration stays unchanged. Any other non-null object replaces the
    // persisted plugin configuration, after which the talk forward level is reset on it.
    public object Configuration
    {
      set
      {
        // The old configuration up until 3.00 was an array of XmlNodes
        var nodeAr = value as XmlNode[];
        if (nodeAr != null)
        {
          Drivers.DeviceOptions device;
          if (InterpreteV3_00_Configuration(nodeAr, out device))
          {
            IConfiguration newConfig = (IConfiguration)MyContainer.Components["Configuration"];
            newConfig.PluginConfiguration.DeviceOptions = device;
          }
          // Returns even when interpretation fails, so a legacy array never reaches the null check
          // or the assignment below.
          return;
        }

        if (value == null)
        {
          throw new ArgumentNullException("value");
        }

        // Do not assign something that does not fit.
        ((IPersistConfiguration)MyContainer.Components["Configuration"]).PluginConfiguration = value;

        //See ABL-3405
        ((IConfiguration)MyContainer.Components["Configuration"]).PluginConfiguration.ResetTalkForwardLevel();
      }

      get
      {
        return ((IPersistConfiguration)MyContainer.Components["Configuration"]).PluginConfiguration;
      }
    }

    // This plugin does not use personal settings: written values are dropped and null is read
    // back.
    public object PersonalSettings
    {
      set
      {
      }

      get
      {
        return null;
      }
    }

    // Holds the previous control panel state, so the connect logic reacts only to the change from
    // closed to open.
    private bool _lastControlPanelOpen;

    public ConnectionStates ConnectionState
    {
      set
      {
        var measurementDevice = Service.Audiometer;
        var newControlPanelOpen = (value == ConnectionStates.Connected);
        // Because | binds tighter than && and == binds tighter than |, the condition below means:
        // the panel was newly opened and (the device is not connected or showConnectionWindow is
        // true). showConnectionWindow is true for a read-only audiogram that already has tone or
        // speech data. Example: the panel opens, the device is connected and the audiogram is
        // empty and writable, so no connect request is made.
        var showConnectionWindow = Service.Audiogram != null &&
                                   (!Service.Audiogram.Tone.IsEmpty || !Service.Audiogram.Speech.IsEmpty) &&
                                   !Service.Audiogram.CanWrite;
        // show connection window only for:
        //  - completely new audigram    
        //  - or audiogram for measurements (audiometer may not be connected)
        if (newControlPanelOpen &&
            _lastControlPanelOpen == false &&
            measurementDevice.ConnectionState == Aud.ConnectionState.NotConnected | showConnectionWindow)
        {
          var activeTestModality = ActiveTestModality as IAudTestModality;
          if (activeTestModality != null)
          {
            var commands = activeTestModality.ControlPanel;
            // The connect request goes only to an active modality that implements
            // IAudTestModality.
            activeTestModality.KernelConnectRequested();
          }
        }

        // Updated on every set, whether or not a connect was requested.
        _lastControlPanelOpen = newControlPanelOpen;
      }

      // Reflects the audiometer's Connected flag, not the last value that was set.
      get
      {
        return Service.Audiometer.Connected == false ? ConnectionStates.Disconnected : ConnectionStates.Connected;
      }
    }

    // The service handles the data types first, then each external modality receives the same
    // array.
    public void EditingEnded(DataType[] dataTypes)
    {
      Service.EditingEnded(dataTypes);

      foreach (IPluginDataHandling externalTestModality in ExternalTestModalities)
      {
        externalTestModality.EditingEnded(dataTypes);
      }
    }

    // Example: processes returning Ok, DataStored and Ok give DataStored. Processes returning Ok
    // and then Cancel give Cancel, and any later processes are not asked.
    public EndEditingResult CanEndEditing()
    {
      bool isDataChanged = false;
      // Stops at the first process that refuses. Otherwise it reports DataStored if any process
      // changed data, and Ok if none did.
      for (int i = 0; i < MyContainer.Components.Count; i++)
      {
        var process = MyContainer.Components[i] as UI.IProcess;
        if (process != null)
        {
          EndEditingResult result = process.CanEndEditing();
          if (result == EndEditingResult.Cancel)
          {
            return EndEditingResult.Cancel;
          }
          else if (result == EndEditingResult.DataStored)
          {
            isDataChanged = true;
          }
        }
      }

      if (isDataChanged)
      {
        return EndEditingResult.DataStored;
      }
      else
      {
        return EndEditingResult.Ok;
      }
    }

    // Appends each external modality's actions to the service's actions in registration order and
    // skips modalities that return null. For example, 3 service actions and 2 external ones give a
    // new 5-element array with the service's actions first.
    public IAction[] GetActionsForExport()
    {
      IAction[] actions = Service.GetActionsForExport();

      foreach (IPluginDataHandling externalTestModality in ExternalTestModalities)
      {
        IAction[] externalTestModalityActions = externalTestModality.GetActionsForExport();
        if (externalTestModalityActions != null)
        {
          var mergedActions = new IAction[actions.Length + externalTestModalityActions.Length];
          actions.CopyTo(mergedActions, 0);
          externalTestModalityActions.CopyTo(mergedActions, actions.Length);
          actions = mergedActions;
        }
      }

      return actions;
    }

    // Uses the same merge as GetActionsForExport, but with the printing lists.
    public IAction[] GetActionsForPrinting()
    {
      IAction[] actions = Service.GetActionsForPrinting();

      foreach (IPluginDataHandling externalTestModality in ExternalTestModalities)
      {
        IAction[] externalTestModalityActions = externalTestModality.GetActionsForPrinting();
        if (externalTestModalityActions != null)
        {
          var mergedActions = new IAction[actions.Length + externalTestModalityActions.Length];
          actions.CopyTo(mergedActions, 0);
          externalTestModalityActions.CopyTo(mergedActions, actions.Length);
          actions = mergedActions;
        }
      }

      return actions;
    }

    public System.Windows.Forms.Control[] GetWizardPages()
    {
      return UI.ConfigurationWizard.GetWizardPages(Service);
    }

    // Opening the wizard stops any running test, deactivates the audiometer and pauses device
    // detection. Closing it reactivates the audiometer, resumes detection and then refreshes the
    // audiometer status.
    public void WizardOpen(bool open)
    {
      if (open)
      {
        Stop();
        Service.Audiometer.DeactivateAudiometer();
        Service.ChangeDeviceDetectionState(false);
      }
      else
      {
        Service.Audiometer.ActivateAudiometer();
        Service.ChangeDeviceDetectionState(true);
        Service.Audiometer.UpdateAudiometerStatus();
      }
    }

    // Reports the audiometer's current status object.
    public Device MeasurementDevice
    {
      get
      {
        return Service.Audiometer.Status;
      }
    }

    // Kernel notifications reach this method through the connection made in the constructor. A REM
    // background noise notification is handled entirely here: the sound level meter state is
    // stored, and ambient noise for both ears is passed on only in the REM-only PANL measuring
    // state. A floating live feed notification runs the hide OTOcam command with the window
    // position and state; every other notification goes to the notification engine.
    public void Notify(INotification notification)
    {
      if (notification == null)
      {
        throw new ArgumentNullException("notification");
      }

      var backgroundNoiseMeasurementByMeansOfRemNotification = notification as BackgroundNoiseMeasurementByMeansOfRemNotification;
      if (backgroundNoiseMeasurementByMeansOfRemNotification != null)
      {
        Service.SetSoundLevelMeterState(backgroundNoiseMeasurementByMeansOfRemNotification.SoundLevelMeterState);
        if (backgroundNoiseMeasurementByMeansOfRemNotification.SoundLevelMeterState ==
            BackgroundNoiseMeasurementByMeansOfRemNotification.SoundLevelMeterStateEnum.REMOnlyMeasuringPANL)
        {
          Service.MpanlHandler.NewAmbientNoiseLevelMeasurement(backgroundNoiseMeasurementByMeansOfRemNotification.AmbientNoiseLeft, backgroundNoiseMeasurementByMeansOfRemNotification.AmbientNoiseRight);
        }
        return;
      }

      var showFloatingLiveFeedNotification = notification as ShowFloatingLiveFeedNotification;
      if (showFloatingLiveFeedNotification != null)
      {
        GetComponent<UI.ProcessBase>().Execute(ReflectedCommandNames.HideOtocamCommand, new object[] { showFloatingLiveFeedNotification.WindowPositionAndState });
      }
      else
      {
        Service.NotificationEngine.Execute(notification);
      }
    }

    // Stops the running test only when the audiometer is connected and can be controlled;
    // otherwise nothing happens.
    public void Stop()
    {
      if (Service.Audiometer.Connected && Service.Audiometer.DeviceCapabilities.CanBeControlled)
      {
        StopCurrentTestModality();
      }
    }

    // Each modality has its own stop action; SISI and DLI are reset by sending their flash color
    // command with the Idle state. Modalities without a stop step fall through, and any TM value
    // not named throws ArgumentOutOfRangeException, so a new TM member needs a case here.
    private void StopCurrentTestModality()
    {
      switch (Service.ActiveTestModality.TestModality)
      {
        case TM.Speech:
          StopSpeech(GetComponent<UI.SpeechProcess>());
          break;

        case TM.SISI:
          UI.SISIProcess sp = GetComponent<UI.SISIProcess>();
          if (sp != null)
          {
            sp.ExecuteCommand(new CPCommandDescriptor(CPCommandID.SisiFlashColorChange, MeasurementState.Idle));
          }
          break;

        case TM.DLI:
          UI.DLIProcess dp = GetComponent<UI.DLIProcess>();
          if (dp != null)
          {
            dp.ExecuteCommand(new CPCommandDescriptor(CPCommandID.DliFlashColorChange, MeasurementState.Idle));
          }
          break;

        case TM.QuickSIN:
          UI.QuickSINProcess qs = GetComponent<UI.QuickSINProcess>();
          if (qs != null)
          {
            qs.PauseAndRewindSentence();
          }
          break;

        case TM.LipRead:
          UI.LipReadProcess lp = GetComponent<UI.LipReadProcess>();
          if (lp != null)
          {
            lp.ProcessCpCommand(CPCommandID.StopLipRead);
          }
          break;

        case TM.Bekesy:
          if (Service.BekesyTestHandler.IsTestRunning)
          {
            Service.BekesyTestHandler.AbortTest();
          }
          break;

        case TM.LoudnessScaling:
          Logic.LoudnessScalingTestHandler.Instance.StopTest(false);
          break;

        case TM.None:
        case TM.Tone:
        case TM.ABLB:
        case TM.MLD:
        case TM.Tinnitus:
        case TM.ANL:
        case TM.Pediatric:
        case TM.Generic:
        case TM.NPure1Krampen:
        case TM.Undefined:
          break;

        default:
          throw new ArgumentOutOfRangeException();
      }
    }

    // Stops the speech test handler only when the speech process exists and is active, and reports
    // whether it did.
    private static bool StopSpeech(Aud.UI.SpeechProcess sp)
    {
      if (sp != null && sp.Active)
      {
        Aud.Logic.SpeechTestHandler.Instance.Stop();
        return true;
      }
      return false;
    }
    
    // A linear scan in container order that returns the first component assignable to T, including
    // derived types and interfaces. When none matches it returns default(T), which is null for
    // reference types. The container must exist.
    internal static T GetComponent<T>()
    {
      foreach (var component in MyContainer.Components)
      {
        if (component is T)
        {
          return (T)component;
        }
      }
      return default(T);
    }

    // Throws on null; with no subscribers the notification is dropped.
    private void OnPostNotification(INotification notification)
    {
      if (notification == null)
      {
        throw new ArgumentNullException("notification");
      }

      if (PostNotification != null)
      {
        PostNotification(this, new NotificationEventArgs(notification));
      }
    }

    public event NotificationEventHandler PostNotification;

    // Same contract as OnPostNotification, but raises SendNotification.
    private void OnSendNotification(INotification notification)
    {
      if (notification == null)
      {
        throw new ArgumentNullException("notification");
      }

      if (SendNotification != null)
      {
        var eventArgs = new NotificationEventArgs(notification);
        SendNotification(this, eventArgs);
      }
    }

    public event NotificationEventHandler SendNotification;

    // The first non-null result wins: the service, then each external modality in registration
    // order, then the loudness scaling data handler. Returns null when none of them recognizes the
    // data.
    public IAction FromNoah(NoahAction noahMeasurementData)
    {
      if (noahMeasurementData == null)
      {
        throw new ArgumentNullException("noahMeasurementData");
      }

      IAction action = Service.FromNoah(noahMeasurementData);
      if (action != null)
      {
        return action;
      }

      foreach (IPluginDataHandling externalTestModality in ExternalTestModalities)
      {
        action = externalTestModality.FromNoah(noahMeasurementData);
        if (action != null)
        {
          return action;
        }
      }

      action = Logic.LoudnessScalingDataHandler.FromNoah(noahMeasurementData);
      if (action != null)
      {
        return action;
      }

      return null;
    }

    // Uses the same order as FromNoah but has no loudness scaling fallback; returns null when
    // nothing converts the action.
    public NoahAction ToNoah(IAction action)
    {
      if (action == null)
      {
        throw new ArgumentNullException("action");
      }

      NoahAction noahMeasurementData = Service.ToNoah(action);
      if (noahMeasurementData != null)
      {
        return noahMeasurementData;
      }

      foreach (IPluginDataHandling externalTestModality in ExternalTestModalities)
      {
        noahMeasurementData = externalTestModality.ToNoah(action);
        if (noahMeasurementData != null)
        {
          return noahMeasurementData;
        }
      }

      return null;
    }

    // ToNoah conversion is used only to get the Noah action whose public data holds the session.
    // Tracking runs for the first converter that succeeds and not at all if none does.
    private void TrackAudData(IAction action)
    {
      if (action == null)
      {
        return;
      }

      NoahAction noahAction = Service.ToNoah(action);
      if (noahAction != null)
      {
        TrackAudData(action.MeasurementData, noahAction);
        return;
      }

      foreach (IPluginDataHandling externalTestModality in ExternalTestModalities)
      {
        noahAction = externalTestModality.ToNoah(action);
        if (noahAction != null)
        {
          TrackAudData(action.MeasurementData, noahAction);
          return;
        }
      }
    }

    // Prefix for tracked data type names, for example "AudDataType.Tone".
    private const string audDataTypes = "AudDataType.";

    // Reports one feature name for each non-empty result type. Audio measurements are tracked only
    // when the Noah public data is a TAudioSession, while loudness scaling data and OtherInfo are
    // handled in the other branches.
    private static void TrackAudData(IPluginMeasurementData measurementData, NoahAction noahAction)
    {
      var aud = measurementData as Logic.IAudioMeasurement;
      if (aud != null)
      {
        var session = noahAction.PublicData as BriteMex.Data.Audiogram.Aud200_9.TAudioSession;
        if (session == null)
        {
          return;
        }

        if (!aud.Tone.IsEmpty)
        {
          Diagnostics.TrackingAnalyst.Instance.TrackFeature(audDataTypes + "Tone");
        }

        if (!aud.Speech.IsEmpty)
        {
          Diagnostics.TrackingAnalyst.Instance.TrackFeature(audDataTypes + "Speech");
          // Use of sentence lists is tracked only within non-empty speech results.
          if (session.SpeechSentenceLists.Count > 0)
          {
            Diagnostics.TrackingAnalyst.Instance.TrackFeature(audDataTypes + "SpeechSentenceList");
          }
        }

        if (!aud.ABLBAudiogram.IsEmpty)
        {
          Diagnostics.TrackingAnalyst.Instance.TrackFeature(audDataTypes + "ABLB");
        }

        if (!aud.DLIAudiograms.IsEmpty)
        {
          Diagnostics.TrackingAnalyst.Instance.TrackFeature(audDataTypes + "DLI");
        }

        if (!aud.MLDAudiogram.IsEmpty)
        {
          Diagnostics.TrackingAnalyst.Instance.TrackFeature(audDataTypes + "MLD");
        }

        if (!aud.SisiAudiograms.IsEmpty)
        {
          Diagnostics.TrackingAnalyst.Instance.TrackFeature(audDataTypes + "SISI");
        }

        if (aud.QuickSinList.Count > 0)
        {
          Diagnostics.TrackingAnalyst.Instance.TrackFeature(audDataTypes + "QuickSIN");
        }

        if (!aud.WeberAudiogram.IsEmpty)
        {
          Diagnostics.TrackingAnalyst.Instance.TrackFeature(audDataTypes + "WeberAudiogram");
        }

        if (aud.Reliability != BriteMex.Data.Audiogram.Aud200_2.ReliabilityResult.Empty)
        {
          Diagnostics.TrackingAnalyst.Instance.TrackFeature(audDataTypes + "Reliability");
        }

        if (!aud.Rinne.IsEmpty)
        {
          Diagnostics.TrackingAnalyst.Instance.TrackFeature(audDataTypes + "Rinne");
        }

        if (aud.SimpleWeber != BriteMex.Data.Audiogram.Aud200_2.WeberResult.Empty)
        {
          Diagnostics.TrackingAnalyst.Instance.TrackFeature(audDataTypes + "SimpleWeber");
        }

        if (aud.StengerSpeech != BriteMex.Data.Audiogram.Aud200_2.StengerResult.Empty)
        {
          Diagnostics.TrackingAnalyst.Instance.TrackFeature(audDataTypes + "StengerSpeech");
        }

        if (aud.StengerTone != BriteMex.Data.Audiogram.Aud200_2.StengerResult.Empty)
        {
          Diagnostics.TrackingAnalyst.Instance.TrackFeature(audDataTypes + "StengerTone");
        }

        if (!aud.ToneDecay.IsEmpty)
        {
          Diagnostics.TrackingAnalyst.Instance.TrackFeature(audDataTypes + "ToneDecay");
        }

        if (!aud.BekesyTestData.IsEmpty)
        {
          Diagnostics.TrackingAnalyst.Instance.TrackFeature(audDataTypes + "Bekesy");
        }

        if (aud.LipReadList != null && aud.LipReadList.Count > 0)
        {
          Diagnostics.TrackingAnalyst.Instance.TrackFeature(audDataTypes + "LIPread");
        }

        if (!aud.TinnitusData.IsEmpty)
        {
          Diagnostics.TrackingAnalyst.Instance.TrackFeature(audDataTypes + "TinnitusData");
        }

        if (!aud.PediatricResponseData.IsEmpty)
        {
          Diagnostics.TrackingAnalyst.Instance.TrackFeature(audDataTypes + "PediatricResponse");
          Diagnostics.TrackingAnalyst.Instance.TrackFeatureValue("AudPediatricResponseCount", aud.PediatricResponseData.ResponseCount);

          // Example: Enable6kHz true and EnableSdt false give "AudPediatricView.6kHz+NoSdt". The
          // VRA device value is appended to its own feature name.
          var pediatricConfig = Data.Configuration.PluginConfiguration.Instance.PediatricConfiguration;
          var viewString = (pediatricConfig.Enable6kHz ? "6kHz" : "4kHz") + "+" +
                           (pediatricConfig.EnableSdt ? "Sdt" : "NoSdt");
          Diagnostics.TrackingAnalyst.Instance.TrackFeature("AudPediatricView." + viewString);
          Diagnostics.TrackingAnalyst.Instance.TrackFeature("AudPediatricVraDevice." + pediatricConfig.VraDevice);
        }
      }
      else if (measurementData is LoudnessScaling.DataUtil.LoudnessScalingData)
      {
        if (!((LoudnessScaling.DataUtil.LoudnessScalingData)measurementData).IsEmpty)
        {
          Diagnostics.TrackingAnalyst.Instance.TrackFeature(audDataTypes + "LoudnessScaling");
        }
      }
      else
      {
        var otherInfo = measurementData as OtherInfo;
        if ((otherInfo != null) && !otherInfo.IsEmpty)
        {
          // Oldenburg actions and other actions are counted separately, so one OtherInfo can track
          // both features.
          if (otherInfo.Actions.Count(a => a.DataType == Logic.OldenburgDataHandler.dataGuid) > 0)
          {
            Diagnostics.TrackingAnalyst.Instance.TrackFeature(audDataTypes + "Oldenburg");
          }
          if (otherInfo.Actions.Count(a => a.DataType != Logic.OldenburgDataHandler.dataGuid) > 0)
          {
            Diagnostics.TrackingAnalyst.Instance.TrackFeature(audDataTypes + "OtherData");
          }
        }
      }
    }

    // Static, so after one successful run the configuration is tracked at most once per process. A
    // failure leaves the flag false, so the next Dispose tries again.
    private static bool trackedConfigPerSession;

    private static void TrackConfigPerSession()
    {
      if (trackedConfigPerSession)
      {
        return;
      }

      try
      {
        Diagnostics.TrackingAnalyst.Instance.TrackFeatureValue("AudSpeechPredefined", Data.Configuration.SpeechMeasurementSettings.Instance.SpeechMeasConds.MeasConds.Count);

        // Control panel style is tracked only for device names that map to an Astera audiometer.
        if (Data.Configuration.PluginConfiguration.Instance.DeviceOptions != null && EnumUtil.IsAstera(EnumUtil.AudiometerFromDeviceName(Data.Configuration.PluginConfiguration.Instance.DeviceOptions.DeviceName)))
        {
          Diagnostics.TrackingAnalyst.Instance.TrackFeature("AudT1ControlPanel." + (Data.Configuration.PluginConfiguration.Instance.EasyControlPanelsSetup.Enable ? "Sunshine" : "Classic"));
        }

        // Example: LookPatientInTheEye true gives "AudOrientation.Face+" followed by the stimulus
        // position text.
        var viewDuringMeasurement = (Data.Configuration.PluginConfiguration.Instance.LookPatientInTheEye ? "Face" : "Neck") + "+" + Data.Configuration.PluginConfiguration.Instance.StimulusPosition;
        Diagnostics.TrackingAnalyst.Instance.TrackFeature("AudOrientation." + viewDuringMeasurement);

        trackedConfigPerSession = true;
      }
      catch (Exception exc)
      {
        // Failures are only logged, so disposal continues.
        OdsTrace.Instance.WriteWarning("AudPlugin.TrackConfigPerSession failed:" + exc.Message);
      }
    }

    // Read and written directly on the persisted configuration component.
    public object ViewOptions
    {
      set
      {
        ((IPersistConfiguration)MyContainer.Components["Configuration"]).GeneralViewOptions = value;
      }

      get
      {
        return ((IPersistConfiguration)MyContainer.Components["Configuration"]).GeneralViewOptions;
      }
    }

    // The setter casts the value to GeneralMeasurementSettings, so another type throws
    // InvalidCastException. Corrections are applied to the incoming object before it is stored.
    public object MeasurementSettings
    {
      set
      {
        CorrectMeasurementSettings((Data.Configuration.GeneralMeasurementSettings)value);
        ((IPersistConfiguration)MyContainer.Components["Configuration"]).GeneralMeasurementSettings = value;
      }

      get
      {
        return ((IPersistConfiguration)MyContainer.Components["Configuration"]).GeneralMeasurementSettings;
      }
    }

    // Switches manual entry off while any guarded test is running, and forces the step size to 1
    // dB while a Bekesy test is running.
    private static void CorrectMeasurementSettings(Data.Configuration.GeneralMeasurementSettings generalMeasurementSettings)
    {
      // Forbid manual mode while there are ongoing tests
      if (ShouldSuspiciousCommandsBeForbidden())
      {
        OdsTrace.Instance.WriteVerbose("AudPlugin.CorrectMeasurementSettings says: Setting [ManualEntry=false].");
        generalMeasurementSettings.ManualEntry = false;
      }

      if (ShouldWeCorrectStepSize(generalMeasurementSettings))
      {
        OdsTrace.Instance.WriteVerbose("AudPlugin.CorrectMeasurementSettings says: Setting [StepSize=db1].");
        generalMeasurementSettings.MeasurementSelection.StepSize = StepSize.db1;
      }
    }

    // IsInitialized is checked first, so the handler instance is read only once it exists.
    // Example: a running Bekesy test with any step other than db1 gives true, while db1 or no
    // running test gives false.
    private static bool ShouldWeCorrectStepSize(Data.Configuration.GeneralMeasurementSettings measurementSettings)
    {
      if (Logic.BekesyTestHandler.IsInitialized == false || Logic.BekesyTestHandler.Instance.IsTestRunning == false)
      {
        return false;
      }

      return measurementSettings.MeasurementSelection.StepSize != StepSize.db1;
    }

    // True when any QuickSIN, LipRead, Bekesy, Tinnitus or LoudnessScaling test is running. A
    // missing process or an uninitialized handler counts as not running.
    internal static bool ShouldSuspiciousCommandsBeForbidden()
    {
      var quickSinTestRunning = false;
      var quickSin = GetComponent<UI.QuickSINProcess>();
      if (quickSin != null)
      {
        quickSinTestRunning = quickSin.IsQuickSINTestRunning();
      }

      var lipReadTestRunning = false;
      var lipRead = GetComponent<UI.LipReadProcess>();
      if (lipRead != null)
      {
        lipReadTestRunning = lipRead.IsLipReadTestRunning();
      }

      var isBekesyTestRunning = Logic.BekesyTestHandler.IsInitialized && Logic.BekesyTestHandler.Instance.IsTestRunning;

      var tinnitusTestRunning = false;
      var tinnitus = GetComponent<UI.TinnitusProcess>();
      if (tinnitus != null)
      {
        tinnitusTestRunning = tinnitus.IsRiTestrunning;
      }

      var loudnessScalingTestRunning = Logic.LoudnessScalingTestHandler.IsInitialized && Logic.LoudnessScalingTestHandler.Instance.IsTestRunning;

      return quickSinTestRunning || lipReadTestRunning || isBekesyTestRunning || tinnitusTestRunning || loudnessScalingTestRunning;
    }

    // Accepts only the legacy layout: exactly two nodes, the second named Port with exactly nine
    // attributes and an xsi:measType of SerialPortOptions. Any other shape returns false and
    // leaves deviceOptions as a default SerialPortOptions.
    private static bool InterpreteV3_00_Configuration(XmlNode[] nodeAr, out Drivers.DeviceOptions deviceOptions)
    {
      deviceOptions = new Drivers.SerialPortOptions();
      if (nodeAr.Length != 2)
      {
        return false;
      }
      
      XmlNode node = nodeAr[1];
      if (node.Name != "Port")
      {
        return false;
      }
            
      XmlAttributeCollection attr = node.Attributes;
      if (attr.Count != 9)
      {
        return false;
      }
      
      XmlAttribute type = attr["xsi:measType"];

      if (type == null)
      {
        return false;
      }
      
      if (type.Value != "SerialPortOptions")
      {
        return false; 
      }

      // A missing attribute or an unparsable value throws inside the try and yields false. Enum
      // names are matched case-insensitively, and deviceOptions is replaced only after every field
      // parses.
      try
      {
        var port = new Drivers.SerialPortOptions();
        port.PortName = attr["PortName"].Value;
        port.BaudRate = int.Parse(attr["BaudRate"].Value);
        port.Parity = (System.IO.Ports.Parity)Enum.Parse(typeof(System.IO.Ports.Parity), attr["Parity"].Value, true);
        port.DataBits = int.Parse(attr["DataBits"].Value);
        port.StopBits = (System.IO.Ports.StopBits)Enum.Parse(typeof(System.IO.Ports.StopBits), attr["StopBits"].Value, true);
        port.Handshake = (System.IO.Ports.Handshake)Enum.Parse(typeof(System.IO.Ports.Handshake), attr["Handshake"].Value, true);
        port.WriteTimeout = int.Parse(attr["WriteTimeout"].Value);
        deviceOptions = port;
      }
      catch (Exception)
      {
        return false;
      }
      
      return true;
    }

    // Only the external modalities receive loadingData; the service starts its new session without
    // it.
    public void MakeNewSession(bool loadingData)
    {
      Service.NewSession();

      foreach (IPluginDataHandling externalTestModality in ExternalTestModalities)
      {
        externalTestModality.NewSession(loadingData);
      }
    }

    // Empty when the audiometer is disconnected. Otherwise it lists the names of the device
    // capabilities' public instance properties whose value is a boolean true; non-boolean values
    // become null through the as cast and are skipped.
    public string[] EnabledCapabilities
    {
      get
      {
        var enabledCapabilities = new List<string>();

        if (!Service.Audiometer.Connected)
        {
          return enabledCapabilities.ToArray();
        }

        var properties = Service.Audiometer.DeviceCapabilities.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);

        foreach (var property in properties)
        {
          var deviceCapability = property.GetValue(Service.Audiometer.DeviceCapabilities, null) as Nullable<bool>;
          if (deviceCapability.HasValue && deviceCapability.Value)
          {
            enabledCapabilities.Add(property.Name);
          }
        }

        return enabledCapabilities.ToArray();
      }
    }

    // Turns each known device option into its display name and serial number, in configuration
    // order.
    public DeviceConfigInfo[] KnownDevices
    {
      get
      {
        List<DeviceConfigInfo> knownDevices = new List<DeviceConfigInfo>();
        foreach(Drivers.DeviceOptions device in Service.Configuration.PluginConfiguration.KnownDevices)
        {
          knownDevices.Add(new DeviceConfigInfo(device.DisplayName, device.SerialNumber));
        }

        return knownDevices.ToArray();
      }
    }

    // Built from the current device options, so DeviceOptions must be set.
    public DeviceConfigInfo SelectedDevice
    {
      get
      {
        Drivers.DeviceOptions device = Service.Configuration.PluginConfiguration.DeviceOptions;

        return new DeviceConfigInfo(device.DisplayName, device.SerialNumber);
      }
    }

    public void DisConnect()
    {
      Service.Audiometer.Disconnect();            
    }

    // Exposes the private service as an object through the public interface.
    public object service
    {
      get { return Service; }
    }

    // The service performs the evaluation, while GetEvaluationUI takes the UI for a result from
    // the first ProcessBase component.
    public EvaluationResult EvaluateMeasurements(System.Xml.XmlNode requirements)
    {
      return Service.EvaluateMeasurements(requirements);
    }

    public List<System.Windows.Controls.UserControl> GetEvaluationUI(EvaluationResult evaluationResult)
    {
      return GetComponent<UI.ProcessBase>().GetEvaluationUI(evaluationResult);
    }

    // Passes the host's resolver to the static DI holder that the plugin's logic uses.
    void IDiDependent.SetResolver(IDiResolver resolver)
    {
      Logic.DiContainerClass.SetResolver(resolver);
    }
    #endregion
  }
}
