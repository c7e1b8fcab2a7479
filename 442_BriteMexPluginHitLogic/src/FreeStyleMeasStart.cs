/*
 * Holds the display state of one free-style measurement. The constructor builds its own
 * FreeStyleMeasSetup from the given one, clears the InOptions, HasData, IsRunning and
 * IsControlPanel flags and empties DerivedValue. UpdateDerivedValue sets DerivedValue only for
 * single-tone measurements that have at least one frequency point.
 */
namespace BriteMex.Plugin.Hit.Logic
{
    using System.Linq;

    using BriteMex.Plugin.Hit.Common;
    using BriteMex.Plugin.Hit.Logic.Configuration;
    using BriteMex.Plugin.Hit.Logic.Data;

    public class FreeStyleMeasStart
    {
        public void UpdateDerivedValue(FreeStyleMeasurement meas)
        {
            // For any other test type, or for an empty curve, the previous text is kept.
            if (meas.Setup.HiTestType == HiTestTypes.SingleTone && meas.FrequencyCurve.Count() > 0)
            {
                var thd = Algorithms.FindSingleToneThdPct(meas);
                
                // Formats with one decimal under the invariant culture, so a THD of 1.234 shows as
                // "1.2 %" whatever the user's locale.
                this.DerivedValue = StringResource.THD + " = " + thd.ToString("F1", System.Globalization.CultureInfo.InvariantCulture) + " %";
            }
        }

        public FreeStyleMeasStart(FreeStyleMeasSetup setup)
        {
            this.Setup = new FreeStyleMeasSetup(setup, true, true);
            this.InOptions = false;
            this.HasData = false;
            this.IsRunning = false;
            this.IsControlPanel = false;
            this.DerivedValue = "";
        }

        public string DerivedValue { get; set; }

        public bool InOptions { get; set; }

        public bool HasData { get; set; }

        public bool IsRunning { get; set; }

        public bool IsControlPanel { get; set; }

        public FreeStyleMeasSetup Setup { get; private set; }
    }
}
