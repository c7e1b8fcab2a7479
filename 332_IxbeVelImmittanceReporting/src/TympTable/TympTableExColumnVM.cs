/*
 * Holds the formatted values of one tympanometry test for a column of the extended tymp table.
 * UpdateValues fills the strings from a test and uses a formatter for pressure, admittance,
 * volume, width and type. ClearValues blanks the strings and makes the line brush transparent.
 * UpdateValues never sets LineBrush, so it is set only by callers or by ClearValues.
 */
using System.Windows.Media;

using NorsaVel.WpfMvvm;
using IxbeVel.Immittance.DataModel.Interface.Tymp;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.Reporting.TympTable
{
    public class TympTableExColumnVM : ViewModelBase
    {
        public void UpdateValues(ITympTest test)
        {
            // Indexed by the numeric value of SweepSpeed: 0 gives "50" and 5 gives "Manual".
            string[] sweepSpeedStrings = { "50", "100", "200", "400", "600", "Manual"};

            // A null test leaves the previous values in place instead of clearing them.
            if (test == null)
            {
                return;
            }
            TympTestFormatter formatter = new TympTestFormatter(test);
            // A zero or negative probe tone frequency is shown as an empty string.
            ProbeToneString = test.ProbeToneFrequency > 0 ? test.ProbeToneFrequency.ToString() : "";
            Ear = test.Ear;
            TppString = formatter.GetTympanicPeakPressure();
            SaString = formatter.GetStaticAdmittance();
            EcvString = formatter.GetEarCanalVolume();
            TwString = formatter.GetTympanicWidth();
            TympTypeString = formatter.GetTympType();
            SweepSpeedString = sweepSpeedStrings[(int)test.SweepSpeed];
        }

        /// <summary>
        /// Blanks every string and the brush, but Ear keeps its last value.
        /// </summary>
        public void ClearValues()
        {
            ProbeToneString = string.Empty;
            TppString = string.Empty;
            SaString = string.Empty;
            EcvString = string.Empty;
            TwString = string.Empty;
            TympTypeString = string.Empty;
            SweepSpeedString = string.Empty;
            LineBrush = Brushes.Transparent;
        }

        public Brush LineBrush {
            get => GetValue<Brush>();
            set => SetValue(value);
        }

        public string ProbeToneString
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        public Ear Ear
        {
            get => GetValue<Ear>();
            set => SetValue(value);
        }

        public string SaString
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        public string TppString
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        public string EcvString
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        public string TwString
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        public string TympTypeString
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        public string SweepSpeedString
        {
            get => GetValue<string>();
            set => SetValue(value);
        }
    }
}
