/*
 * Adapts the BootstrapperApplication base class to IInstallerEngine: the assembly attribute lets
 * the engine create this class on Load, and each interface member forwards to the base class's
 * Engine or Command. Run does nothing, so no UI or engine work starts on its own, and tests call
 * the members directly.
 */
using System;
using System.IO;
using System.Xml.Linq;
using Jaltatec.Bootstrapper;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

[assembly: BootstrapperApplication(typeof(Installer.Tests.EngineHost))]

namespace Installer.Tests
{
    /// <summary>
    /// The engine side of IInstallerEngine, as BootstrapperCore's factory loads it over the engine
    /// stand-in. ZalriVioBA itself cannot be made under Mono: its constructor names WPF's MessageBox.
    /// </summary>
    public class EngineHost : BootstrapperApplication, IInstallerEngine
    {
        /// <summary>
        /// Test setup assigns this before anything reads ApplicationData.
        /// </summary>
        public string ApplicationDataFile { get; set; }

        protected override void Run()
        {
        }

        Command IInstallerEngine.Command => Command;
        Engine IInstallerEngine.Engine => Engine;
        /// <summary>
        /// This is a plain settable flag, not a value asked of the engine.
        /// </summary>
        public bool IsElevated { get; set; }
        /// <summary>
        /// The file is parsed again on every read, so changes written after load are seen, and an
        /// unset path makes XElement.Load throw.
        /// </summary>
        public XElement ApplicationData => XElement.Load(ApplicationDataFile);
        public string FormatString(string fmtString) => Engine.FormatString(fmtString);
        public bool EvaluateCondition(string fmtString) => Engine.EvaluateCondition(fmtString);
        public string EscapeString(string stringToEscape) => Engine.EscapeString(stringToEscape);
        /// <summary>
        /// Each SetVariable overload writes to the engine's variable collection for its argument
        /// type: numeric, string or version.
        /// </summary>
        public void SetVariable(string variableName, long value) => Engine.NumericVariables[variableName] = value;
        public void SetVariable(string variableName, string value) => Engine.StringVariables[variableName] = value;
        public void SetVariable(string variableName, Version value) => Engine.VersionVariables[variableName] = value;
        public void Detect(IntPtr hwndParent) => Engine.Detect(hwndParent);
        public void Plan(LaunchAction action) => Engine.Plan(action);
        public void Apply(IntPtr hwndParent) => Engine.Apply(hwndParent);
        public int SendEmbeddedProgress(int dwProgressPercentage, int dwOverallProgressPercentage) => Engine.SendEmbeddedProgress(dwProgressPercentage, dwOverallProgressPercentage);
    }
}
