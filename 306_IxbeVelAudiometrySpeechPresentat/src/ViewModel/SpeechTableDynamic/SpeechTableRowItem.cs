/*
 * View model for one row of the speech results table. Its constructor copies the display values
 * and colours, and turns the raw intensities into display strings. The row's response decides
 * between showing the intensity levels and the response text, and whether the ambient-noise marker
 * is visible. Every property except StoreIndex raises change notification through ViewModelBase.
 */
namespace IxbeVel.Audiometry.SpeechPresentation.ViewModel.SpeechTableDynamic
{
    using System.Windows.Media;
    using NorsaVel.WpfMvvm;
    using IxbeVel.Audiometry.Interface;
    using IxbeVel.Audiometry.SpeechModel.Interface;
    using System.Windows;

    public class SpeechTableRowItem : ViewModelBase
    {
        public int Index { get { return GetValue<int>("Index"); } set { SetValue("Index", value); } }
        /// <summary>
        /// A plain property with no change notification; it is -1 until a caller assigns a
        /// position.
        /// </summary>
        public int StoreIndex { get; set; }

        public string Curve { get { return GetValue<string>("Curve"); } set { SetValue("Curve", value); } }
        public object UnmaskedSymbol { get { return GetValue<object>("UnmaskedSymbol"); } set { SetValue("UnmaskedSymbol", value); } }
        public object MaskedSymbol { get { return GetValue<object>("MaskedSymbol"); } set { SetValue("MaskedSymbol", value); } }
        public string Ear { get { return GetValue<string>("Ear"); } set { SetValue("Ear", value); } }
        public string Test { get { return GetValue<string>("Test"); } set { SetValue("Test", value); } }
        /// <summary>
        /// A display string rather than a number, because it can also carry response text.
        /// </summary>
        public string Intensity { get { return GetValue<string>("Intensity"); } set { SetValue("Intensity", value); } }
        public string MaskingIntensity { get { return GetValue<string>("MaskingIntensity"); } set { SetValue("MaskingIntensity", value); } }
        public double Score { get { return GetValue<double>("Score"); } set { SetValue("Score", value); } }
        public double AllCorrectScore { get { return GetValue<double>("AllCorrectScore"); } set { SetValue("AllCorrectScore", value); } }
        public double SignalToNoiseRatio { get { return GetValue<double>("SignalToNoiseRatio"); } set { SetValue("SignalToNoiseRatio", value); } }
        public string Transducer { get { return GetValue<string>("Transducer"); } set { SetValue("Transducer", value); } }
        public int? AidedNumber { get { return GetValue<int?>("AidedNumber"); } set { SetValue("AidedNumber", value); } }
        public string Info { get { return GetValue<string>("Info"); } set { SetValue("Info", value); } }
        public Brush ColorBrush { get { return GetValue<Brush>("ColorBrush"); } set { SetValue("ColorBrush", value); } }
        public Brush MaskSymbolColorBrush { get { return GetValue<Brush>("MaskSymbolColorBrush"); } set { SetValue("MaskSymbolColorBrush", value); } }
        public Brush TargetEarSymbolColorBrush { get { return GetValue<Brush>("TargetEarSymbolColorBrush"); } set { SetValue("TargetEarSymbolColorBrush", value); } }
        public Brush MaskedDbValueColorBrush { get { return GetValue<Brush>("MaskedDbValueColorBrush"); } set { SetValue("MaskedDbValueColorBrush", value); } }
        public Brush TargetEarDbValueColorBrush { get { return GetValue<Brush>("TargetEarDbValueColorBrush"); } set { SetValue("TargetEarDbValueColorBrush", value); } }
        public Brush AmbientNoiseStatusColor { get { return GetValue<Brush>("AmbientNoiseStatusColor"); } set { SetValue("AmbientNoiseStatusColor", value); } }
        public Visibility NrIndicator { get { return GetValue<Visibility>("NrIndicator"); } set { SetValue("NrIndicator", value); } }

        /// <summary>
        /// Intensity values arrive as Intensity objects and are stored only as formatted strings;
        /// specialSignalsApplied may be null, which affects the two level flags below.
        /// </summary>
        public SpeechTableRowItem(
            string curve,
            object unmaskedSymbol,
            object maskedSymbol,
            string ear,
            string test,
            Intensity intensity,
            Intensity maskingIntensity,
            double score,
            double correctScore,
            double signalToNoiseRation,
            string transducer,
            int? aidedNumer,
            string info,
            Brush colorBrush,
            Brush targetEarSymbolColorBrush,
            Brush maskSymbolColorBrush,
            Brush targetEarDbValueColorBrush,
            Brush maskedDbValueColorBrush,
            Response response,
            SpecialSignals? specialSignalsApplied,
            Brush ambientNoiseEvaluationColor)
        {            
            Curve = curve;
            UnmaskedSymbol = unmaskedSymbol;
            MaskedSymbol = maskedSymbol;
            Ear = ear;
            Test = test;

            Score = score;
            AllCorrectScore = correctScore;
            SignalToNoiseRatio = signalToNoiseRation;
            Transducer = transducer;
            AidedNumber = aidedNumer;
            Info = info;

            ColorBrush = colorBrush;
            TargetEarSymbolColorBrush = targetEarSymbolColorBrush;
            MaskSymbolColorBrush = maskSymbolColorBrush;
            TargetEarDbValueColorBrush = targetEarDbValueColorBrush;
            MaskedDbValueColorBrush = maskedDbValueColorBrush;
            AmbientNoiseStatusColor = ambientNoiseEvaluationColor;

            // For these two responses the intensity column shows the response's own value text,
            // and the masking column stays empty.
            if (response == Response.NoUnmaskedResponse || response == Response.SoundDephNotReached)
            {
                Intensity = response.GetResponseValue();
                MaskingIntensity = null;
            }
            else
            {
                // The flag is true only when ZeroAdapter was applied; a null specialSignalsApplied
                // gives false.
                Intensity = SpeechPointHelper.GetIntensityLevel(intensity, specialSignalsApplied == SpecialSignals.ZeroAdapter);
                // Here the flag is the opposite case: true for every value, including null, except
                // UnconnectedMaskingTransducer.
                MaskingIntensity = SpeechPointHelper.GetIntensityLevel(
                    maskingIntensity,
                    specialSignalsApplied != SpecialSignals.UnconnectedMaskingTransducer);
            }

            // Hidden rather than Collapsed keeps the indicator's space in the layout, so rows stay
            // aligned whether or not the marker shows.
            NrIndicator = response == Response.AmbientNoiseEvaluation ? Visibility.Visible : Visibility.Hidden;

            // Set last, so any row made by this constructor starts at -1 until its owner assigns a
            // storage position.
            StoreIndex = -1;
        }
    }
}
