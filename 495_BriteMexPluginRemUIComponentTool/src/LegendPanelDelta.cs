using System.Drawing;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.Data.Configuration;

namespace BriteMex.Plugin.Rem.UI.ComponentTools {
    /// <summary>
    /// The legend of the delta view: one line per curve pair (the Legend passes half the curve
    /// count and writes each line's difference text).
    /// </summary>
    public class LegendPanelDelta : LegendPanel {
        public LegendPanelDelta(TestType testType, int numberOfLegendLines, ColorCollection curveColors, Color sideColor, int minHeight)
            : base(testType, numberOfLegendLines, curveColors, sideColor, minHeight) {
        }
    }

    /// <summary>The legend of the RECD view (the Legend writes each line's RECD text).</summary>
    public class LegendPanelRecd : LegendPanel {
        public LegendPanelRecd(TestType testType, int numberOfLegendLines, ColorCollection curveColors, Color sideColor, int minHeight)
            : base(testType, numberOfLegendLines, curveColors, sideColor, minHeight) {
        }
    }
}
