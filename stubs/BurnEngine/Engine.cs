// Stand-in for the Burn installer engine's side of IBootstrapperEngine: variables, formatting, conditions and a log; detect, plan and apply only recorded.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace BurnEngine
{
    public class Engine : IBootstrapperEngine
    {
        private const int S_OK = 0;
        private const int E_MOREDATA = unchecked((int)0x800700EA);
        private const int E_NOTFOUND = unchecked((int)0x80070490);

        public readonly Dictionary<string, object> Variables = new Dictionary<string, object>();
        public readonly List<string> Lines = new List<string>();
        public readonly List<string> Calls = new List<string>();
        public int? ExitCode { get; private set; }

        public BootstrapperApplication Load(ref Command command)
        {
            return (BootstrapperApplication)new BootstrapperApplicationFactory().Create(this, ref command);
        }

        /// <summary>
        /// Always reports no packages, where the Burn engine gives the number of packages in the
        /// bundle.
        /// </summary>
        public void GetPackageCount(out int pcPackages) { pcPackages = 0; }

        public int GetVariableNumeric(string wzVariable, out long pllValue)
        {
            pllValue = 0;
            object value;
            if (!Variables.TryGetValue(wzVariable, out value)) return E_NOTFOUND;
            pllValue = value is long ? (long)value : long.Parse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
            return S_OK;
        }

        public int GetVariableString(string wzVariable, IntPtr wzValue, ref int pcchValue)
        {
            object value;
            if (!Variables.TryGetValue(wzVariable, out value)) return E_NOTFOUND;
            string text = Text(value);
            if (wzValue == IntPtr.Zero || pcchValue <= text.Length)
            {
                pcchValue = text.Length + 1;
                return E_MOREDATA;
            }
            var chars = (text + '\0').ToCharArray();
            Marshal.Copy(chars, 0, wzValue, chars.Length);
            pcchValue = text.Length;
            return S_OK;
        }

        public int GetVariableVersion(string wzVariable, out long pqwValue)
        {
            pqwValue = 0;
            object value;
            if (!Variables.TryGetValue(wzVariable, out value)) return E_NOTFOUND;
            var v = value as Version ?? new Version(Text(value));
            pqwValue = ((long)v.Major << 48) | ((long)Math.Max(v.Minor, 0) << 32) | ((long)Math.Max(v.Build, 0) << 16) | (long)Math.Max(v.Revision, 0);
            return S_OK;
        }

        public int FormatString(string wzIn, StringBuilder wzOut, ref int pcchOut)
        {
            return Return(Format(wzIn), wzOut, ref pcchOut);
        }

        public int EscapeString(string wzIn, StringBuilder wzOut, ref int pcchOut)
        {
            return Return(Regex.Replace(wzIn ?? string.Empty, @"[\[\]{}]", m => "[\\" + m.Value + "]"), wzOut, ref pcchOut);
        }

        public void EvaluateCondition(string wzCondition, out bool pf)
        {
            pf = new Condition(wzCondition ?? string.Empty, this).Evaluate();
        }

        public void Log(LogLevel level, string wzMessage) { Lines.Add(level + ": " + wzMessage); }
        public void SendEmbeddedError(int dwErrorCode, string wzMessage, int dwUIHint, out int pnResult) { pnResult = 0; }
        public void SendEmbeddedProgress(int dwProgressPercentage, int dwOverallProgressPercentage, out int pnResult) { pnResult = 0; }
        /// <summary>
        /// These three setters ignore their arguments, where the Burn engine records the update or
        /// the payload's source.
        /// </summary>
        public void SetUpdate(string wzLocalSource, string wzDownloadSource, long qwSize, UpdateHashType hashType, byte[] rgbHash, int cbHash) { }
        public void SetLocalSource(string wzPackageOrContainerId, string wzPayloadId, string wzPath) { }
        public void SetDownloadSource(string wzPackageOrContainerId, string wzPayloadId, string wzUrl, string wzUser, string wzPassword) { }
        public void SetVariableNumeric(string wzVariable, long llValue) { Variables[wzVariable] = llValue; }
        public void SetVariableString(string wzVariable, IntPtr wzValue) { Variables[wzVariable] = Marshal.PtrToStringUni(wzValue); }
        public void SetVariableVersion(string wzVariable, long qwValue)
        {
            Variables[wzVariable] = new Version((int)(qwValue >> 48 & 0xFFFF), (int)(qwValue >> 32 & 0xFFFF), (int)(qwValue >> 16 & 0xFFFF), (int)(qwValue & 0xFFFF));
        }
        public void CloseSplashScreen() { Calls.Add("CloseSplashScreen"); }
        /// <summary>
        /// Detect, Plan, Elevate and Apply only append their names to Calls. The Burn engine runs
        /// these phases and reports them through the application's events, which never fire here.
        /// </summary>
        public void Detect(IntPtr hwndParent) { Calls.Add("Detect"); }
        public void Plan(LaunchAction action) { Calls.Add("Plan " + action); }
        public int Elevate(IntPtr hwndParent) { Calls.Add("Elevate"); return S_OK; }
        public void Apply(IntPtr hwndParent) { Calls.Add("Apply"); }
        /// <summary>
        /// Only stores the exit code; the Burn engine shuts down with it.
        /// </summary>
        public void Quit(int dwExitCode) { ExitCode = dwExitCode; }
        public void LaunchApprovedExe(IntPtr hwndParent, string wzApprovedExeForElevationId, string wzArguments, int dwWaitForInputIdleTimeout) { Calls.Add("LaunchApprovedExe " + wzApprovedExeForElevationId); }

        /// <summary>
        /// [Name] becomes the variable's value, an unknown name nothing.
        /// </summary>
        public string Format(string text)
        {
            // Only [Name] is replaced here. Escapes such as those EscapeString writes stay as they
            // are, where the Burn engine turns them back into literal characters.
            return Regex.Replace(text ?? string.Empty, @"\[([^\[\]\\]+)\]", m => Variables.TryGetValue(m.Groups[1].Value, out var v) ? Text(v) : string.Empty);
        }

        internal object Value(string name)
        {
            object value;
            return Variables.TryGetValue(name, out value) ? value : null;
        }

        private static string Text(object value)
        {
            return value == null ? string.Empty : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private static int Return(string result, StringBuilder output, ref int capacity)
        {
            if (capacity <= result.Length)
            {
                capacity = result.Length;
                return E_MOREDATA;
            }
            output.Append(result);
            capacity = result.Length;
            return S_OK;
        }
    }
}
