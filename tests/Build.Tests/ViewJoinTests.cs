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
        static readonly string[][] AudiometryViews =
        {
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
        static readonly Dictionary<string, string> AudiometryCommandsLeft = new Dictionary<string, string>
        {
            // the Dragonfly panels' one-button cycles: the layout has no single button for them (the panels show every
            // choice as its own button, IsCurveSelectionSingleButton and IsStimulusSignalSingleButton are always false)
            ["ControlPanelDragonflyVm.ToggleCurveSelectionToneCommand"] = "the tone panel has no single curve button (its curves are the three radio buttons)",
            ["ControlPanelDragonflyVm.ToggleStimulusSignalCommand"] = "no single signal button in the Dragonfly layout (each signal is its own button)",
            ["ControlPanelDragonflyVm.ToggleMaskingTransducerCommand"] = "no single masking-transducer button in the Dragonfly layout (the masking menu sets it)",
            ["ControlPanelDragonflyVm.ToggleStimulusTransducerCommand"] = "its cycle (StimulusTransducerCalculator.GetNextEnumValue) throws for insert and bone; each transducer button and bullet sets its own",
            ["ControlPanelDragonflyVm.SetSnrCommand"] = "takes a double spinner's ValueChanged args through an event-to-command binding; the tree has neither, and the speech layout no SNR field",

            // combo boxes and level knobs whose events carry the value
            ["SpeechStimChannelSettingsVm.SoundSourceCommand"] = "raised by its combo box's SelectionChanged with the selected item: an event-to-command binding (System.Windows.Interactivity), which 433 does not reference",
            ["TestInputControlVm.TestInputCommand"] = "raised by its combo box's SelectionChanged with the selected item: an event-to-command binding (System.Windows.Interactivity), which 433 does not reference",
            ["StimulusControlVm.UclOffsetCommand"] = "raised by its combo box's SelectionChanged with the selected item: an event-to-command binding (System.Windows.Interactivity), which 433 does not reference",
            ["StimulusControlVm.AidedConditionCommand"] = "raised by its combo box's SelectionChanged with the selected item: an event-to-command binding (System.Windows.Interactivity), which 433 does not reference",
            ["TestOptionsManualVmBase.SelectionChangedCommand"] = "raised by its combo box's SelectionChanged with the selected item: an event-to-command binding (System.Windows.Interactivity), which 433 does not reference",
            ["SpeechTestOptionsT1Vm.AidedConditionCommand"] = "takes the SelectionChangedEventArgs of its combo box: an event-to-command binding that passes event args, which 433 does not reference",
            ["SpeakersSettingsVm.SaveAsChangedCommand"] = "takes the SelectionChangedEventArgs of its combo box: an event-to-command binding that passes event args, which 433 does not reference",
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

        static readonly string[] ImmittanceParts = { };
        static readonly string[][] ImmittanceViews = { };
        static readonly Dictionary<string, string> ImmittanceCommandsLeft = new Dictionary<string, string>();

        static readonly string[] OaeParts = { };
        static readonly string[][] OaeViews =
        {
            new[] { "466_BriteMexPluginOaeUIDpCommon", "DpLegendLine.xaml", "BriteMex.Plugin.Oae.UI.DpCommon.DpLegendLineProperties" },
        };
        static readonly Dictionary<string, string> OaeCommandsLeft = new Dictionary<string, string>();

        static readonly string[] OtherParts = { };
        static readonly string[][] OtherViews = { };
        static readonly Dictionary<string, string> OtherCommandsLeft = new Dictionary<string, string>();

        // ---- the checks ----

        static IEnumerable<TestCaseData> Areas()
        {
            yield return new TestCaseData(AudiometryParts, AudiometryCommandsLeft).SetName("Audiometry");
            yield return new TestCaseData(ImmittanceParts, ImmittanceCommandsLeft).SetName("Immittance");
            yield return new TestCaseData(OaeParts, OaeCommandsLeft).SetName("Oae");
            yield return new TestCaseData(OtherParts, OtherCommandsLeft).SetName("Other");
        }

        static IEnumerable<TestCaseData> Views() =>
            new[] { AudiometryViews, ImmittanceViews, OaeViews, OtherViews }.SelectMany(v => v)
                .Select(v => new TestCaseData(v[0], v[1], v[2]).SetName(v[0].Substring(0, 3) + " " + v[1]));

        [TestCaseSource(nameof(Areas))]
        public void EveryCommandIsRaisedByAViewOrReadByCode(string[] parts, Dictionary<string, string> left)
        {
            var suite = ResourceJoinTests.Suite.Read();
            var unraised = new List<string>();
            foreach (var part in parts)
            {
                var asm = suite.Assembly(AssemblyName(part));
                Assert.That(asm, Is.Not.Null, part + " is not built");
                foreach (var type in asm.MainModule.GetTypes())
                {
                    foreach (var command in type.Properties.Where(p => p.GetMethod != null && IsCommand(p.PropertyType)))
                    {
                        var name = type.Name + "." + command.Name;
                        if (left.ContainsKey(name) || suite.BamlWords.Contains(command.Name)) continue;
                        if (suite.Callers(command.GetMethod).Any(m => Outermost(m.DeclaringType) != Outermost(type))) continue;
                        unraised.Add(part + ": " + name);
                    }
                }
            }
            Assert.That(unraised, Is.Empty, "Commands no compiled view names and no other class reads:\n" + string.Join("\n", unraised));
        }

        [TestCaseSource(nameof(Views))]
        public void EachViewIsCompiledAndBindsItsFeeder(string part, string xaml, string feeder)
        {
            var suite = ResourceJoinTests.Suite.Read();
            var asmName = AssemblyName(part);
            Assert.That(suite.HasComponent(asmName, xaml), Is.True, xaml + " is not compiled into " + asmName);
            var type = suite.Assemblies.Select(a => a.MainModule.GetType(feeder)).FirstOrDefault(t => t != null);
            Assert.That(type, Is.Not.Null, "feeder " + feeder + " is not in the suite");
            var members = new HashSet<string>();
            for (var t = type; t != null; t = t.BaseType?.Resolve())
                members.UnionWith(t.Properties.Select(p => p.Name));
            var source = File.ReadAllText(Path.Combine(Root(), part, "src", xaml));
            var paths = Regex.Matches(source, @"\{Binding(?:\s+Path=|\s+)?(?<p>[A-Za-z_]\w*)|<Binding\b[^>]*\bPath=""(?<p>[A-Za-z_]\w*)|\bPath=(?<p>[A-Za-z_]\w*)")
                .Cast<Match>().Select(m => m.Groups["p"].Value);
            Assert.That(paths.Where(members.Contains), Is.Not.Empty, xaml + " binds no member of " + feeder);
        }

        static bool IsCommand(TypeReference type)
        {
            var name = type.Name.Split('`')[0];
            if (name == "ICommand" || name.EndsWith("Command")) return true;
            try
            {
                for (var t = type.Resolve(); t != null; t = t.BaseType?.Resolve())
                    if (t.Interfaces.Any(i => i.InterfaceType.FullName == "System.Windows.Input.ICommand")) return true;
            }
            catch (AssemblyResolutionException)
            {
            }
            return false;
        }

        static TypeDefinition Outermost(TypeDefinition type)
        {
            while (type.DeclaringType != null) type = type.DeclaringType;
            return type;
        }

        static string Root() => Path.GetDirectoryName(Path.GetFullPath(TestContext.CurrentContext.TestDirectory).TrimEnd(Path.DirectorySeparatorChar));

        static string AssemblyName(string part) =>
            Regex.Match(File.ReadAllText(Path.Combine(Root(), part, part + ".csproj")), @"<AssemblyName>([^<]+)</AssemblyName>").Groups[1].Value;
    }
}
