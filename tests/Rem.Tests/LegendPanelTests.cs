using System.Drawing;
using System.Linq;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.UI.ComponentTools;
using NUnit.Framework;

namespace Rem.Tests
{
    [TestFixture]
    public class LegendPanelTests
    {
        // The REM legend as 494's Legend builds it: a curve's row shows its SII; clearing the
        // legend empties every row again.
        [Test]
        public void CurveRowShowsItsSiiUntilTheLegendIsCleared()
        {
            var configuration = new Configuration();
            using (var panel = new LegendPanel(TestType.Unaided, 6, configuration.RemViewSettings.CurveColors, Color.LightGray, 40))
            {
                panel.SetSiiText(2, "SII 45 %");
                LegendLine row = panel.Controls.OfType<LegendLine>().Single(l => l.CurveIndex == 2);
                Assert.AreEqual("SII 45 %", row.SiiText);

                panel.ClearLegend();

                Assert.IsTrue(panel.Controls.OfType<LegendLine>().All(l => l.SiiText == string.Empty));
            }
        }

        // Clearing the legend replaces its rows: the panel keeps one row per curve.
        [Test]
        public void ClearingTheLegendKeepsOneRowPerCurve()
        {
            var configuration = new Configuration();
            using (var panel = new LegendPanel(TestType.Unaided, 6, configuration.RemViewSettings.CurveColors, Color.LightGray, 40))
            {
                panel.ClearLegend();
                panel.ClearLegend();

                Assert.AreEqual(6, panel.Controls.OfType<LegendLine>().Count());
            }
        }
    }
}
