/*
 * Holds the row view model for a level-calibration table and the code-behind of the control that
 * shows such tables. Each row keeps its numbers as observable properties, with NaN meaning no
 * value yet. The Selected and Correction setters together keep the highlight brushes and the
 * nonzero-correction marker in step.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

using NorsaVel.MeasureControls;
using NorsaVel.WpfMvvm;
using IxbeVel.Immittance.Zodiac.Interface;
using IxbeVel.Immittance.Interface;



namespace IxbeVel.Immittance.Zodiac.Presentation.Calibration
{
    internal class LevelEntryVM : ViewModelBase
    {

        // **************************************************************************
        public LevelEntryVM()
        {

            StatusVM = new StatusFieldVM();
            // Every numeric reading starts as NaN, so the row shows no value until the owning view
            // model fills it from the read model.
            RETSPL = double.NaN;
            TargetSPL = double.NaN;

            Sensitivity_dB1V = double.NaN;
            Correction = double.NaN;
            FinalReading = double.NaN;
            FrequencyReading = double.NaN;

            // Runs after Correction is already NaN, so the setter paints the unselected brushes
            // and leaves IndicateCorrectionNonZero false.
            Selected = false;
            MicCorr = double.NaN;

            // The played marker starts as NotMeasured; LevelsCalibrationVM later switches it with
            // SetDoneOrNotMeasured.
            PlayedVM = new CalStatusVM() { Status = Interface.Calibration.Model.CalStatusEnum.NotMeasured };
        }

        public CalStatusVM PlayedVM { get; private set; }

        public string Signal { get { return GetValue<string>("Signal"); } set { SetValue("Signal", value); } }
        public double TargetSPL { get { return GetValue<double>("TargetSPL"); } set { SetValue("TargetSPL", value); } }
        public double RETSPL { get { return GetValue<double>("RETSPL"); } set { SetValue("RETSPL", value); } }
        public double MicCorr { get { return GetValue<double>("MicCorr"); } set { SetValue("MicCorr", value); } }
        public bool Selected
        {
            get
            {
                return GetValue<bool>("Selected");
            }
            set
            {
                SetValue("Selected", value);
                Background = Selected ? SystemColors.HighlightBrush : Brushes.White;
                Foreground = Selected ? SystemColors.HighlightTextBrush : Brushes.Black;
                // While the row is selected the nonzero-correction marker is hidden; on deselect
                // it is recomputed, e.g. Correction 1.5 gives true while 0 or NaN gives false.
                if (value)
                    IndicateCorrectionNonZero = false;
                else
                    IndicateCorrectionNonZero = !(double.IsNaN(Correction) || (Correction == 0));
            }
        }
        public Brush Foreground { get { return GetValue<Brush>("Foreground"); } private set { SetValue("Foreground", value); } }
        public Brush Background { get { return GetValue<Brush>("Background"); } private set { SetValue("Background", value); } }
        public bool IndicateCorrectionNonZero { get { return GetValue<bool>("IndicateCorrectionNonZero"); } private set { SetValue("IndicateCorrectionNonZero", value); } }

        //**********************************************************
        public StatusFieldVM StatusVM { get; private set; }
        /// <summary>
        /// Reads and writes through to the StatusFieldVM exposed as StatusVM rather than storing a
        /// value of its own.
        /// </summary>
        public StatusFieldEnum Status { get { return StatusVM.Status; } set { StatusVM.Status = value; } }
        public double Correction
        {
            get { return GetValue<double>("Correction"); }
            set
            {
                SetValue("Correction", value);
                // Only an unselected row updates the marker here; a selected row gets it
                // recomputed from Correction when Selected turns false.
                if (!Selected)
                    IndicateCorrectionNonZero = !(double.IsNaN(Correction) || (Correction == 0));
            }
        }
        public double FinalReading { get { return GetValue<double>("FinalReading"); } set { SetValue("FinalReading", value); } }
        public double FrequencyReading { get { return GetValue<double>("FrequencyReading"); } set { SetValue("FrequencyReading", value); } }

        public double Sensitivity_dB1V { get { return GetValue<double>("Sensitivity_dB1V"); } set { SetValue("Sensitivity_dB1V", value); } }

    }

    /// <summary>
    /// Interaction logic for LevelAdjust.xaml
    /// </summary>
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public partial class LevelAdjust : MeasureControl
    {
        public LevelAdjust()
        {
            InitializeComponent();
        }

        
    }


}
