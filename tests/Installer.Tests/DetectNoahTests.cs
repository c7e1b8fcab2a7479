/*
 * Runs DetectNoahCustomAction against an in-memory PropertyTable session and checks the property
 * it writes: "true" when the NOAH3Support registration key exists under ClassesRoot, "false"
 * otherwise. A PackageId, when set, is prefixed in upper case to the property name, so "OTObase"
 * gives OTOBASEIS_NOAH_INSTALLED. TearDown deletes the key so every test starts unregistered.
 */
using System;
using System.Collections.Generic;
using Jaltatec.Installer;
using Microsoft.Deployment.WindowsInstaller;
using Microsoft.Win32;
using NUnit.Framework;

namespace Installer.Tests
{
    /// <summary>
    /// Runs the DetectNoah custom action as the installer engine does: through ICustomActionSession
    /// over a property table, with the Noah host registered or not.
    /// </summary>
    [TestFixture]
    public class DetectNoahTests
    {
        /// <summary>
        /// The installer engine's part: a property table and a log.
        /// </summary>
        class PropertyTable : ICustomActionSession
        {
            /// <summary>
            /// The action writes through the indexer into this dictionary, and tests read it back
            /// the same way.
            /// </summary>
            public readonly Dictionary<string, string> Properties = new Dictionary<string, string>();
            public readonly List<string> Lines = new List<string>();

            public void Log(string msg) => Lines.Add(msg);
            public void Log(string format, params object[] args) => Lines.Add(string.Format(format, args));
            /// <summary>
            /// The one-argument overload throws, so a test fails if the action relies on it; the
            /// two-argument overload returns the default, and Format returns its input unchanged.
            /// </summary>
            public bool EvaluateCondition(string condition) => throw new NotSupportedException(condition);
            public bool EvaluateCondition(string condition, bool defaultValue) => defaultValue;
            public string Format(string format) => format;

            public string this[string property]
            {
                // An unset property reads as an empty string rather than throwing, as a Windows
                // Installer session does.
                get => Properties.TryGetValue(property, out var value) ? value : string.Empty;
                set => Properties[property] = value;
            }
        }

        [TearDown]
        public void UnregisterNoah()
        {
            if (Registry.ClassesRoot.OpenSubKey(NOAH3Support.RegistrationKey) != null)
            {
                Registry.ClassesRoot.DeleteSubKeyTree(NOAH3Support.RegistrationKey);
            }
        }

        [Test]
        public void DetectNoahSetsThePackagePropertyAsTheNoahHostAnswers()
        {
            Registry.ClassesRoot.CreateSubKey(NOAH3Support.RegistrationKey).Close();
            var session = new PropertyTable();

            var result = new DetectNoahCustomAction { PackageId = "OTObase" }.Execute(session);

            Assert.AreEqual(ActionResult.Success, result);
            Assert.AreEqual("true", session["OTOBASEIS_NOAH_INSTALLED"]);
            CollectionAssert.Contains(session.Lines, "DetectNoah found NOAH3Support");
        }

        [Test]
        public void WithoutTheNoahHostThePropertyIsFalse()
        {
            var session = new PropertyTable();

            // Without a PackageId the property name gets no prefix.
            new DetectNoahCustomAction().Execute(session);

            Assert.AreEqual("false", session["IS_NOAH_INSTALLED"]);
            Assert.IsFalse(DetectNoahCustomAction.IsNoahSystemAvailable());
        }
    }
}
