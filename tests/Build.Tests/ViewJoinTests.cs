/*
 * Checks the built parts of each screen area in two ways: every command property their types
 * expose must be named by a compiled view or read by another class, and every listed XAML view
 * must be compiled and bind a property of its feeder. Static per-area tables give the project
 * folders to scan, the view rows, and the commands allowed to stay unraised. Areas and Views turn
 * those tables into NUnit cases. Both tests use the suite object from ResourceJoinTests, and they
 * find project folders through Root and assembly names through AssemblyName.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Mono.Cecil;
using NUnit.Framework;

namespace Build.Tests
{
    /// <summary>
    /// The WPF screens' joins, read from the output folder (Mono.Cecil, no WPF needed): every command a view model of an
    /// area offers is raised by a compiled view (named in a suite assembly's BAML) or read by code outside its own class;
    /// every listed view is compiled and binds a member of what feeds it (its DataContext's class).
    /// </summary>
    [TestFixture]
    public class ViewJoinTests
    {
        // ---- each area: its parts (folders), its views with their feeders, and the commands left unraised, with why ----

        static readonly string[] AudiometryParts =
        {
            "303_IxbeVelAudiometrySiSiPresentatio", "306_IxbeVelAudiometrySpeechPresentat", "307_IxbeVelAudiometryTinnitusPresent",
            "312_IxbeVelCommonHelpProvider", "412_BriteMexPluginAudCalibrationCali", "425_BriteMexPluginAudRequiredMeasure",
            "433_BriteMexPluginAudUI", "434_BriteMexPluginAudUILibrary",
        };
        /// <summary>
        /// Each row is {part folder, XAML path under that part's src folder, full name of the
        /// feeder type}, and EachViewIsCompiledAndBindsItsFeeder receives the three in that order.
        /// Several rows can share one feeder, as the Dragonfly panels share
        /// ControlPanelDragonflyVm. A feeder may also be a class of the view's own name, and then
        /// the view's bindings are checked against that class's properties. The path keeps forward
        /// slashes and goes both to the suite's component check and to Path.Combine, so it must
        /// match the file under src.
        /// </summary>
        static readonly string[][] AudiometryViews =
        {
            new[] { "433_BriteMexPluginAudUI", "AudiometerPanelWpf.xaml", "BriteMex.Plugin.Aud.UI.AudiometerPanelWpfVm" },
            new[] { "433_BriteMexPluginAudUI", "RadioButtonWithBullets.xaml", "BriteMex.Plugin.Aud.UI.RadioButtonWithBullets" },
            new[] { "433_BriteMexPluginAudUI", "StengerBox.xaml", "BriteMex.Plugin.Aud.UI.StengerBox" },
            new[] { "433_BriteMexPluginAudUI", "HyperlinkPanel.xaml", "BriteMex.Plugin.Aud.UI.EasyControlPanelCommon" },
            new[] { "433_BriteMexPluginAudUI", "TestSelectorPanel.xaml", "BriteMex.Plugin.Aud.UI.EasyControlPanelCommon" },
            new[] { "433_BriteMexPluginAudUI", "VraPanel.xaml", "BriteMex.Plugin.Aud.UI.EasyControlPanelCommon" },
            new[] { "306_IxbeVelAudiometrySpeechPresentat", "ViewModel/SpeechAudiogramGraph/NormalizedGraphAxisSerieLayerControl.xaml", "IxbeVel.Audiometry.SpeechPresentation.ViewModel.SpeechAudiogramGraph.NormalizedGraphAxisSerieLayer" },
            new[] { "306_IxbeVelAudiometrySpeechPresentat", "ViewModel/SpeechAudiogramGraph/OutboundLayer.xaml", "IxbeVel.Audiometry.SpeechPresentation.ViewModel.SpeechAudiogramGraph.SpeechAudiogramGraphViewModel" },
            new[] { "425_BriteMexPluginAudRequiredMeasure", "AudTabContent.xaml", "BriteMex.Plugin.Aud.RequiredMeasurements.AudTabContentVm" },
            new[] { "425_BriteMexPluginAudRequiredMeasure", "ToneControl.xaml", "BriteMex.Plugin.Aud.RequiredMeasurements.ToneControlVm" },
            new[] { "425_BriteMexPluginAudRequiredMeasure", "SpeechControl.xaml", "BriteMex.Plugin.Aud.RequiredMeasurements.SpeechControlVm" },
            new[] { "433_BriteMexPluginAudUI", "ANL/WpfANLView.xaml", "BriteMex.Plugin.Aud.UI.AudiometerPanel.WpfANLViewVM" },
            new[] { "433_BriteMexPluginAudUI", "ControlPanelToneDragonfly.xaml", "BriteMex.Plugin.Aud.UI.ControlPanelDragonflyVm" },
            new[] { "433_BriteMexPluginAudUI", "ControlPanelSpeechDragonfly.xaml", "BriteMex.Plugin.Aud.UI.ControlPanelDragonflyVm" },
            new[] { "433_BriteMexPluginAudUI", "DragonflyEarPanel.xaml", "BriteMex.Plugin.Aud.UI.ControlPanelDragonflyVm" },
            new[] { "433_BriteMexPluginAudUI", "DragonflySignalSelectionPanel.xaml", "BriteMex.Plugin.Aud.UI.ControlPanelDragonflyVm" },
            new[] { "433_BriteMexPluginAudUI", "DragonflyStimulusTransducerPanel.xaml", "BriteMex.Plugin.Aud.UI.ControlPanelDragonflyVm" },
            new[] { "433_BriteMexPluginAudUI", "DragonflyTestSelectorPanel.xaml", "BriteMex.Plugin.Aud.UI.ControlPanelDragonflyVm" },
            new[] { "433_BriteMexPluginAudUI", "WpfControls/ControlPanel/Common/StepSizeControl.xaml", "BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Common.StepSizeVm" },
            new[] { "433_BriteMexPluginAudUI", "WpfControls/ControlPanel/Common/TransducerSettingsT2Control.xaml", "BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Common.TransducerSettingsT2Vm" },
            new[] { "433_BriteMexPluginAudUI", "WpfControls/ControlPanel/Common/TransducerSettingsControl.xaml", "BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Common.TransducerSettingsVm" },
            new[] { "433_BriteMexPluginAudUI", "WpfControls/ControlPanel/Common/ManualEntryTestOptionsStandardTestControl.xaml", "BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Tone.ToneTestOptionsManualStandardVm" },
            new[] { "433_BriteMexPluginAudUI", "WpfControls/ControlPanel/Tone/ToneTestOptionsManualAuditoryResponseControl.xaml", "BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Tone.ToneTestOptionsManualAuditoryResponseVm" },
            new[] { "433_BriteMexPluginAudUI", "WpfControls/ControlPanel/Tone/ToneMeasurementTypeControl.xaml", "BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Tone.ToneMeasurementTypeVm" },
            new[] { "433_BriteMexPluginAudUI", "WpfControls/ControlPanel/Tone/ToneQuickSelectSettingsControl.xaml", "BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Tone.ToneQuickSelectVm" },
            new[] { "433_BriteMexPluginAudUI", "WpfControls/ControlPanel/Tone/ToneStimChannelSettingsControl.xaml", "BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Tone.ToneStimChannelSettingsVm" },
            new[] { "433_BriteMexPluginAudUI", "WpfControls/ControlPanel/Speech/SpeechTestOptionsT1.xaml", "BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Speech.SpeechTestOptionsT1Vm" },
            new[] { "433_BriteMexPluginAudUI", "WpfControls/ControlPanel/Speech/TestInputControl.xaml", "BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Speech.TestInputControlVm" },
            new[] { "433_BriteMexPluginAudUI", "WpfControls/ControlPanel/Speech/TransducerTypeSettingsControl.xaml", "BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Speech.TransducerTypeSettingsControlVm" },
            new[] { "433_BriteMexPluginAudUI", "WpfControls/ControlPanel/Bekesy/BekesyChannelSettingsControl.xaml", "BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Bekesy.BekesyChannelSettingsVm" },
            new[] { "433_BriteMexPluginAudUI", "WpfControls/ControlPanel/Bekesy/BekesyTestOptionsControl.xaml", "BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Bekesy.BekesyTestOptionsVm" },
            new[] { "433_BriteMexPluginAudUI", "WpfControls/LoudnessScaling/LoudnessScalingControlPanelT2.xaml", "BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.LoundnessScaling.LoudnessScalingControlPanelT2Vm" },
            new[] { "433_BriteMexPluginAudUI", "WpfControls/ControlPanel/Res/ControlPanelTemplates.xaml", "BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Common.MonitorLevelVm" },
        };
        /// <summary>
        /// Each key is the type's simple name, a dot, then the property name, exactly as the
        /// command test builds it. A key in any other form never matches. No code reads the values;
        /// they only record why the command may stay unraised. This table uses index initializers,
        /// so a repeated key quietly keeps the last reason, while the Add-style tables below throw
        /// on a repeat. The test only asks whether a command's key is present. It never checks that
        /// every key still names an existing command.
        /// </summary>
        static readonly Dictionary<string, string> AudiometryCommandsLeft = new Dictionary<string, string>
        {
            // the Dragonfly panels' one-button cycles: the layout has no single button for them (the panels show every
            // choice as its own button, IsCurveSelectionSingleButton and IsStimulusSignalSingleButton are always false)
            ["ControlPanelDragonflyVm.ToggleCurveSelectionToneCommand"] = "the tone panel has no single curve button (its curves are the three radio buttons)",
            ["ControlPanelDragonflyVm.ToggleStimulusSignalCommand"] = "no single signal button in the Dragonfly layout (each signal is its own button)",
            ["ControlPanelDragonflyVm.ToggleMaskingTransducerCommand"] = "no single masking-transducer button in the Dragonfly layout (the masking menu sets it)",
            ["ControlPanelDragonflyVm.ToggleStimulusTransducerCommand"] = "its cycle (StimulusTransducerCalculator.GetNextEnumValue) throws for insert and bone; each transducer button and bullet sets its own",
            ["ControlPanelDragonflyVm.SetSnrCommand"] = "takes a double spinner's ValueChanged args; the tree has no such spinner, and the speech layout no SNR field",

            // combo boxes and level knobs whose events carry the value
            ["SpeechTestOptionsT1Vm.AidedConditionCommand"] = "takes the SelectionChangedEventArgs of an aided-condition list, which no view of the tree has (SpeechTestOptionsT1 shows step size, stim lock, tracking and measurement types; the view model offers no items for such a list)",
            ["SpeakersSettingsVm.SaveAsChangedCommand"] = "takes the SelectionChangedEventArgs of the multi-speaker save-as list (ValidEarStates), which no view of the tree has (the speakers' template shows the multi-speaker box and the socket rows)",
            ["MonitorLevelVm.Channel1ValueChangedCommand"] = "raised with DoubleEventArgs by the ArcTracker level knob; the tree has only its DoubleEventArgs (668), not the control",
            ["MonitorLevelVm.Channel2ValueChangedCommand"] = "raised with DoubleEventArgs by the ArcTracker level knob; the tree has only its DoubleEventArgs (668), not the control",
            ["MonitorLevelVm.TalkBackValueChangedCommand"] = "raised with DoubleEventArgs by the ArcTracker level knob; the tree has only its DoubleEventArgs (668), not the control",
            ["MonitorLevelVm.DesktopMicValueChangedCommand"] = "raised with DoubleEventArgs by the ArcTracker level knob; the tree has only its DoubleEventArgs (668), not the control",
            ["MonitorLevelVm.HeadsetMicValueChangedCommand"] = "raised with DoubleEventArgs by the ArcTracker level knob; the tree has only its DoubleEventArgs (668), not the control",
            ["MonitorLevelVm.SourceAValueChangedCommand"] = "raised with DoubleEventArgs by the ArcTracker level knob; the tree has only its DoubleEventArgs (668), not the control",
            ["MonitorLevelVm.SourceBValueChangedCommand"] = "raised with DoubleEventArgs by the ArcTracker level knob; the tree has only its DoubleEventArgs (668), not the control",
            ["TestEarPanelControlVm.EarButtonClickCommand"] = "nothing creates TestEarPanelControlVm and no view shows TestEarPanelControl",
            ["PortableSpeechViewModel.OutputSelectionChangedCommand"] = "nothing creates PortableSpeechViewModel or opens the PortableSpeechCalibration window (their creator, WpfControls/PortableSpeechCalibration.xaml.cs, is left out of the build)",
            ["PortableSpeechViewModel.ConfigurationChangedCommand"] = "nothing creates PortableSpeechViewModel or opens the PortableSpeechCalibration window (their creator, WpfControls/PortableSpeechCalibration.xaml.cs, is left out of the build)",
            ["PortableSpeechViewModel.ToggleCalibrationCommand"] = "nothing creates PortableSpeechViewModel or opens the PortableSpeechCalibration window (their creator, WpfControls/PortableSpeechCalibration.xaml.cs, is left out of the build)",
            ["PortableSpeechViewModel.StopCalibrationCommand"] = "nothing creates PortableSpeechViewModel or opens the PortableSpeechCalibration window (their creator, WpfControls/PortableSpeechCalibration.xaml.cs, is left out of the build)",
            ["PortableSpeechViewModel.AcceptSignalCalibrationCommand"] = "nothing creates PortableSpeechViewModel or opens the PortableSpeechCalibration window (their creator, WpfControls/PortableSpeechCalibration.xaml.cs, is left out of the build)",
            ["PortableSpeechViewModel.IncreaseLevelCommand"] = "nothing creates PortableSpeechViewModel or opens the PortableSpeechCalibration window (their creator, WpfControls/PortableSpeechCalibration.xaml.cs, is left out of the build)",
            ["PortableSpeechViewModel.DecreaseLevelCommand"] = "nothing creates PortableSpeechViewModel or opens the PortableSpeechCalibration window (their creator, WpfControls/PortableSpeechCalibration.xaml.cs, is left out of the build)",
            ["PortableSpeechViewModel.ClosingCommand"] = "nothing creates PortableSpeechViewModel or opens the PortableSpeechCalibration window (their creator, WpfControls/PortableSpeechCalibration.xaml.cs, is left out of the build)",
            ["SpeechRowEntry.SetMode"] = "SpeechRowEntry is a row of the speech result table, which ResultTable builds in code; no view templates the row",
            ["SpeechRowEntry.TransactionBegin"] = "SpeechRowEntry is a row of the speech result table, which ResultTable builds in code; no view templates the row",
            ["SpeechRowEntry.TransactionCommit"] = "SpeechRowEntry is a row of the speech result table, which ResultTable builds in code; no view templates the row",
            ["SpeechRowEntry.TransactionRollback"] = "SpeechRowEntry is a row of the speech result table, which ResultTable builds in code; no view templates the row",
            ["ANLPlayerVM.DropDownOpendCommand"] = "nothing creates ANLPlayerVM (the ANL view model has no player), and it would need the combo box's DropDownOpened through an event-to-command binding",
        };

        /// <summary>
        /// Each entry is a project folder name under Root(). The folder must hold
        /// &lt;name&gt;/&lt;name&gt;.csproj, from which AssemblyName reads the built assembly's
        /// name. If the part has view rows, it must also hold a src folder with the XAML. A part
        /// whose assembly the suite does not return fails the command test with "is not built".
        /// </summary>
        static readonly string[] ImmittanceParts =
        {
            "331_IxbeVelImmittancePresentation", "332_IxbeVelImmittanceReporting", "335_IxbeVelImmittanceUIElements",
            "341_IxbeVelImmittanceZodiacPresentat", "456_BriteMexPluginImmittance2Immitta",
        };
        /// <summary>
        /// Rows read as in the audiometry table. Here each feeder is a separate view model class,
        /// and some feeders serve two views: the menu and the toolbar share
        /// ImmittanceMenuAndToolBarVm, and both decay graphs share DecayGraphVM. A view passes if
        /// it binds any property of its feeder, so adding a view that reuses a feeder needs only a
        /// new row.
        /// </summary>
        static readonly string[][] ImmittanceViews =
        {
            new[] { "331_IxbeVelImmittancePresentation", "Common/ControlPanelInactive.xaml", "IxbeVel.Immittance.Presentation.ControlPanelBaseVM" },
            new[] { "331_IxbeVelImmittancePresentation", "ETFP/ButtonPanel.xaml", "IxbeVel.Immittance.Presentation.ETFP.ButtonPanelVm" },
            new[] { "331_IxbeVelImmittancePresentation", "ETFP/ETFPControlPanel.xaml", "IxbeVel.Immittance.Presentation.ETFP.ETFPControlPanelVM" },
            new[] { "331_IxbeVelImmittancePresentation", "ETFP/ETFPView.xaml", "IxbeVel.Immittance.Presentation.ETFP.ETFPVM" },
            new[] { "331_IxbeVelImmittancePresentation", "ImmittanceMenu.xaml", "IxbeVel.Immittance.Presentation.ImmittanceMenuAndToolBarVm" },
            new[] { "331_IxbeVelImmittancePresentation", "ImmittanceToolBar.xaml", "IxbeVel.Immittance.Presentation.ImmittanceMenuAndToolBarVm" },
            new[] { "331_IxbeVelImmittancePresentation", "ManualTymp/ManualTympControlPanel.xaml", "IxbeVel.Immittance.Presentation.ManualTymp.ManualTympControlPanelVm" },
            new[] { "331_IxbeVelImmittancePresentation", "ManualTymp/ManualTympView.xaml", "IxbeVel.Immittance.Presentation.ManualTymp.ManualTympVm" },
            new[] { "331_IxbeVelImmittancePresentation", "Monitoring/MonitorControlPanel.xaml", "IxbeVel.Immittance.Presentation.Monitoring.MonitorControlPanelVM" },
            new[] { "331_IxbeVelImmittancePresentation", "Reflex/ControlPanelDecay.xaml", "IxbeVel.Immittance.Presentation.Reflex.ReflexDecayControlPanelVm" },
            new[] { "331_IxbeVelImmittancePresentation", "Reflex/LatencyControlPanel.xaml", "IxbeVel.Immittance.Presentation.Reflex.LatencyControlPanelVm" },
            new[] { "331_IxbeVelImmittancePresentation", "Reflex/LatencyView.xaml", "IxbeVel.Immittance.Presentation.Reflex.LatencyVM" },
            new[] { "331_IxbeVelImmittancePresentation", "Reflex/ReflexButtonPanel.xaml", "IxbeVel.Immittance.Presentation.Reflex.ReflexButtonPanelVmScreening" },
            new[] { "331_IxbeVelImmittancePresentation", "Reflex/ReflexIpsiPanel.xaml", "IxbeVel.Immittance.Presentation.Reflex.ReflexIpsiPanelVm" },
            new[] { "331_IxbeVelImmittancePresentation", "Reflex/ReflexThresholdControlPanel.xaml", "IxbeVel.Immittance.Presentation.Reflex.ReflexThresholdControlPanelVM" },
            new[] { "331_IxbeVelImmittancePresentation", "Reflex/ReflexThresholdView.xaml", "IxbeVel.Immittance.Presentation.Reflex.ReflexThresholdVM" },
            new[] { "331_IxbeVelImmittancePresentation", "SequenceDialog/ReflexDecayOptionsDialog.xaml", "IxbeVel.Immittance.Presentation.SequenceDialog.ReflexDecayOptionsDialogVM" },
            new[] { "331_IxbeVelImmittancePresentation", "SequenceDialog/ReflexThresholdOptionsDialog.xaml", "IxbeVel.Immittance.Presentation.SequenceDialog.ReflexThresholdOptionsDialogVM" },
            new[] { "331_IxbeVelImmittancePresentation", "SequencePlayPanel.xaml", "IxbeVel.Immittance.Presentation.SequencePlayPanelVm" },
            new[] { "331_IxbeVelImmittancePresentation", "TympCompare/TympCompareNavigation.xaml", "IxbeVel.Immittance.Presentation.TympCompare.TympcompareNavigationVM" },
            new[] { "331_IxbeVelImmittancePresentation", "TympCompare/TympCompareView.xaml", "IxbeVel.Immittance.Presentation.TympCompare.TympCompareVm" },
            new[] { "331_IxbeVelImmittancePresentation", "TympCompare/TympGraphNavigationElement.xaml", "IxbeVel.Immittance.Presentation.TympCompare.TympGraphCompareElementVM" },
            new[] { "331_IxbeVelImmittancePresentation", "TympScreening/TympScreeningControlPanel.xaml", "IxbeVel.Immittance.Presentation.TympScreening.TympScreeningControlPanelVm" },
            new[] { "331_IxbeVelImmittancePresentation", "TympScreening/TympScreeningView.xaml", "IxbeVel.Immittance.Presentation.TympScreening.TympScreeningVm" },
            new[] { "332_IxbeVelImmittanceReporting", "Decay/DecayTableElement.xaml", "IxbeVel.Immittance.Reporting.Decay.DecayTableElementVM" },
            new[] { "332_IxbeVelImmittanceReporting", "Decay/DecayTableView.xaml", "IxbeVel.Immittance.Reporting.Decay.DecayTableVM" },
            new[] { "332_IxbeVelImmittanceReporting", "Etfp/ETFPGraphReportView.xaml", "IxbeVel.Immittance.Reporting.Etfp.ETFPGraphReportVM" },
            new[] { "332_IxbeVelImmittanceReporting", "Etfp/ETFPOpeningTableView.xaml", "IxbeVel.Immittance.Reporting.Etfp.ETFPOpeningTableVM" },
            new[] { "332_IxbeVelImmittanceReporting", "ReflexScreening/ScreeningTableView.xaml", "IxbeVel.Immittance.Reporting.ReflexScreening.ScreeningTableVm" },
            new[] { "332_IxbeVelImmittanceReporting", "ReflexThreshold/ReflexThresholdDeflectionTableView.xaml", "IxbeVel.Immittance.Reporting.ReflexThreshold.ReflexThresholdDeflectionTableVm" },
            new[] { "332_IxbeVelImmittanceReporting", "ReflexThreshold/ReflexThresholdTableView.xaml", "IxbeVel.Immittance.Reporting.ReflexThreshold.ReflexThresholdTableVm" },
            new[] { "332_IxbeVelImmittanceReporting", "TympCompare/TympGraphReportViewTc.xaml", "IxbeVel.Immittance.Reporting.TympCompare.TympCompareData" },
            new[] { "332_IxbeVelImmittanceReporting", "TympGraph/TympGraphReportView.xaml", "IxbeVel.Immittance.Reporting.TympGraph.TympGraphReportVM" },
            new[] { "335_IxbeVelImmittanceUIElements", "Calibration/PressureMonitorGraph.xaml", "IxbeVel.Immittance.UIElements.Calibration.PressureMonitorGraphVM" },
            new[] { "335_IxbeVelImmittanceUIElements", "Decay/DecayGraph.xaml", "IxbeVel.Immittance.UIElements.Decay.DecayGraphVM" },
            new[] { "335_IxbeVelImmittanceUIElements", "Decay/decaygraphforreport.xaml", "IxbeVel.Immittance.UIElements.Decay.DecayGraphVM" },
            new[] { "335_IxbeVelImmittanceUIElements", "ETFP/ETFPResultColumn.xaml", "IxbeVel.Immittance.UIElements.ETFP.ETFPResultColumnVM" },
            new[] { "335_IxbeVelImmittanceUIElements", "ETFP/ETFPResultTable.xaml", "IxbeVel.Immittance.UIElements.ETFP.ETFPResultTableVM" },
            new[] { "335_IxbeVelImmittanceUIElements", "ETFP/EtfpGraph.xaml", "IxbeVel.Immittance.UIElements.ETFP.EtfpGraphVM" },
            new[] { "335_IxbeVelImmittanceUIElements", "LiveValueIndicator.xaml", "IxbeVel.Immittance.UIElements.LiveValueIndicatorVM" },
            new[] { "335_IxbeVelImmittanceUIElements", "ReflexLiveGraph.xaml", "IxbeVel.Immittance.UIElements.ReflexLiveGraphVM" },
            new[] { "335_IxbeVelImmittanceUIElements", "ReflexScreeningGraphControl.xaml", "IxbeVel.Immittance.UIElements.ReflexScreeningGraphVM" },
            new[] { "335_IxbeVelImmittanceUIElements", "ReflexScreeningProbeToneGraph.xaml", "IxbeVel.Immittance.UIElements.ReflexScreeningProbeToneGraphVM" },
            new[] { "335_IxbeVelImmittanceUIElements", "ReflexShapeControl.xaml", "IxbeVel.Immittance.UIElements.ReflexShapeVM" },
            new[] { "335_IxbeVelImmittanceUIElements", "ReflexThresholdGraph.xaml", "IxbeVel.Immittance.UIElements.ReflexGraphVM" },
            new[] { "335_IxbeVelImmittanceUIElements", "ReflexThresholdReportDeflectionGraph.xaml", "IxbeVel.Immittance.UIElements.ReflexThresholdReportDeflectionGraphVM" },
            new[] { "335_IxbeVelImmittanceUIElements", "ReflexThresholdResultTable.xaml", "IxbeVel.Immittance.UIElements.ReflexResultTableVM" },
            new[] { "335_IxbeVelImmittanceUIElements", "ReflexThresholdShapeControl.xaml", "IxbeVel.Immittance.UIElements.ReflexThesholdShapeVM" },
            new[] { "335_IxbeVelImmittanceUIElements", "Tymp/ManualTympGraph.xaml", "IxbeVel.Immittance.UIElements.Tymp.ManualTympGraphVM" },
            new[] { "335_IxbeVelImmittanceUIElements", "Tymp/TympGraph.xaml", "IxbeVel.Immittance.UIElements.Tymp.TympGraphVm" },
            new[] { "335_IxbeVelImmittanceUIElements", "Tymp/TympGraphEx.xaml", "IxbeVel.Immittance.UIElements.Tymp.TympGraphVm" },
            new[] { "335_IxbeVelImmittanceUIElements", "YMonitoring/YMonGraph.xaml", "IxbeVel.Immittance.UIElements.YMonitoring.YMonGraphVM" },
            new[] { "335_IxbeVelImmittanceUIElements", "YMonitoring/YMonResultTable.xaml", "IxbeVel.Immittance.UIElements.YMonitoring.YMonResultTableVM" },
            new[] { "335_IxbeVelImmittanceUIElements", "YMonitoring/YMonResultTableColumn.xaml", "IxbeVel.Immittance.UIElements.YMonitoring.YMonResultColumnVM" },
            new[] { "341_IxbeVelImmittanceZodiacPresentat", "Calibration/MultiPropertyList.xaml", "IxbeVel.Immittance.Zodiac.Presentation.Calibration.MultiPropertyListVM" },
            new[] { "341_IxbeVelImmittanceZodiacPresentat", "Calibration/Report/CalibrationReportView.xaml", "IxbeVel.Immittance.Zodiac.Presentation.Calibration.Report.CalibrationReportVM" },
            new[] { "341_IxbeVelImmittanceZodiacPresentat", "Calibration/Report/ProbeCalibrationReportView.xaml", "IxbeVel.Immittance.Zodiac.Presentation.Calibration.Report.ProbeCalibrationVM" },
            new[] { "341_IxbeVelImmittanceZodiacPresentat", "Calibration/Report/reflexcontracalibrationreportview.xaml", "IxbeVel.Immittance.Zodiac.Presentation.Calibration.Report.ReflexContraCalibrationVM" },
        };
        /// <summary>
        /// This table uses Add-style initializers, so a repeated key throws while the class
        /// initializes. That failure stops every test of the fixture, not just the Immittance case.
        /// LevelAdjustVM`1 keeps its arity suffix because Mono.Cecil's TypeDefinition.Name for a
        /// generic class includes it, and the test builds its key from that name.
        /// </summary>
        static readonly Dictionary<string, string> ImmittanceCommandsLeft = new Dictionary<string, string>
        {
            { "PressureOffsetSelectorVm.PressureOffsetChangedCommand", "takes an up-down picker's ValueChanged (RoutedPropertyChangedEventArgs<object>): no view of the pressure offset selector is in the tree and WPF has no such picker" },
            { "ProbeToneSelectionVM.ValueChangedCommand", "takes an up-down picker's ValueChanged (RoutedPropertyChangedEventArgs<object>), which WPF lacks; the probe tone drop-down asks through SelectProbeToneCommand" },
            { "ButtonPanelVm.UpdatePositivePressureCommand", "takes an up-down picker's ValueChanged (RoutedPropertyChangedEventArgs<object>): the ETFP pressure picker is in no view of the tree and WPF has no such picker" },
            { "ButtonPanelVm.UpdateNegativePressureCommand", "takes an up-down picker's ValueChanged (RoutedPropertyChangedEventArgs<object>): the ETFP pressure picker is in no view of the tree and WPF has no such picker" },
            { "ReflexIpsiPanelVm.StimulusLevelChangedCommand", "takes a combo box's SelectionChangedEventArgs, raised by an event-to-command trigger, which no part of the tree has; the ipsi panel's layout has no stimulus level list" },
            { "ReflexIpsiPanelVm.ReflexSignalTypeChangedCommand", "takes a combo box's SelectionChangedEventArgs, raised by an event-to-command trigger, which no part of the tree has; the ipsi panel's layout has no signal type list" },
            { "TwoPointMarkerShape.ScreenP1DragDeltaCommand", "takes a marker thumb's DragDeltaEventArgs, raised by an event-to-command trigger, which no part of the tree has; no view of the tree has the ETFP markers' thumbs" },
            { "TwoPointMarkerShape.ScreenP2DragDeltaCommand", "takes a marker thumb's DragDeltaEventArgs, raised by an event-to-command trigger, which no part of the tree has; no view of the tree has the ETFP markers' thumbs" },
            { "TwoPointMarkerShape.ScreenDragStartedCommand", "takes a marker thumb's DragStartedEventArgs, raised by an event-to-command trigger, which no part of the tree has; no view of the tree has the ETFP markers' thumbs" },
            { "TwoPointMarkerShape.ScreenDragCompletedCommand", "takes a marker thumb's DragCompletedEventArgs, raised by an event-to-command trigger, which no part of the tree has; no view of the tree has the ETFP markers' thumbs" },
            { "VerticalMarkerShape.ScreenLineDragDeltaCommand", "takes the TPP line thumb's DragDeltaEventArgs, raised by an event-to-command trigger, which no part of the tree has (the tymp graphs' thumbs only bound the drag in code-behind)" },
            { "VerticalMarkerShape.ScreenLineDragCompletedCommand", "takes the TPP line thumb's DragCompletedEventArgs, raised by an event-to-command trigger, which no part of the tree has" },
            { "CalibrationVMBase.TabSelectionChangedCommand", "takes a tab control's SelectionChangedEventArgs: no calibration view of the tree has tabs" },
            { "CorrectionEntryVM.TextBoxKeyEnterCommand", "takes the correction cell's TextBox on Enter: the correction table's cells are a DataGrid's generated text boxes, which commit through the grid's own edit" },
            { "LevelAdjustVM`1.FinalReadingGotFocus", "raised when the final reading box gets the focus: no view of the tree has that box (the level table is a generated DataGrid)" },
            { "LevelAdjustVM`1.FrequencyReadingGotFocus", "raised when the frequency reading box gets the focus: no view of the tree has that box (the level table is a generated DataGrid)" },
            { "LevelAdjustVM`1.SelectCommand", "its execute does nothing (the row selection is SelectedIndex)" },
            { "MultiUpdownVM.Value1ChangedCommand", "takes an up-down picker's ValueChanged (RoutedPropertyChangedEventArgs<object>), which WPF lacks" },
            { "MultiUpdownVM.Value01ChangedCommand", "takes an up-down picker's ValueChanged (RoutedPropertyChangedEventArgs<object>), which WPF lacks" },
            { "SingleUpdownVM.ValueChangedCommand", "the up-down picker of the pressure gauge readings and time range is in no view of the tree" },
            { "SingleUpdownVM.EnterCommand", "the up-down picker of the pressure gauge readings and time range is in no view of the tree" },
        };

        /// <summary>
        /// Nine parts are scanned for commands, but only two of them have view rows below. The
        /// command test only needs each part's project file. The view test also needs the src
        /// folder, and only for parts that have rows.
        /// </summary>
        static readonly string[] OaeParts =
        {
            "343_IxbeVelOaeDpPresentation", "466_BriteMexPluginOaeUIDpCommon", "467_BriteMexPluginOaeUIDpIo", "468_BriteMexPluginOaeUIDpOae",
            "469_BriteMexPluginOaeUIKernelAdapter", "470_BriteMexPluginOaeUISe", "471_BriteMexPluginOaeUITe", "472_BriteMexPluginOaeUITeSeCommon",
            "473_BriteMexPluginOaeUIUiCommon",
        };
        /// <summary>
        /// Four views of the DP common part share one feeder, DpLegendLineProperties. Each of them
        /// passes as soon as it binds any property of that type or of a base class the resolver can
        /// load.
        /// </summary>
        static readonly string[][] OaeViews =
        {
            new[] { "466_BriteMexPluginOaeUIDpCommon", "DpLegendLine.xaml", "BriteMex.Plugin.Oae.UI.DpCommon.DpLegendLineProperties" },
            new[] { "466_BriteMexPluginOaeUIDpCommon", "DpData.xaml", "BriteMex.Plugin.Oae.UI.DpCommon.DpLegendLineProperties" },
            new[] { "466_BriteMexPluginOaeUIDpCommon", "DpMeasurementSettings.xaml", "BriteMex.Plugin.Oae.UI.DpCommon.DpLegendLineProperties" },
            new[] { "466_BriteMexPluginOaeUIDpCommon", "HistoricalDataPanel.xaml", "BriteMex.Plugin.Oae.UI.DpCommon.DpLegendLineProperties" },
            new[] { "472_BriteMexPluginOaeUITeSeCommon", "TeMeasurementSettings.xaml", "BriteMex.Plugin.Oae.UI.TeSeCommon.TeSeLegendLineProperties" },
            new[] { "473_BriteMexPluginOaeUIUiCommon", "ButtonTitleMenuDialog.xaml", "BriteMex.Plugin.Oae.UI.UiCommon.ButtonTitleMenuDialog" },
        };
        /// <summary>
        /// This list is empty, so every command property in the OAE parts must be named in a
        /// compiled view or read from another outermost class, with no exceptions.
        /// </summary>
        static readonly Dictionary<string, string> OaeCommandsLeft = new Dictionary<string, string>();

        /// <summary>
        /// Parts from unrelated features are gathered into one area, so one test case covers them
        /// all. A command left unraised in any of them fails the whole "Other" case, and the
        /// message names its part folder.
        /// </summary>
        static readonly string[] OtherParts =
        {
            "254_BriteMexPluginRemUIParkingSensor", "367_IxbeVelReportBuilderReportBuilde", "438_BriteMexPluginCamWebCamTm",
            "440_BriteMexPluginHitHitFreeStyle", "441_BriteMexPluginHitHitTm", "497_BriteMexPluginRemUIControlPanelC",
            "499_BriteMexPluginRemUIProbeDepthInd", "514_BriteMexPluginSharedVsmUI", "527_BriteMexQuestionnaires",
            "531_BriteMexWpfGraph", "539_NorvoVex", "542_JaltatecBootstrapper",
        };
        /// <summary>
        /// Rows read as in the other view tables. Several feeders, such as the graph rows and the
        /// control panel rows, carry the view's own name rather than a separate view model. For
        /// those rows the bindings are matched against that class's properties and its base
        /// classes.
        /// </summary>
        static readonly string[][] OtherViews =
        {
            new[] { "367_IxbeVelReportBuilderReportBuilde", "ElementDefinitions/PageNumberElement/PageNumberElementView.xaml", "IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.PageNumberElement.PageNumberElementVM" },
            new[] { "367_IxbeVelReportBuilderReportBuilde", "ElementDefinitions/RtfTextElement/RtfEditorDialogView.xaml", "IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.RtfTextElement.RtfEditorDialogViewModel" },
            new[] { "367_IxbeVelReportBuilderReportBuilde", "ElementDefinitions/RtfTextElement/RtfTextElementView.xaml", "IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.RtfTextElement.RtfTextElementViewModel" },
            new[] { "367_IxbeVelReportBuilderReportBuilde", "View/AboutBox/AboutBoxView.xaml", "IxbeVel.ReportBuilder.ReportBuilder.ViewModel.AboutBox.AboutBoxViewModel" },
            new[] { "367_IxbeVelReportBuilderReportBuilde", "View/CustomElementSaveDialog.xaml", "IxbeVel.ReportBuilder.ReportBuilder.ViewModel.CustomElementSaveDialogVM" },
            new[] { "367_IxbeVelReportBuilderReportBuilde", "View/DefinitionListView.xaml", "IxbeVel.ReportBuilder.ReportBuilder.ViewModel.DefinitionListVM" },
            new[] { "367_IxbeVelReportBuilderReportBuilde", "View/FixedLayoutPageUserControl.xaml", "IxbeVel.ReportBuilder.ReportBuilder.ViewModel.ReportFixedPageViewModel" },
            new[] { "367_IxbeVelReportBuilderReportBuilde", "View/Settings/ReportSettingsDialogView.xaml", "IxbeVel.ReportBuilder.ReportBuilder.ViewModel.Settings.ReportElementSettingsViewModel" },
            new[] { "499_BriteMexPluginRemUIProbeDepthInd", "ProbeDepthGraphLeft.xaml", "BriteMex.Plugin.Rem.UI.ProbeDepthIndicator.ProbeDepthGraphLeftVM" },
            new[] { "499_BriteMexPluginRemUIProbeDepthInd", "ProbeDepthGraphRight.xaml", "BriteMex.Plugin.Rem.UI.ProbeDepthIndicator.ProbeDepthGraphRightVM" },
            new[] { "527_BriteMexQuestionnaires", "CTEQuestionnaire/View/CTEQuestionnaire.xaml", "BriteMex.Questionnaires.CTEQuestionnaire.ViewModel.CTEViewModel" },
            new[] { "441_BriteMexPluginHitHitTm", "FreqRespGraph.xaml", "BriteMex.Plugin.Hit.HitTm.FreqRespGraph" },
            new[] { "441_BriteMexPluginHitHitTm", "FrontBackGraph.xaml", "BriteMex.Plugin.Hit.HitTm.FrontBackGraph" },
            new[] { "441_BriteMexPluginHitHitTm", "IOGraph.xaml", "BriteMex.Plugin.Hit.HitTm.IOGraph" },
            new[] { "497_BriteMexPluginRemUIControlPanelC", "ControlPanelFreeStyle.xaml", "BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf.ControlPanelFreeStyle" },
            new[] { "497_BriteMexPluginRemUIControlPanelC", "ControlPanelNoiseReduction.xaml", "BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf.ControlPanelNoiseReduction" },
            new[] { "497_BriteMexPluginRemUIControlPanelC", "ControlPanelRear.xaml", "BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf.ControlPanelRear" },
            new[] { "497_BriteMexPluginRemUIControlPanelC", "ControlPanelReor.xaml", "BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf.ControlPanelReor" },
            new[] { "497_BriteMexPluginRemUIControlPanelC", "ControlPanelReur.xaml", "BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf.ControlPanelReur" },
            new[] { "497_BriteMexPluginRemUIControlPanelC", "Resources/ButtonTitleMenuDialog.xaml", "BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf.Resources.ButtonTitleMenuDialog" },
            new[] { "497_BriteMexPluginRemUIControlPanelC", "Resources/VolumeSlider.xaml", "BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf.Resources.VolumeSlider" },
        };
        /// <summary>
        /// For an explicit interface implementation, the property's metadata name is the
        /// interface's full name plus the member. The key is therefore the implementing class, a
        /// dot, then that whole name. The group comments sort the entries by part and by the reason
        /// nothing raises them; only the keys are used.
        /// </summary>
        static readonly Dictionary<string, string> OtherCommandsLeft = new Dictionary<string, string>
        {
            // 367: raised through the menus the view models build themselves (ContextMenuItems)
            { "ContainerElementViewModel.OpenProperties", "raised through the element's context menu: the view model puts it in its ContextMenuItems, which ContainerElementView shows" },
            { "ContainerElementViewModel.RevertToOriginalSizeCommand", "raised through the element's context menu (ContextMenuItems, ContainerElementView)" },
            { "ContainerElementViewModel.SaveCustomElement", "raised through the element's context menu (ContextMenuItems, ContainerElementView)" },
            { "DefinitionListVM.DeleteElementCommand", "raised through a custom definition's context menu: the list puts it in the definition's ContextMenuItems, which DefinitionView shows" },
            { "GroupingHandler.GroupCommand", "read through IGroupingHandler by ContainerElementViewModel, whose context menu (ContextMenuItems) raises it" },
            { "GroupingHandler.UngroupCommand", "read through IGroupingHandler by ContainerElementViewModel, whose context menu (ContextMenuItems) raises it" },
            { "ReportBuilderViewModel.GroupCommand", "the grouping handler's own command (_groupingHandler.GroupCommand), raised through the elements' context menu" },
            { "ReportBuilderViewModel.UngroupCommand", "the grouping handler's own command (_groupingHandler.UngroupCommand), raised through the elements' context menu" },
            // 367: read through interfaces
            { "ReportTemplateCommands.NewCommand", "read through IReportTemplateCommands by ReportBuilderViewModel (NewTemplateCommand, which ReportBuilderView answers to New)" },
            { "ReportTemplateCommands.OpenCommand", "read through IReportTemplateCommands by ReportBuilderViewModel (OpenTemplateCommand) and OpenReportTemplateToolbarItem" },
            { "ReportTemplateCommands.SaveAsCommand", "read through IReportTemplateCommands by SaveAsReportTemplateMenuItem" },
            { "ZoomHandler.ZoomWithExpanderCommand", "read through IZoomHandler by ReportBuilderViewModel when the side pane opens (ExpanderOnExpanded)" },
            { "ZoomHandler.ZoomSliderCommand", "read through IZoomHandler by ReportBuilderView's zoom slider (Slider_OnValueChanged)" },
            // 367: code-contract classes (their explicit members exist for the contract checker only)
            { "IGroupingHandlerContract.IxbeVel.ReportBuilder.ReportBuilder.ViewModel.IGroupingHandler.GroupCommand", "code-contract class of IGroupingHandler: nothing calls its members" },
            { "IGroupingHandlerContract.IxbeVel.ReportBuilder.ReportBuilder.ViewModel.IGroupingHandler.UngroupCommand", "code-contract class of IGroupingHandler: nothing calls its members" },
            { "IReportTemplateCommandsContract.IxbeVel.ReportBuilder.ReportBuilder.Storage.IReportTemplateCommands.NewCommand", "code-contract class of IReportTemplateCommands: nothing calls its members" },
            { "IReportTemplateCommandsContract.IxbeVel.ReportBuilder.ReportBuilder.Storage.IReportTemplateCommands.OpenCommand", "code-contract class of IReportTemplateCommands: nothing calls its members" },
            { "IReportTemplateCommandsContract.IxbeVel.ReportBuilder.ReportBuilder.Storage.IReportTemplateCommands.SaveCommand", "code-contract class of IReportTemplateCommands: nothing calls its members" },
            { "IReportTemplateCommandsContract.IxbeVel.ReportBuilder.ReportBuilder.Storage.IReportTemplateCommands.SaveAsCommand", "code-contract class of IReportTemplateCommands: nothing calls its members" },
            { "IReportTemplateCommandsContract.IxbeVel.ReportBuilder.ReportBuilder.Storage.IReportTemplateCommands.ShowHelpCommand", "code-contract class of IReportTemplateCommands: nothing calls its members" },
            // 367: no control can run them
            { "ReportBuilderViewModel.NewZoomCommand", "never assigned (null): there is no zoom for a control to start" },
            { "ZoomHandler.ZoomFitWidthCommand", "divides the observed viewport width (ObservedViewportWidth), which nothing in the tree measures: raised, it would scale the pages to 0" },
            { "ZoomHandler.ZoomFitPageCommand", "divides the observed viewport size (ObservedViewportWidth/Height), which nothing in the tree measures: raised, it would scale the pages to 0" },
            { "PrintPreviewViewModel.DirectPrintCommand", "printing without the print dialog: the preview's labels (PrintPreviewViewModel.resx) offer print with the dialog, PDF, zoom and close, none for it" },
            { "RtfTextElementViewModel.VisibilityChangedCommand", "takes the overflow flag from an IsVisibleChanged event, which no trigger of the tree passes on (Interactivity's EventTrigger takes EventArgs events only); RtfTextElementView shows the overflow from OverflowDecorator.IsOverflowed itself" },
            // 542
            { "CommandBindableKeyBinding.BindableCommand", "a KeyBinding whose command a view can bind; no view of the installer declares one" },
            { "ZalriVioBA.Jaltatec.Bootstrapper.IInstallerEngine.Command", "WiX Burn's launch command (action, display, resume: BootstrapperApplication.Command), no ICommand" },
            { "MainViewModel.RepairCommand", "never assigned (its comment: no implementation): there is no repair for a control to start" },
            { "PathPropertyEditorVM.SelectLocationCommand", "its view (EditorViewmodels/PathPropertyEditor) is shown by nothing in the tree" },
            { "PropertyEditorDesignerVM.AddOption", "its view, PropertyOptionsDesigner (the options of PropertyEditorDesigner), is shown by nothing in the tree" },
            { "PropertyEditorDesignerVM.RemoveOption", "its view, PropertyOptionsDesigner (the options of PropertyEditorDesigner), is shown by nothing in the tree" },
            { "SelectionPropertyVM.SelectItemCommand", "a selection editor needs each option's membership in SelectedItems, which no member or converter of the tree gives: the property rows show a selection's value" },
        };

        // ---- the checks ----

        static IEnumerable<TestCaseData> Areas()
        {
            // Each area becomes one case of the command test, named after the area, carrying its
            // part list and its exception list. The two must belong to the same area; otherwise
            // one area's exceptions would be checked against another area's commands.
            yield return new TestCaseData(AudiometryParts, AudiometryCommandsLeft).SetName("Audiometry");
            yield return new TestCaseData(ImmittanceParts, ImmittanceCommandsLeft).SetName("Immittance");
            // The OAE exception list is empty, so this case passes only if every command in its
            // nine parts is raised by a view or read from outside its class.
            yield return new TestCaseData(OaeParts, OaeCommandsLeft).SetName("Oae");
            yield return new TestCaseData(OtherParts, OtherCommandsLeft).SetName("Other");
        }

        /// <summary>
        /// Flattens the four view tables into one case per row. Each case is named from the first
        /// three characters of the part plus the XAML path, so a DpData.xaml row in a part starting
        /// with 466 becomes the case "466 DpData.xaml". Substring(0, 3) requires every part name to
        /// be at least three characters long. Two rows with the same part number and path would
        /// produce two cases of the same name.
        /// </summary>
        static IEnumerable<TestCaseData> Views() =>
            new[] { AudiometryViews, ImmittanceViews, OaeViews, OtherViews }.SelectMany(v => v)
                .Select(v => new TestCaseData(v[0], v[1], v[2]).SetName(v[0].Substring(0, 3) + " " + v[1]));

        /// <summary>
        /// Runs once per area. A command passes if its key is in the area's list, if its property
        /// name appears among the suite's BAML words, or if a method outside the command's
        /// outermost class calls its getter. Every other command is collected rather than asserted
        /// at once, so one run reports all unraised commands of the area together.
        /// </summary>
        [TestCaseSource(nameof(Areas))]
        public void EveryCommandIsRaisedByAViewOrReadByCode(string[] parts, Dictionary<string, string> left)
        {
            // Both tests start from the same suite object that ResourceJoinTests reads.
            var suite = ResourceJoinTests.Suite.Read();
            // Collects failures as "part: Type.Property" so the final assertion can list them all.
            var unraised = new List<string>();
            foreach (var part in parts)
            {
                // The name comes from the part's csproj, not the folder name. A folder therefore
                // maps to whatever assembly its project builds.
                var asm = suite.Assembly(AssemblyName(part));
                // Asserted before the type walk, because the walk dereferences MainModule.
                Assert.That(asm, Is.Not.Null, part + " is not built");
                // Mono.Cecil's GetTypes returns nested types as well as top-level ones, so
                // commands declared in nested classes are checked too. Their keys use the nested
                // type's own simple name, not the outer class's name.
                foreach (var type in asm.MainModule.GetTypes())
                {
                    // Only properties with a getter count, because a reader is found through calls
                    // to that getter. Write-only properties are never examined. IsCommand decides
                    // the type, either by name or by an implemented ICommand.
                    foreach (var command in type.Properties.Where(p => p.GetMethod != null && IsCommand(p.PropertyType)))
                    {
                        // The key uses simple names only, with no namespace. For example,
                        // ToggleCalibrationCommand on PortableSpeechViewModel gives
                        // PortableSpeechViewModel.ToggleCalibrationCommand. Two classes with the
                        // same name in different parts of one area share a key, so one exception
                        // entry covers both.
                        var name = type.Name + "." + command.Name;
                        // A listed exception is checked first. Otherwise the bare property name is
                        // looked up among the compiled views' words across the whole suite, not
                        // just this part. Any view anywhere that names a property of the same name
                        // lets this command through.
                        if (left.ContainsKey(name) || suite.BamlWords.Contains(command.Name)) continue;
                        // The last way through is a call to the getter from a method whose
                        // outermost class differs from the command's. Reads from the class itself
                        // or from its nested classes do not count. A read from any other class,
                        // such as a code-behind or another view model, does count.
                        if (suite.Callers(command.GetMethod).Any(m => Outermost(m.DeclaringType) != Outermost(type))) continue;
                        // Prefixed with the part folder so the message points at the project to
                        // change.
                        unraised.Add(part + ": " + name);
                    }
                }
            }
            // Fails once, with one command per line, only after every part of the area has been
            // scanned.
            Assert.That(unraised, Is.Empty, "Commands no compiled view names and no other class reads:\n" + string.Join("\n", unraised));
        }

        /// <summary>
        /// Runs once per view row. The XAML must be compiled into its part's assembly, and the
        /// feeder type must exist in some assembly of the suite. At least one binding path in the
        /// XAML source must then be a property name of the feeder or of a base class the resolver
        /// can load. One matching path is enough; the other paths are not checked against anything.
        /// </summary>
        [TestCaseSource(nameof(Views))]
        public void EachViewIsCompiledAndBindsItsFeeder(string part, string xaml, string feeder)
        {
            var suite = ResourceJoinTests.Suite.Read();
            // Uses the same csproj lookup as the command test, so the view is expected in the
            // assembly that the part's own project builds.
            var asmName = AssemblyName(part);
            // This checks the compiled form, while the binding check below reads the source file.
            // A view row therefore needs both the build output and the file under src.
            Assert.That(suite.HasComponent(asmName, xaml), Is.True, xaml + " is not compiled into " + asmName);
            // The feeder is searched by full name in every suite assembly, not only in the view's
            // part, and the first assembly that holds it wins. Mono.Cecil's GetType with a dotted
            // full name finds top-level types; a nested feeder would need Cecil's "/" form in the
            // row.
            var type = suite.Assemblies.Select(a => a.MainModule.GetType(feeder)).FirstOrDefault(t => t != null);
            Assert.That(type, Is.Not.Null, "feeder " + feeder + " is not in the suite");
            // Holds only property names, so fields, methods and events of the feeder never satisfy
            // a binding here.
            var members = new HashSet<string>();
            // The try wraps the whole walk, so a failed resolve stops it without losing the levels
            // already added.
            try
            {
                // Walks from the feeder up through its base classes, adding each level's property
                // names, and stops when BaseType is null at the top. If a base lives in an
                // assembly the resolver cannot load, Resolve throws and the catch keeps the names
                // gathered so far. For example, a view model over a suite base over a WPF class
                // contributes the first two levels.
                for (var t = type; t != null; t = t.BaseType?.Resolve())
                    members.UnionWith(t.Properties.Select(p => p.Name));
            }
            catch (AssemblyResolutionException)
            {
                // a WPF base (PresentationFramework is not here): the suite's own members are read
            }
            // Joins the row's relative path, forward slashes included, under <root>/<part>/src,
            // where Root() is the parent of the test directory. A missing file makes ReadAllText
            // throw, so the case errors rather than fails.
            var source = File.ReadAllText(Path.Combine(Root(), part, "src", xaml));
            // Captures three forms into group p, each only up to the first non-word character.
            // {Binding Path=Volume} and {Binding Volume} both give Volume. <Binding Path="Level">
            // gives Level. Any bare Path=Level.Value, as after an ElementName, gives Level, so a
            // dotted path counts through its first segment. A plain {Binding} gives no match.
            // {Binding RelativeSource=...} captures the word RelativeSource itself.
            var paths = Regex.Matches(source, @"\{Binding(?:\s+Path=|\s+)?(?<p>[A-Za-z_]\w*)|<Binding\b[^>]*\bPath=""(?<p>[A-Za-z_]\w*)|\bPath=(?<p>[A-Za-z_]\w*)")
                .Cast<Match>().Select(m => m.Groups["p"].Value);
            // Passes when at least one captured path is among the feeder chain's property names.
            // For example, paths Volume and Title against members {Title} pass on Title. A view
            // whose captured paths all miss those properties fails with the message below.
            Assert.That(paths.Where(members.Contains), Is.Not.Empty, xaml + " binds no member of " + feeder);
        }

        /// <summary>
        /// Accepts a type first by name. The generic arity suffix is cut, so RelayCommand`1 is read
        /// as RelayCommand, which passes because it ends in Command, as ICommand itself does. Other
        /// types are resolved, and their class chain is searched for a directly listed
        /// System.Windows.Input.ICommand.
        /// </summary>
        static bool IsCommand(TypeReference type)
        {
            // Split on the backtick keeps the part before any arity suffix; a non-generic name
            // stays whole.
            var name = type.Name.Split('`')[0];
            if (name == "ICommand" || name.EndsWith("Command")) return true;
            try
            {
                // Each level's own interface list is read, which is why the walk climbs through
                // the base classes. If a type or one of its bases cannot be resolved, the catch
                // returns control and the property is not counted as a command. A plain type such
                // as bool resolves but lists no ICommand, so it also ends here as false.
                for (var t = type.Resolve(); t != null; t = t.BaseType?.Resolve())
                    if (t.Interfaces.Any(i => i.InterfaceType.FullName == "System.Windows.Input.ICommand")) return true;
            }
            catch (AssemblyResolutionException)
            {
            }
            // Reached when neither the name nor any resolvable class in the chain shows ICommand.
            return false;
        }

        /// <summary>
        /// Climbs DeclaringType up to the top-level type: a class C nested in B nested in A gives
        /// A, and a top-level type returns itself. The command test compares these results, so a
        /// whole nest of classes counts as one class.
        /// </summary>
        static TypeDefinition Outermost(TypeDefinition type)
        {
            while (type.DeclaringType != null) type = type.DeclaringType;
            return type;
        }

        /// <summary>
        /// Takes the test run's directory, trims its trailing separators so GetDirectoryName cannot
        /// just return the same folder, and returns the parent. A test directory root/Build.Tests/
        /// becomes root/Build.Tests, whose parent root holds the part folders. Without the trim,
        /// GetDirectoryName would return root/Build.Tests.
        /// </summary>
        static string Root() => Path.GetDirectoryName(Path.GetFullPath(TestContext.CurrentContext.TestDirectory).TrimEnd(Path.DirectorySeparatorChar));

        /// <summary>
        /// Reads &lt;root&gt;/&lt;part&gt;/&lt;part&gt;.csproj and takes the text of the first
        /// &lt;AssemblyName&gt; element, so &lt;AssemblyName&gt;Foo.Bar&lt;/AssemblyName&gt; gives
        /// Foo.Bar. A missing project file makes ReadAllText throw, so the calling test errors
        /// before any assertion runs.
        /// </summary>
        static string AssemblyName(string part) =>
            Regex.Match(File.ReadAllText(Path.Combine(Root(), part, part + ".csproj")), @"<AssemblyName>([^<]+)</AssemblyName>").Groups[1].Value;
    }
}
