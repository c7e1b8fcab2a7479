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

        static readonly string[] AudiometryParts = { };
        static readonly string[][] AudiometryViews =
        {
            new[] { "433_BriteMexPluginAudUI", "AudiometerPanelWpf.xaml", "BriteMex.Plugin.Aud.UI.AudiometerPanelWpfVm" },
        };
        static readonly Dictionary<string, string> AudiometryCommandsLeft = new Dictionary<string, string>();

        static readonly string[] ImmittanceParts = { };
        static readonly string[][] ImmittanceViews = { };
        static readonly Dictionary<string, string> ImmittanceCommandsLeft = new Dictionary<string, string>();

        static readonly string[] OaeParts =
        {
            "343_IxbeVelOaeDpPresentation", "466_BriteMexPluginOaeUIDpCommon", "467_BriteMexPluginOaeUIDpIo", "468_BriteMexPluginOaeUIDpOae",
            "469_BriteMexPluginOaeUIKernelAdapter", "470_BriteMexPluginOaeUISe", "471_BriteMexPluginOaeUITe", "472_BriteMexPluginOaeUITeSeCommon",
            "473_BriteMexPluginOaeUIUiCommon",
        };
        static readonly string[][] OaeViews =
        {
            new[] { "466_BriteMexPluginOaeUIDpCommon", "DpLegendLine.xaml", "BriteMex.Plugin.Oae.UI.DpCommon.DpLegendLineProperties" },
            new[] { "466_BriteMexPluginOaeUIDpCommon", "DpData.xaml", "BriteMex.Plugin.Oae.UI.DpCommon.DpLegendLineProperties" },
            new[] { "466_BriteMexPluginOaeUIDpCommon", "DpMeasurementSettings.xaml", "BriteMex.Plugin.Oae.UI.DpCommon.DpLegendLineProperties" },
            new[] { "466_BriteMexPluginOaeUIDpCommon", "HistoricalDataPanel.xaml", "BriteMex.Plugin.Oae.UI.DpCommon.DpLegendLineProperties" },
            new[] { "472_BriteMexPluginOaeUITeSeCommon", "TeMeasurementSettings.xaml", "BriteMex.Plugin.Oae.UI.TeSeCommon.TeSeLegendLineProperties" },
            new[] { "473_BriteMexPluginOaeUIUiCommon", "ButtonTitleMenuDialog.xaml", "BriteMex.Plugin.Oae.UI.UiCommon.ButtonTitleMenuDialog" },
        };
        static readonly Dictionary<string, string> OaeCommandsLeft = new Dictionary<string, string>();

        static readonly string[] OtherParts =
        {
            "254_BriteMexPluginRemUIParkingSensor", "367_IxbeVelReportBuilderReportBuilde", "438_BriteMexPluginCamWebCamTm",
            "440_BriteMexPluginHitHitFreeStyle", "441_BriteMexPluginHitHitTm", "497_BriteMexPluginRemUIControlPanelC",
            "499_BriteMexPluginRemUIProbeDepthInd", "514_BriteMexPluginSharedVsmUI", "527_BriteMexQuestionnaires",
            "531_BriteMexWpfGraph", "539_NorvoVex", "542_JaltatecBootstrapper",
        };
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
            try
            {
                for (var t = type; t != null; t = t.BaseType?.Resolve())
                    members.UnionWith(t.Properties.Select(p => p.Name));
            }
            catch (AssemblyResolutionException)
            {
                // a WPF base (PresentationFramework is not here): the suite's own members are read
            }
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
