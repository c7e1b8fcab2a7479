/*
 * Exposes three test modalities to the host as plugin objects, along with a wizard page provider
 * and a resource manager lookup. Each modality class creates one UI process object in its
 * constructor. It passes toolbar, control panel, menu and form view requests on to that object's
 * GetUi result, and frees it in Dispose. The active ear, view settings and measurement settings
 * are read from and written to the shared LogicSingleton service rather than kept locally, so
 * every modality sees the same values. The wizard handler builds its page list from the same
 * service and adds sound card and calibration pages only when sound devices are present.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.InteropServices;

using BriteMex.License;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Vsm.UI.Process;
using BriteMex.Plugin.Vsm.Data.Configuration;
using BriteMex.Plugin.Shared.Vsm.Data.Configuration;
using BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface;
using BriteMex.Plugin.Vsm.Logic.ServiceInterface;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Vsm.VsmTypes;
using BriteMex.Utility;
using BriteMex.SoundUtility;
using BriteMex;

using BriteMex.Plugin.Shared.Vsm.UI.ConfigurationSoundcards;
using BriteMex.Plugin.Vsm.UI.ConfigurationCalibration;

namespace BriteMex {
	#region primary resource manager for this plugin

	/// <summary>
	/// Dedicated class for returning the associated resource manager.
	/// </summary>
	internal sealed class OdsResourceManager {
		#region private: static variable
		/// <summary>
		/// Set once by the static constructor and never reassigned afterwards; Instance returns it
		/// as is.
		/// </summary>
		private static readonly System.Resources.ResourceManager rs;
		#endregion

		#region private: constructor
		private OdsResourceManager() {}
		#endregion

		#region static constructor: initialize and assign resource manager
		/// <summary>
		/// Takes the first manifest resource whose name contains this class name and drops the text
		/// after its last dot, so "BriteMex.OdsResourceManager.resources" gives the base name
		/// "BriteMex.OdsResourceManager". If no name matches, the throw surfaces as a
		/// TypeInitializationException on first use of Instance, and the type stays unusable for
		/// the rest of the process.
		/// </summary>
		static OdsResourceManager() {
			Type t = typeof(OdsResourceManager);
			System.Reflection.Assembly a = System.Reflection.Assembly.GetExecutingAssembly();
			// The first name in the assembly's manifest order that contains the class name is
			// used, and any later matching resource is ignored.
			foreach (string sz in a.GetManifestResourceNames()) {
				if (sz.IndexOf(t.Name) >= 0) {
					int pos = sz.LastIndexOf(".");
					rs = new System.Resources.ResourceManager(sz.Substring(0, pos), a);
					return;
				}
			}
			throw new System.Resources.MissingManifestResourceException();
		}
		#endregion

		#region public: Resource manager
		public static System.Resources.ResourceManager Instance {get{return rs;}}
		#endregion
	}
	#endregion
}

namespace BriteMex.Plugin.Vsm {
	/// <summary>
	/// Builds the configuration wizard's page sequence from the shared service; each GetWizardPages
	/// call creates new page objects.
	/// </summary>
	public class ConfigurationWizardHandler {
		public ConfigurationWizardHandler() { }

		public System.Windows.Forms.Control[] GetWizardPages() {
			// Created before the branch below because its IsDevicesPresent value decides which
			// pages follow the device selection pages.
			ConfigurationSoundcards soundCardPages =
				new ConfigurationSoundcards(LogicSingleton.ServiceInterface.PlayerControl, LogicSingleton.ServiceInterface.Configuration.ReadOnlyConfiguration.AudioPreferences, false);
			soundCardPages.HelpNameSpace = LogicSingleton.GetHelpFileNameAndPath();
			soundCardPages.HelpKeyword = HelpInfo.strHelpKeywordConfigurationWizard;

			ConfigurationDevice deviceSelectionPage = new ConfigurationDevice(LogicSingleton.ServiceInterface);
			object speakerCalibration = ((BriteMex.Plugin.Vsm.Logic.ServiceInterface.IService)LogicSingleton.ServiceInterface).SpeakerCalibration;
			UI.ConfigurationCalibration.SpeakerCalibrationWizard speakerCalibrationPages = new UI.ConfigurationCalibration.SpeakerCalibrationWizard(LogicSingleton.ServiceInterface.Configuration, LogicSingleton.ServiceInterface.PlayerControl, LogicSingleton.ServiceInterface);
			speakerCalibrationPages.HelpNameSpace = LogicSingleton.GetHelpFileNameAndPath();
			speakerCalibrationPages.HelpKeyWord = HelpInfo.strHelpKeywordCalibrationSpeakerSystem;

			// Page order: device selection pages always come first, then either the sound card and
			// speaker calibration pages, or a single SoundSelectionError page when no sound device
			// is present.
			System.Collections.ArrayList arrayPages = new System.Collections.ArrayList();
			arrayPages.AddRange(deviceSelectionPage.GetWizardPages());
			if (soundCardPages.IsDevicesPresent == true) {
				arrayPages.AddRange(soundCardPages.GetWizardPages());
				arrayPages.AddRange(speakerCalibrationPages.GetWizardPages(true));
			} else {
				SoundSelectionError page = new SoundSelectionError(null);
				arrayPages.Add(page);
			}
			// ToArray with typeof(Control) copies the collected pages into a Control[] and throws
			// InvalidCastException if any element is not a Control.
			return (System.Windows.Forms.Control[])arrayPages.ToArray(typeof(System.Windows.Forms.Control));
		}
	}

	#region HearingInstrumentSimulator
	/// <summary>
	/// The LicenseProvider attribute here is what LicenseManager.IsValid in the constructor uses to
	/// find the provider for this type.
	/// </summary>
	[ToolboxBitmap(typeof(VsmPlugin), "res.nav_hearinglosssim_16x16.png")]
	[PluginMeta(typeof(VsmPlugin), "his", "histt")]
	[LicenseProvider(typeof(OdsLicenseProvider))]
	[Guid("E39611C3-A2C7-42fe-A8FE-FD78395A452A")]
	public class HearingInstrumentSimulator : ITestModality, ITestModalityUI, IPrintable, IConfigurable, IViewOptions, IMeasurementSettings, ITestModalityId, IDisposable  {

		#region private: ODS items
		/// <summary>
		/// Owns this modality's UI process object, which is created in the constructor and disposed
		/// and nulled in Dispose; the UI getters dereference it, so after Dispose they throw
		/// NullReferenceException.
		/// </summary>
		private UI.Process.HearingInstrumentSimulator hearingInstrumentSimulator = null;
		#endregion

		/// <summary>
		/// Holds only a copy of the shared active ear, because the EarState getter overwrites it
		/// from LogicSingleton on every read.
		/// </summary>
		private EarStates earState = EarStates.Left;

		public HearingInstrumentSimulator() {
			hearingInstrumentSimulator = new UI.Process.HearingInstrumentSimulator();
			// Tells the runtime state whether this type's license is valid and whether the trial
			// period is running; both values are checked once for each construction.
			LogicSingleton.ServiceInterface.RuntimeState.SetTestModalityLicensedObjectType(TestModality.HearingInstrumentSimulator, typeof(HearingInstrumentSimulator), LicenseManager.IsValid(typeof(HearingInstrumentSimulator)), TrialCounter.IsTrialPeriod);
		}

		#region ITestModality
		public EarStates ValidEarStates {
			get {
				// Looks up this modality's allowed ears in the runtime state table, keyed by
				// TestModalityId, and casts the stored value to EarStates.
				return (EarStates)LogicSingleton.ServiceInterface.RuntimeState.ValidEarStates[TestModalityId];
			}
		}

		public ConnectionStates ValidConnectionStates {
			get {
				return ConnectionStates.BruelKjaerAndSpecialAdapter;
			}
		}

		public bool IsControlPanelSupported {
			get {
				return true;
			}
		}

		/// <summary>
		/// Returns Yes for every question without inspecting it.
		/// </summary>
		public YesNo AnswerQuestion(Question question) {
			return YesNo.Yes;
		}

		/// <summary>
		/// Has no control panel options: the getter returns null and the setter discards whatever
		/// it is given.
		/// </summary>
		public ICloneable ControlPanelOptions {
			get {
				return null;
			}

			set {
			}
		}

		public void KeyDown(ref ExtKeyEventArgs e) {	}

		public void KeyUp(ref ExtKeyEventArgs e) { }

		/// <summary>
		/// The active ear lives in LogicSingleton, so a value set here is what every other modality
		/// reads back from its own EarState.
		/// </summary>
		public EarStates EarState {
			get {
				earState = LogicSingleton.GetActiveEar();
				return earState;
			}

			set {
				earState = value;
				LogicSingleton.SetActiveEar(earState);
			}
		}

		public bool Active {
			get;
			set;
		}
		#endregion

		#region ITestModalityUI
		public ToolStrip ToolBar {
			get {
				return hearingInstrumentSimulator.GetUi().ToolBar;
			}
		}

		public Control ControlPanel {
			get {
				return hearingInstrumentSimulator.GetUi().ControlPanel;
			}
		}

		public Menu Menu {
			get {
				return hearingInstrumentSimulator.GetUi().Menu;
			}
		}

		/// <summary>
		/// Gets the form view first, then calls SupplySyncObject before returning the control.
		/// </summary>
		public Control FormView {
			get {
				Control ctl = (Control)hearingInstrumentSimulator.GetUi().FormView;
				LogicSingleton.SupplySyncObject();
				return ctl;				
			}
		}

		public void Draw(PaintEventArgs pe) {
		}

		#endregion

		#region IViewOptions Members

		public object ViewOptions {
			get {
				return LogicSingleton.ServiceInterface.Configuration.HisViewSettings;
			}
			set {
				// Any other type, null included, is rejected with ArgumentException and leaves the
				// stored settings unchanged.
				if (value is HisView) {
					LogicSingleton.ServiceInterface.Configuration.HisViewSettings = (HisView)value;
				}
				else {
					throw (new ArgumentException());
				}
			}
		}

		#endregion

		#region IMeasurementSettings Members

		public object MeasurementSettings {
			get {
				return LogicSingleton.ServiceInterface.Configuration.HisMeasurementSettings;
			}
			set {
				if (value is HisMeasurement) {
					LogicSingleton.ServiceInterface.Configuration.HisMeasurementSettings = (HisMeasurement)value;
				}
				else {
					throw (new ArgumentException());
				}
			}
		}

		#endregion

		#region ITestModalityId Members

		public TestModality TestModalityId {
			get {
				return TestModality.HearingInstrumentSimulator;
			}
		}

		#endregion

		#region IDisposable Members

		/// <summary>
		/// Nulling the field makes a second Dispose do nothing. If the inner Dispose throws, the
		/// error is traced and swallowed and the field keeps its value, so a later call tries
		/// again.
		/// </summary>
		public void Dispose() {
			try {
				if (hearingInstrumentSimulator != null) {
					hearingInstrumentSimulator.Dispose();
					hearingInstrumentSimulator = null;
				}
			}
			catch(Exception ex) {
				OdsTrace.Instance.WriteError(string.Format("Hearing Instrument Simulator : error in dispose = {0}. stacktrace = {1}", ex.Message, ex.StackTrace));
			}
		}
		#endregion
	}
	#endregion

	#region HearingLossSimulator
	[ToolboxBitmap(typeof(VsmPlugin), "res.nav_hearinglosssim_16x16.png")]
	[PluginMeta(typeof(VsmPlugin), "hls", "hlstt")]
	public class HearingLossSimulator : ITestModality, ITestModalityUI, IPrintable, IConfigurable, IViewOptions, IMeasurementSettings, ITestModalityId, IDisposable  {

		#region public: ODS items
		/// <summary>
		/// Because this field is static, all instances share one process object. Each construction
		/// replaces it, and Dispose on any instance disposes it and clears it for every instance.
		/// </summary>
		internal static UI.Process.HearingLossSimulator hearingLossSimulator = null;
		#endregion

		private EarStates earState = EarStates.Left;

		public HearingLossSimulator() {
			hearingLossSimulator = new UI.Process.HearingLossSimulator();
			// Records the licensing state under the HearingLossSimulator modality, but the license
			// validity is evaluated against the HearingInstrumentSimulator type.
			LogicSingleton.ServiceInterface.RuntimeState.SetTestModalityLicensedObjectType(TestModality.HearingLossSimulator, typeof(HearingInstrumentSimulator), LicenseManager.IsValid(typeof(HearingInstrumentSimulator)), TrialCounter.IsTrialPeriod);
		}

		#region ITestModality
		public EarStates ValidEarStates {
			get {
				return (EarStates)LogicSingleton.ServiceInterface.RuntimeState.ValidEarStates[TestModalityId];
			}
		}

		public ConnectionStates ValidConnectionStates {
			get {
				return ConnectionStates.BruelKjaerAndSpecialAdapter;
			}
		}

		public bool IsControlPanelSupported {
			get {
				return true;
			}
		}

		public YesNo AnswerQuestion(Question question) {
			return YesNo.Yes;
		}

		public ICloneable ControlPanelOptions {
			get {
				return null;
			}

			set {
			}
		}

		public void KeyDown(ref ExtKeyEventArgs e) {	}

		public void KeyUp(ref ExtKeyEventArgs e) { }

		/// <summary>
		/// Reads and writes the same shared active ear as the other modalities; the local field is
		/// only refreshed on each read.
		/// </summary>
		public EarStates EarState {
			get {
				earState = LogicSingleton.GetActiveEar();
				return earState;
			}

			set {
				earState = value;
				LogicSingleton.SetActiveEar(earState);
			}
		}

		public bool Active {
			get;
			set;
		}
		#endregion

		#region ITestModalityUI
		public ToolStrip ToolBar {
			get {
				return hearingLossSimulator.GetUi().ToolBar;
			}
		}

		public Control ControlPanel {
			get {
				return hearingLossSimulator.GetUi().ControlPanel;
			}
		}

		public Menu Menu {
			get {
				return hearingLossSimulator.GetUi().Menu;
			}
		}

		/// <summary>
		/// As in the other modalities, the form view is fetched before SupplySyncObject is called.
		/// </summary>
		public Control FormView {
			get {
				Control ctl = (Control)hearingLossSimulator.GetUi().FormView;
				LogicSingleton.SupplySyncObject();
				return ctl;				
			}
		}

		public void Draw(PaintEventArgs pe) {}
		#endregion

		#region IViewOptions Members

		/// <summary>
		/// Reads and writes HlsViewSettings on the shared configuration; a value that is not an
		/// HlsView throws ArgumentException.
		/// </summary>
		public object ViewOptions {
			get {
				return LogicSingleton.ServiceInterface.Configuration.HlsViewSettings;
			}
			set {
				if (value is HlsView) {
					LogicSingleton.ServiceInterface.Configuration.HlsViewSettings = (HlsView)value;
				}
				else {
					throw (new ArgumentException());
				}
			}
		}

		#endregion

		#region IMeasurementSettings Members

		/// <summary>
		/// Accepts only an HlsMeasurement and throws ArgumentException for anything else, null
		/// included.
		/// </summary>
		public object MeasurementSettings {
			get {
				return LogicSingleton.ServiceInterface.Configuration.HlsMeasurementSettings;
			}
			set {
				if (value is HlsMeasurement) {
					LogicSingleton.ServiceInterface.Configuration.HlsMeasurementSettings = (HlsMeasurement)value;
				}
				else {
					throw (new ArgumentException());
				}
			}
		}

		#endregion

		#region ITestModalityId Members

		public TestModality TestModalityId {
			get {
				return TestModality.HearingLossSimulator;
			}
		}

		#endregion

		#region IDisposable Members

		/// <summary>
		/// Disposes the shared static process object, so other instances lose their UI object as
		/// well; failures are traced and not rethrown.
		/// </summary>
		public void Dispose() {
			try {
				if (hearingLossSimulator != null) {
					hearingLossSimulator.Dispose();
					hearingLossSimulator = null;
				}
			}
			catch(Exception ex) {
				OdsTrace.Instance.WriteError(string.Format("Hearing Loss Simulator : error in dispose = {0}. stacktrace = {1}", ex.Message, ex.StackTrace));
			}
		}
		#endregion
	}
	#endregion

	#region SpeechMapping
	[ToolboxBitmap(typeof(VsmPlugin), "res.nav_speechmapping_16x16.png")]
	[PluginMeta(typeof(VsmPlugin), "sm", "smtt")]
	[LicenseProvider(typeof(OdsLicenseProvider))]
	[Guid("4DDEE0FF-8F16-4843-9631-9E667A158E5D")]
	public class SpeechMapping : ITestModality, ITestModalityUI, IPrintable, IConfigurable, IViewOptions, IMeasurementSettings, ITestModalityId, IDisposable  {

		#region private: ODS items
		private UI.Process.SpeechMapping speechMapping = null;
		#endregion

		EarStates earState = EarStates.Left;

		/// <summary>
		/// Only creates the process object; unlike the two simulators, this constructor records no
		/// licensing state in the runtime state.
		/// </summary>
		public SpeechMapping() {
			speechMapping = new UI.Process.SpeechMapping();
		}

		#region ITestModality
		public EarStates ValidEarStates {
			get {
				return (EarStates)LogicSingleton.ServiceInterface.RuntimeState.ValidEarStates[TestModalityId];
			}
		}

		public ConnectionStates ValidConnectionStates {
			get { return ConnectionStates.BruelKjaerAndSpecialAdapter; }
		}

		public bool IsControlPanelSupported {
			get { return true; }
		}

		public YesNo AnswerQuestion(Question question) {
			return YesNo.Yes;
		}

		public ICloneable ControlPanelOptions {
			get {
				return null;
			}

			set {
			}
		}

		public void KeyDown(ref ExtKeyEventArgs e) { }

		public void KeyUp(ref ExtKeyEventArgs e) { }

		/// <summary>
		/// The getter refreshes earState from LogicSingleton before returning it, and the setter
		/// passes the new ear on to LogicSingleton.
		/// </summary>
		public EarStates EarState {
			get {
				earState = LogicSingleton.GetActiveEar();
				return earState;
			}

			set {
				earState = value;
				LogicSingleton.SetActiveEar(earState);
			}
		}

		public bool Active {
			get;
			set;
		}
		#endregion

		#region ITestModalityUI
		public ToolStrip ToolBar {
			get {
				return speechMapping.GetUi().ToolBar;
			}
		}

		public Control ControlPanel {
			get {
				return speechMapping.GetUi().ControlPanel;
			}
		}

		public Menu Menu {
			get {
				return speechMapping.GetUi().Menu;
			}
		}

		/// <summary>
		/// Calls SupplySyncObject after getting the form view from the process object's UI and
		/// before returning it.
		/// </summary>
		public Control FormView {
			get {
				Control ctl = (Control)speechMapping.GetUi().FormView;
				LogicSingleton.SupplySyncObject();
				return ctl;				
			}
		}

		public void Draw(PaintEventArgs pe) {}
		#endregion

		#region IViewOptions Members

		public object ViewOptions {
			get {
				return LogicSingleton.ServiceInterface.Configuration.SpeechMappingViewSettings;
			}
			set {
				// The type check rejects null and every type other than SpeechMappingView by
				// throwing ArgumentException.
				if(value is SpeechMappingView) {
					LogicSingleton.ServiceInterface.Configuration.SpeechMappingViewSettings = (SpeechMappingView)value;
				}
				else {
					throw (new ArgumentException());
				}
			}
		}

		#endregion

		#region IMeasurementSettings Members

		public object MeasurementSettings {
			get {
				return LogicSingleton.ServiceInterface.Configuration.SpeechMappingMeasurementSettings;
			}
			set {
				// Writes to the shared configuration only when the value is a
				// SpeechMappingMeasurement; otherwise it throws ArgumentException.
				if(value is SpeechMappingMeasurement) {
					LogicSingleton.ServiceInterface.Configuration.SpeechMappingMeasurementSettings = (SpeechMappingMeasurement)value;
				}
				else {
					throw (new ArgumentException());
				}
			}
		}

		#endregion

		#region ITestModalityId Members

		public TestModality TestModalityId {
			get {
				return TestModality.SpeechMapping;
			}
		}

		#endregion

		#region IDisposable Members

		/// <summary>
		/// Repeat calls do nothing once the field is null; an exception from the inner Dispose is
		/// logged through OdsTrace and leaves the field set.
		/// </summary>
		public void Dispose() {
			try {
				if (speechMapping != null) {
					speechMapping.Dispose();
					speechMapping = null;
				}
			}
			catch(Exception ex) {
				OdsTrace.Instance.WriteError(string.Format("Speech Mapping : error in dispose = {0}. stacktrace = {1}", ex.Message, ex.StackTrace));
			}
		}
		#endregion
	}
	#endregion
}
