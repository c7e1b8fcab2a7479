namespace BriteMex.Plugin.Aud.UI
{
    using BriteMex.Data.Audiogram.Aud200_5;
    using BriteMex.Plugin.Aud.Data.Configuration;
    using BriteMex.Plugin.Aud.Logic;

    /// <summary>
    /// The tone view without a screen, which 431's printed audiograms use: one graph for both ears
    /// (as the combined view) that the printout sizes and paints itself. Compare curves get dash
    /// patterns here (ToneView tests for this type), because a printout may have no colours.
    /// </summary>
    public class ToneData : ToneView
    {
        private AudiogramGraphOverlays _audiogramGraph;
        private IOverLaySelectionEx _currentReportOverlaySelection;

        public ToneData(EarStates selectedEar, IToneSymbolProvider symbolProvider, ILanguageSpecificSettings languageSpecificSettings,
                        IToneViewOptions options, IGeneralMeasurementSettings generalMeasurementSettings, IToneMeasurementSettings measSetings,
                        IAudioDevice audiometer, IToneTestModality testModality)
            // the printout hands no measurement settings: the default ones (unaided) pick its curves
            : base(symbolProvider, null, options, generalMeasurementSettings, measSetings ?? new ToneMeasurementSettings(), audiometer, testModality, true, null)
        {
            _audiogramGraph = new AudiogramGraphOverlays(languageSpecificSettings);
            _audiogramGraph.SymbolHeight = SymbolHeight;
            SelectedEar = selectedEar;
        }

        /// <summary>The graph the printout sizes, sets up and paints.</summary>
        public AudiogramGraph AudiogramGraph
        {
            get { return _audiogramGraph; }
        }

        /// <summary>The overlays of the report; setting it shows them on the graph.</summary>
        public IOverLaySelectionEx CurrentReportOverlaySelection
        {
            get { return _currentReportOverlaySelection; }
            set
            {
                _currentReportOverlaySelection = value;
                if (value != null)
                    _audiogramGraph.UpdateReportOverlays(value);
            }
        }

        /// <summary>Both ears are drawn in the one graph.</summary>
        public override AudiogramGraph GetGraph(EarStates side)
        {
            return _audiogramGraph;
        }

        internal override void UpdateShape(ToneShape shape, EarStates? ear)
        {
            ToneView.UpdateShape(shape, _audiogramGraph.Shapes);
        }

        public override void ClearAudiogram()
        {
            ClearGraph(_audiogramGraph.Shapes);
        }

        protected override void UpdateUnusableArea(IToneAudiogram leftHtl, IToneAudiogram rightHtl,
             IToneAudiogram leftUcl, IToneAudiogram rightUcl)
        {
            _audiogramGraph.UpdateUnusableArea(leftHtl, rightHtl, leftUcl, rightUcl);
        }

        /// <summary>The printout may have disposed the graph already, once it has painted it.</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && _audiogramGraph != null && !_audiogramGraph.IsDisposed)
            {
                _audiogramGraph.Dispose();
                _audiogramGraph = null;
            }
            base.Dispose(disposing);
        }
    }
}
