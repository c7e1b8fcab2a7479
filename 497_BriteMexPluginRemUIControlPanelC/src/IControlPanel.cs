/*
 * Declares what a measurement control panel and its expandable measure-button area must provide,
 * plus the MeasureButton values they exchange. IControlPanel holds connection state, device,
 * modality and enablement, and hands out its IMeasureExpando and IVolume parts. IControlPanelEx
 * adds an on-top flag and an owning Windows Forms control. IMeasureExpando sends user actions out
 * through events and takes state in through its Update and Set... methods, most of them addressed
 * by a MeasureButton. Many MeasureButton names are aliases of one value, so both interfaces treat
 * differently named buttons of equal value as the same button.
 */
namespace BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf;

using System;
using BriteMex.Plugin.Shared.Vsm.UI.ControlPanelComponents;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Types;
using Rem.DataTypes;

/// <summary>
/// Besides its own state, an implementation exposes its button area and volume control only as
/// get-only parts, MeasureExpando and Volume, so callers wire button events and setters through
/// those objects.
/// </summary>
public interface IControlPanel
{
   event ConnectActionEventHandler ConnectActionChanged;

   /// <summary>
   /// DeviceConnected and ControlPanelConnectionState are separate settable properties of different
   /// types, ConnectionState and BriteMex.Plugin.ConnectionStates; setting one through this
   /// interface does not set the other.
   /// </summary>
   ConnectionState DeviceConnected { get; set; }

   void AbortConnecting(bool abort);

   Types.MeasurementDevice MeasurementDevice { get; set; }

   /// <summary>
   /// IMeasureExpando declares the same method, so a caller can pass the flag to the panel or
   /// straight to its button area.
   /// </summary>
   void SetForceMeasureCouplerFirst(bool forceMeasureCouplerFirst);

   BriteMex.Plugin.ConnectionStates ControlPanelConnectionState { get; set; }

   bool PanelEnabled { get; set; }

   /// <summary>
   /// Get-only here, so callers cannot change the modality through this interface.
   /// </summary>
   Types.TestModality TestModality { get; }

   IMeasureExpando MeasureExpando { get; }

   IVolume Volume { get; }
}

/// <summary>
/// Extends IControlPanel with an on-top flag and a Windows Forms Control as owner; any
/// IControlPanelEx can be passed where an IControlPanel is expected.
/// </summary>
public interface IControlPanelEx : IControlPanel
{
   bool OnTopMode { get; set; }

   System.Windows.Forms.Control OwningControl { get; set; }
}

/// <summary>
/// Events carry user actions out of the button area, while Update and the Set... methods push state
/// in, most of them keyed by a MeasureButton.
/// </summary>
public interface IMeasureExpando
{
   /// <summary>
   /// ButtonClick, MouseEnterButton and MouseLeaveButton pass the button as
   /// EventArgs&lt;MeasureButton&gt;; because aliases share values, a handler that tests for Free1
   /// also matches Button1, Left, NRIG and the other names of value 4.
   /// </summary>
   event EventHandler<BriteMex.Plugin.EventArgs<MeasureButton>> ButtonClick;

   event EventHandler<ButtonFunctionChangedEventArgs> ButtonFunctionChanged;

   event EventHandler<SequenceCheckChangedEventArgs> SequenceCheckChanged;

   event EventHandler<BriteMex.Plugin.EventArgs<bool>> ShowSignalSpectrumChanged;

   event EventHandler<BriteMex.Plugin.EventArgs<MeasureButton>> MouseEnterButton;

   event EventHandler<BriteMex.Plugin.EventArgs<MeasureButton>> MouseLeaveButton;

   event EventHandler<BriteMex.Plugin.EventArgs<bool>> LoopSignalChanged;

   event EventHandler<BriteMex.Plugin.EventArgs<Types.FittingMode>> FittingModeChanged;

   event EventHandler<BriteMex.Plugin.EventArgs<int>> AdaptationIntervalChanged;

   event EventHandler<BriteMex.Plugin.EventArgs<Tuple<int, int[]>>> CopySettingsToButtonsChanged;

   bool OnTopMode { get; set; }

   /// <summary>
   /// Set-only, so the meter level can be pushed but not read back, unlike VUMeterEnabled and
   /// VuMeterReferenceLevel.
   /// </summary>
   float VUMeterValue { set; }

   bool VUMeterEnabled { get; set; }

   float VuMeterReferenceLevel { get; set; }

   void Update(MeasureButton measureButton);

   /// <summary>
   /// Die verbundene CD Liste wird neu erzeugt
   /// </summary>
   void UpdateCdTracks();

   void SetShowSignalSpectrumChanged(bool isChcked);

   void SetLTASS_ControlEnabled(bool enabled);

   void SetShowSignalSpectrumEnabled(bool enabled);

   void SetSignalOptionsForeColor(System.Drawing.Color color);

   void SetSequenceEnabled(bool enabled);

   void SetSnapShotEnabled(bool enabled);

   void SetSupportsVocalEffort(bool enabled);

   void SetRecordEnabled(bool enabled);

   void SetVocalEffortOnContextMenues(bool enabled);

   void SetSnapShotColor(MeasureButton measureButton, System.Drawing.Color curveColor1, System.Drawing.Color curveColor2);

   void SetButtonName(MeasureButton measureButton, string buttonName);

   void SetButtonEnabled(MeasureButton measureButton, bool enabled);

   void SetCouplerMeasurementDate(Ear ear, string date);

   void SetCouplerMeasurementLinkEnabled(bool eanbled);

   void SetButtonShowStop(MeasureButton measureButton, bool showStop);

   void SetButtonSequenceEnabled(MeasureButton measureButton, bool enabled);

   void SetButtonExpandColor(MeasureButton measureButton, System.Drawing.Color color);

   void SetFavoriteSignalTypes(IxbeVel.MediaConfiguration.Sounds favoriteSounds);

   void SetButtonMainButtonEnabled(MeasureButton measureButton, bool enabled);

   void SetButtonLeftColorImage(MeasureButton measureButton, System.Drawing.Color color);

   void SetButtonSequenceCheck(MeasureButton measureButton, bool isChecked);

   void SetButtonLeftImage(MeasureButton measureButton, System.Drawing.Image image);

   void SetLoopSignalEnabled(bool enabled);

   void SetApplyRecdToBothEars(bool value);

   void SetRecdCouplerAdapter(BriteMex.Data.RemHit.Rem200_4.TCouplerAdapter value);

   void SetRecdEarpiecetype(BriteMex.Data.RemHit.Rem200_4.TEarpiece value);

   void SetApplyRecdToBothEarsEnabled(bool value);

   /// <summary>
   /// One overload sets signal name, level and duration together, the other only the duration;
   /// ClearSignalOptions is the separate call that empties them.
   /// </summary>
   void SetSignalOptions(string SignalName, string Level, TimeSpan duration);

   void SetSignalOptions(TimeSpan duration);

   void SetAdaptationInterval(int value);

   void SetAdaptationIntervalEnabled(bool enabled);

   void ClearSignalOptions();

   void SetOpenREMCalibrationEnabled(bool enabled);

   void SetOpenREMCalibrationVisible(bool visible);

   void SetLoopSignal(bool value);

   void SetFittingMode(Types.FittingMode value);

   void SetFittingModeEnabled(bool enabled);

   void SetCouplerType(BriteMex.Data.RemHit.RemHit200.TCouplerType value);

   MeasureButton CurrentMousedOverButton();

   void SetRecordButtonState(BriteMex.SoundUtility.PlayState state);

   void SetForceMeasureCouplerFirst(bool forceMeasureCouplerFirst);
   void UpdateSounds(IxbeVel.MediaConfiguration.Sounds sounds);
}

/// <summary>
/// Diese Taster Indizes sind im Zusammenhang mit dem TabEx Widget zu verstehen, das 
/// im ExpandoExcistierend Control verwendet wird.
/// Vorgesehen sind bis zu 6 Messknoepfe, die im Wiedget zu einem Knopf zusammengefasst sind. Die Indizes sind dabei  
/// folgendermassen zugeordnet: <br />
/// MessKopf      Index <br />
/// --------      ----- <br />
/// 1                = 1.1 <br />
/// 2                = 1.2 <br />
/// 3                = 2.1 <br />
/// 4                = 2.2 <br />
/// 5                = 3.1 <br />
/// 6                = 3.2 <br />
/// </summary>
public enum MeasureButton
{
   /// <summary>
   /// None is 0, which is also default(MeasureButton), the value of any MeasureButton field that
   /// was never assigned.
   /// </summary>
   None = 0,
   Recording = 1,
   LTASS_Restart = 2,
   Sequence = 3,
   Button1 = 4,  // 1.1 im EX-Widget TabEx
   Button2 = 5,  // 1.2 im EX-Widget TabEx
   Button3 = 6,  // 2.1 im EX-Widget TabEx
   Button4 = 7,  // 2.2 im EX-Widget TabEx
   Button5 = 8,  // 3.1 im EX-Widget TabEx
   Button6 = 9,  // 3.2 im EX-Widget TabEx
   OpenREMCalibration = 10,
   SnapShotButton = 11,
   // the playback button the vocal-effort level menus name (no button of this panel carries it)
   Playback = 12,
   // other-version names the REM process (500) uses: new buttons of no counterpart, then aliases
   // (a modality's buttons by position: REAR 1-5, noise reduction A/B/IG, free style 1-6, REOR and
   // RECD 1; the free-style favourite play button is the panel's snapshot/play button)
   NoiseReduction = 13,
   /// <summary>
   /// Values 0 to 17 are distinct; from Snapshot on, every name reuses one of them.
   /// </summary>
   MultitoneSignal = 14,
   NoiseSignal = 15,
   TrueLEProfile = 16,
   Trim = 17,
   /// <summary>
   /// Each alias compiles to the value it names, e.g. Snapshot, Play and
   /// FreeStyleFavoritePlayButton are all 11; a switch cannot list two names of one value as
   /// separate cases, and ToString on a shared value yields only one of its names.
   /// </summary>
   Snapshot = SnapShotButton,
   Seq = Sequence,
   Record = Recording,
   RecordSound = Recording,
   /// <summary>
   /// remButton4 to remButton8 are numbered by their value: remButton4 is 4, the same as Button1,
   /// and remButton8 is 8, the same as Button5.
   /// </summary>
   remButton4 = Button1, remButton5 = Button2, remButton6 = Button3, remButton7 = Button4, remButton8 = Button5,
   Free1 = Button1, Free2 = Button2, Free3 = Button3, Free4 = Button4, Free5 = Button5,
   CustomTarget1 = Button1, CustomTarget2 = Button2, CustomTarget3 = Button3, CustomTarget4 = Button4, CustomTarget5 = Button5,
   NRIG = Button1, NRA = Button2, NRB = Button3,
   NoiseReduction1 = Button1, NoiseReduction2 = Button2, NoiseReduction3 = Button3,
   FreeStyleButton1 = Button1, FreeStyleButton2 = Button2, FreeStyleButton3 = Button3,
   FreeStyleButton4 = Button4, FreeStyleButton5 = Button5, FreeStyleButton6 = Button6,
   /// <summary>
   /// Value 4 carries the most names: Button1, remButton4, Free1, CustomTarget1, NRIG,
   /// NoiseReduction1, FreeStyleButton1, Left, ReorReplay and BCREM.
   /// </summary>
   Left = Button1, Right = Button2, Chirp = Button3, Silence = Button4, UserFile = Button5, Multitone = Button6,
   Play = SnapShotButton,
   FreeStyleFavoritePlayButton = SnapShotButton,
   ReorReplay = Button1,
   BCREM = Button1,
}
