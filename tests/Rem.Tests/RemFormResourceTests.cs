using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using BriteMex.Plugin.Rem;
using BriteMex.Plugin.Rem.UI.ConfigurationCalibration;
using BriteMex.Plugin.Rem.UI.Process;
using NUnit.Framework;
using static BriteMex.Plugin.Rem.Types;

namespace Rem.Tests
{
    /// <summary>
    /// The REM dialogs whose layout stands in their .resx (InitializeComponent applies it; with no
    /// .resx built the first lookup threw MissingManifestResourceException), opened as the REM screen
    /// opens them over the plug-in's service: the probe tube calibration (496, with its icon and its
    /// graphs made on the first paint) and the probe-tube monitoring's layout (500, with its image
    /// lists, whose images the form names).
    /// </summary>
    [TestFixture, RequiresSTA]
    public class RemFormResourceTests
    {
        static void Pump(int milliseconds)
        {
            var watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < milliseconds)
                Application.DoEvents();
        }

        static Control Find(Control parent, string name)
        {
            return parent.Controls.Find(name, true).Single();
        }

        [Test]
        public void ProbeTubeCalibrationAndMonitoringDialogsOpen()
        {
            using (var plugin = new RemPlugin())
            {
                var service = LogicSingleton.ServiceInterface;
                // (hidden, not closed: the dialog disposes itself when its handle is destroyed,
                // which Mono's Dispose re-enters without end)
                var calibration = new ProbeTubeCalib(service, service.Storage, service.Configuration,
                    service.ProbeTubeCalibrationNormativeArea.TubeNormativeArea, false);
                calibration.Show();
                Pump(500);
                Assert.AreEqual("Start", Find(calibration, "buttonStart").Text);
                // the colour bar, the reference level and the graph made on the first paint
                Assert.AreEqual(3, Find(calibration, "panel1").Controls.Count);
                calibration.Hide();

                // The monitoring dialog's constructor first lists the sound devices through the
                // Windows audio COM interfaces (ole32), which Mono lacks: its designer code
                // (InitializeComponent, which the constructor runs next) is run on the form here.
                var monitoring = (ProbeTubeMonitoring)FormatterServices.GetUninitializedObject(typeof(ProbeTubeMonitoring));
                typeof(ProbeTubeMonitoring).BaseType.GetConstructor(Type.EmptyTypes).Invoke(monitoring, null);
                typeof(ProbeTubeMonitoring).GetMethod("InitializeComponent", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(monitoring, null);
                Assert.AreEqual(3, ((Button)Find(monitoring, "btnPlay")).ImageList.Images.Count);
                CollectionAssert.AreEqual(new[] { "Left", "Right" }, ((ComboBox)Find(monitoring, "comboBoxEar")).Items);
                monitoring.Dispose();
            }
        }
    }
}
