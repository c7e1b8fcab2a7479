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
