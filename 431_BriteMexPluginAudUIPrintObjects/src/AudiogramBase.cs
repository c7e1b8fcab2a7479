/*
 * Prints a tone audiogram for one ear or both onto a paint surface. Report attributes arrive
 * through SetValue, which first resets the overlay flags, the frequency range and the historic
 * switch, then applies each named, non-empty value. On paint, DrawGraph builds a fresh ToneData
 * and graph. It passes them the overlay selection, the BSA switch, optionally the full action
 * history, and the current audiogram. It then fixes the frequency range, enlarges the tick-mark
 * fonts, renders through the base class and disposes both objects. The overlay selection and the
 * frequency range fields are the state shared by attribute parsing, subclasses and drawing.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using iPlugin = BriteMex.Plugin;

namespace BriteMex.Plugin.Aud.UI.PrintObjects
{
    [TypeDescriptionProvider(typeof(AbstractControlDescriptionProvider<AudiogramBase, Control>))]
    public class AudiogramBase : GraphBase, IToneAudiogramPrint
    {
        /// <summary>
        /// When true, DrawGraph hands every action in Data to the graph, not only the current
        /// audiogram.
        /// </summary>
        private bool showHistoric;
        /// <summary>
        /// Becomes true on any assignment to FrequencyRange, including the reset in SetValue and
        /// the subclass constructors. Once it is true, the automatic range from GetFrequencyRange
        /// is no longer used.
        /// </summary>
        private bool forcedFrequencyRange = false;
        private IOverLaySelectionEx overlaySelection = new ReportOverLaySelection();
        /// <summary>
        /// This starting value is only what the getter returns until FrequencyRange is assigned; it
        /// does not decide the drawn range while forcedFrequencyRange is false.
        /// </summary>
        private FrequencyRange myFrequencyRange = FrequencyRange.F250F12K;

        public AudiogramBase(iPlugin.EarStates selectedEar)
        {
            SelectedEar = selectedEar;
        }

        public AudiogramBase()
        {

        }

        protected override Padding GetPadding()
        {
            // Unset paddings default to 20 left, 5 right, 5 top and 15 bottom, and are written
            // back so later calls see the same values. Padding takes left, top, right, bottom in
            // that order.
            if (PadLeft == null) PadLeft = 20;
            if (PadRight == null) PadRight = 5;
            if (PadTop == null) PadTop = 5;
            if (PadBottom == null) PadBottom = 15;
            return new Padding(PadLeft.Value, PadTop.Value, PadRight.Value, PadBottom.Value);
        }

        protected override void DrawGraph(PaintEventArgs e)
        {
            var toneData = GetToneData(e);
            var toneAudiogram = toneData.AudiogramGraph;
            var graph = toneAudiogram as AudiogramGraphOverlays;
            // Overlays are refreshed from OverlaySelection on every paint, so changes made after
            // SetValue still show on the next print.
            graph.PrintInProgress = true;
            graph.UpdateReportOverlays(OverlaySelection);
            // BSA mode follows the localization setting only when both configuration and
            // localization are present; otherwise ToneData keeps its own value.
            if (PluginConfiguration != null && PluginConfiguration.Localization != null)
                toneData.BsaMode = PluginConfiguration.Localization.EnableBSA;
            if (showHistoric)
                toneData.AllActions = Data.ToArray();
            toneData.CurrentAudiograms = GetAudiogram();
            var g = toneData.AudiogramGraph;

            // Subclass settings run before the range is chosen, so an override that assigns
            // FrequencyRange, as the C1 classes do, wins over any attribute.
            InitializeGraphSettings(g);

            // A forced range wins; otherwise the range is derived from the measured frequencies,
            // so a curve point at 10000 Hz gives F250F12K.
            if (forcedFrequencyRange)
            {
                g.FrequencyRange = myFrequencyRange;
            }
            else
            {
                g.FrequencyRange = GetFrequencyRange(toneData);
            }

            // The tick-mark font is 1.5 times the X axis font size, in the tick-mark font family;
            // for example 8 pt becomes 12 pt, and both axes share it.
            var fonts = new System.Drawing.Font(g.XAxis.TickMarks.Font.FontFamily, (float)(g.XAxis.Font.Size * 1.5));

            g.XAxis.TickMarks.Font = fonts;
            g.YAxis.TickMarks.Font = fonts;


            IPrintable toneAudiogramPrint = g;
            DrawToBitmap(e, toneAudiogramPrint, 8, -2);
            // Graph and tone data are disposed right after rendering, so each paint builds new
            // ones and nothing carries over between prints.
            g.Dispose();
            toneData.Dispose();
            
        }

        /// <summary>
        /// Virtual so a subclass can pick another audiogram from Data; the default asks
        /// ServiceUtil.
        /// </summary>
        protected virtual IAudioMeasurement GetAudiogram()
        {
            return ServiceUtil.GetAudiogramFrom(Data);
        }

        protected override void SetValue(string[,] attributes)
        {
            base.SetValue(attributes);
            // The reset runs after the base has read its attributes and before this loop. Every
            // overlay flag not named here therefore ends up false, and the range becomes a forced
            // F250F8K, undoing presets made in subclass constructors.
            ResetValues();
            for (int ix = 0; ix < attributes.GetLength(0); ix++)
            {
                // Rows are name/value pairs in columns 0 and 1. An empty value keeps the reset
                // default, and unknown names fall through the switch unused.
                string value = attributes[ix, 1];
                if (value != string.Empty)
                {
                    switch (attributes[ix, 0])
                    {
                        case "NormalAudiogram":
                            OverlaySelection.NormalAudiogram = Utility.GetBoolean(value);
                            break;
                        case "Pictures":
                            OverlaySelection.Pictures = Utility.GetBoolean(value);
                            break;
                        case "Severity":
                            OverlaySelection.Severity = Utility.GetBoolean(value);
                            break;
                        case "SpeechBanana":
                            OverlaySelection.SpeechBanana = Utility.GetBoolean(value);
                            break;
                        case "SpeechLetters":
                            OverlaySelection.SpeechLetters = Utility.GetBoolean(value);
                            break;
                        case "UnheardArea":
                            OverlaySelection.UnheardArea = Utility.GetBoolean(value);
                            break;
                        case "SeverityReport":
                            OverlaySelection.SeverityReport = Utility.GetBoolean(value);
                            break;
                        case "FrequencyRange":
                            // Names match ignoring case; an unknown name makes Enum.Parse throw
                            // ArgumentException out of SetValue.
                            FrequencyRange = Utility.GetEnum<FrequencyRange>(value);
                            break;
                        case "ShowHistoric":
                            ShowHistoric = Utility.GetBoolean(value);
                            break;
                    }

                }
            }
        }

        public override string OptionsType
        {
            get { return "BriteMex.Plugin.Aud.ToneAudiogram"; }
        }

        public IToneViewOptions GetToneViewOptions()
        {
            // Returns ViewOptions only when it is a ToneViewOptions, otherwise null.
            if (ViewOptions is ToneViewOptions)
                return ViewOptions as IToneViewOptions;
            return null;
        }

        public FrequencyRange FrequencyRange
        {
            set
            {
                myFrequencyRange = value;
                forcedFrequencyRange = true;
            }
            get { return myFrequencyRange; }
        }

        public bool ShowHistoric
        {
            set
            {
                showHistoric = value;
            }
            get { return showHistoric; }
        }

        public IOverLaySelectionEx OverlaySelection
        {
            get { return overlaySelection; }
            set { overlaySelection = value; }
        }

        private void ResetValues()
        {
            OverlaySelection.NormalAudiogram = false;
            OverlaySelection.Pictures = false;
            OverlaySelection.Severity = false;
            OverlaySelection.SpeechBanana = false;
            OverlaySelection.SpeechLetters = false;
            OverlaySelection.UnheardArea = false;
            OverlaySelection.SeverityReport = false;
            FrequencyRange = FrequencyRange.F250F8K;
            ShowHistoric = false;
        }

        /// <summary>
        /// Starts at F250F8K and returns F250F12K if any Freq1 or Freq2 of a curve point is above
        /// 8000 Hz. Audiograms whose first signal output is SoNone are skipped, and a null list
        /// gives F250F8K. Example: points at 4000 and 10000 Hz give F250F12K; points up to 8000 Hz
        /// give F250F8K.
        /// </summary>
        private FrequencyRange GetFrequencyRange(ToneData toneData)
        {
            FrequencyRange fr = FrequencyRange.F250F8K;
            if (toneData.ToneAudiograms == null) return fr;
            foreach (var toneAudiogram in toneData.ToneAudiograms)
            {
                if (toneAudiogram.MeasCond.SignalOutput1 == BriteMex.Data.Audiogram.AudCommon.TSignalOutput.SoNone) continue;
                foreach (var t in toneAudiogram.Curve)
                {
                    if ((t.Freq1 > 8000) && fr != FrequencyRange.F250F16K)
                    {
                        fr = FrequencyRange.F250F12K;
                    }
                    if (t.Freq1 > 16000)
                    {
                        fr = FrequencyRange.F250F12K;
                    }
                    if ((t.Freq2 > 8000) && fr != FrequencyRange.F250F16K)
                    {
                        fr = FrequencyRange.F250F12K;
                    }
                    if (t.Freq2 > 16000)
                    {
                        fr = FrequencyRange.F250F12K;
                    }
                }
            }
            return fr;
        }

        private ToneData GetToneData(PaintEventArgs e)
        {
            IToneViewOptions gToneViewOptions = GetOptions<ToneViewOptions>();
            // Needs PluginConfiguration to be set, because its SymbolSelection picks the symbol
            // provider.
            ToneSymbolProvider symbolProvider = ToneSymbolProvider.Create(PluginConfiguration.SymbolSelection);
            var toneData = new ToneData(SelectedEar, symbolProvider, ProcessBase.LanguageSpecificSettings, gToneViewOptions, null, null, null, null)
            {
                CurrentReportOverlaySelection = OverlaySelection,
                
            };
            // The graph takes the clip rectangle's size; the range set just below is replaced
            // again in DrawGraph.
            toneData.AudiogramGraph.Size = e.ClipRectangle.Size;
            toneData.AudiogramGraph.FrequencyRange = FrequencyRange;
            return toneData;
        }
    }

}
