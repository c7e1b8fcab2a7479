/*
 * Prints a speech audiogram by building a WPF speech graph, rendering it to a bitmap, and drawing
 * that bitmap centred on the WinForms paint surface. CreateWpfSpeechGraph sets fonts, margins and
 * a fixed value range and registers a SpeechUpdater. It then optionally adds up to two norm curves
 * with a ruler and feeds in the speech measurements, filtered by aided condition, view and ear.
 * SetValue fills AidedCondition, AddNormCurve and View from the print attributes, and DrawGraph
 * reads them when it draws.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.Graph;
using BriteMex.Plugin.Aud.UI.Speech;
using BriteMex.Plugin.Aud.UILibrary;
using BriteMex.Plugin.Aud.UILibrary.Graph;
using BriteMex.GuiTools.WpfGraphs;

namespace BriteMex.Plugin.Aud.UI.PrintObjects
{
    public class SpeechGraphBase : GraphBase, ISpeechPrint
    {
        #region private member

        /// <summary>
        /// Aiding condition a measurement must match unless View is All.
        /// </summary>
        private AidedCondition aidedCondition;
        /// <summary>
        /// When set, and the speech view options have ShowNormDataRuler on, norm curves and a ruler
        /// are added.
        /// </summary>
        private bool addNormCurve;
        protected bool includeAllCondtions = false;

        /// <summary>
        /// Kept so the norm-curve offset can be set after the norm data is loaded.
        /// </summary>
        private SpeechUpdater graphUpdater;

        #endregion
        #region protected

        /// <summary>
        /// Creates and prepares a WpfSpeechGraph, ready for drawing on WinForms
        /// </summary>
        protected WpfSpeechGraph CreateWpfSpeechGraph( int fontSize, System.Windows.Media.FontFamily fontFamily,
            double? y2Offset = null, string y2Unit = "", Dictionary<double, object> ySecTicks = null )
        {
            var wpfSpeechGraph = new WpfSpeechGraph()
            {
                FontFamily = fontFamily,
                FontSize = fontSize,
                AxisFontSize = fontSize,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
                Background = System.Windows.Media.Brushes.White,
                // <= this is to avoid a bug when creating bitmap images from wpfGraph; white canvas with gradient background and semitransparent forground layers gain grah colours..
                GradientVisible = false      
             };


            // The unit and tick labels are applied only when an offset is given; otherwise they
            // are ignored.
            if( y2Offset.HasValue){
                wpfSpeechGraph.SetY2SpecialValues(y2Offset, y2Unit, ySecTicks);
            }
            wpfSpeechGraph.XUnitLabel.FontSize = fontSize;
            wpfSpeechGraph.YUnitLabel.FontSize = fontSize;
            wpfSpeechGraph.XUnitLabel.Margin = new Thickness( 0,0,0, -2);
            wpfSpeechGraph.YUnitLabel.Margin = new Thickness(0,5,0,0);

            // Adjust the marging around the graph axis since wpfSpeakch does not handle things very well by itself:
            Thickness margin = wpfSpeechGraph.WpfGraph.AxisThickness;
            wpfSpeechGraph.WpfGraph.AxisThickness = new Thickness( margin.Left, margin.Top - 3, margin.Right,
                                                                   margin.Bottom-10 );


            // Speech uses a somewhat different value rect (spl values for the y-axis is 'signed'):
            wpfSpeechGraph.ValueRect = new Doublelist()
            {
                -10, 0,
                120, 100
            };

            double focusRelativeSize = GeneralViewOptions.Instance.RelativeSymbolSize;
            // The symbol size is derived from the relative size in the general view options.
            wpfSpeechGraph.SymbolSize = SpeechGraphHelper.CalcAbsoluteSymbolSize(focusRelativeSize);

            // get ready to adjust for setting changes.

            graphUpdater = SpeechUpdater.SetAsTheUpdaterFor(wpfSpeechGraph, fontSize);

            // adjust for the normal curve and ruler:
            if (addNormCurve && ViewOptions is ISpeechViewOptions && (ViewOptions as ISpeechViewOptions).ShowNormDataRuler)
            {
                // The graph's existing norm series are cleared, so only the curves loaded below
                // are shown.
                var graph = wpfSpeechGraph;
                graph.NormCurveShape.GraphDataSeries.Clear();

                SpeechNormData norm1, norm2;

                if (ViewOptions is ISpeechViewOptions)
                {
                    
                    var svo = ViewOptions as ISpeechViewOptions;
                    // Both norm datasets are loaded from the curve identifiers held in the speech
                    // view options.
                    norm1 = SpeechNormData.Load(svo.NormDataCurve1);
                    norm2 = SpeechNormData.Load(svo.NormDataCurve2);                    
                }
                else
                {
                    norm1 = SpeechNormData.Load(SpeechViewOptions.Instance.NormDataCurve1);
                    norm2 = SpeechNormData.Load(SpeechViewOptions.Instance.NormDataCurve2);
                }

                // Both curves go into the same series list; each result says whether that curve
                // was added.
                bool added1 = SpeechGraphHelper.AddNormCurve(norm1,
                                                  graph.NormCurveShape.GraphDataSeries);
                bool added2 = SpeechGraphHelper.AddNormCurve(norm2,
                                                  graph.NormCurveShape.GraphDataSeries);

                // Only one ruler is drawn: curve 1 wins if it was added, otherwise curve 2; if
                // neither was added, there is no ruler and the updater offset stays unchanged.
                graph.SpeechHorisontalRulerShape.Series.Clear();
                if (added1)
                {

                    SpeechGraphHelper.AddRuler(norm1,
                                               graph.SpeechHorisontalRulerShape.Series,
                                               fontSize, fontFamily);
                    // set the offset for the norm curve:
                    graphUpdater.NormCurveOffsetdB = SpeechGraphHelper.findX50Pcnt(norm1) / 10; // dB steps are in steps of 10
                }
                
                else if (added2)
                {

                    SpeechGraphHelper.AddRuler(norm2,
                                               graph.SpeechHorisontalRulerShape.Series,
                                               fontSize, fontFamily);

                    graphUpdater.NormCurveOffsetdB = SpeechGraphHelper.findX50Pcnt(norm2) / 10; // dB steps are in steps of 10

                }
            }

            // And finally add the actual data points
            var audiogram = Logic.ServiceUtil.GetAudiogramFrom(this.Data);
            // With no audiogram or no speech measurements, the graph is returned without data
            // points.
            if (audiogram != null)
            {
                if (audiogram.Speech.SpeechMeasurements != null)
                {
                    var selectedSymbols = new List<ISpeechMeasurement>();
                    foreach (ISpeechMeasurement sm in audiogram.Speech.SpeechMeasurements)
                    {
                        // With View All, every aiding condition passes; otherwise only
                        // measurements whose Aiding equals AidedCondition do. Ear state Both keeps
                        // both sides, while any other state keeps only the matching side.
                        if (this.View == ViewType.All || sm.Aiding == this.AidedCondition)
                        {
                            // if both ears are selected we need all..
                            if ((SelectedEar == EarStates.Both) || (sm.Side == SelectedEar))
                            {
                                selectedSymbols.Add(sm);
                            }
                        }
                    }
                    // Called even when the filter leaves the list empty.
                    wpfSpeechGraph.Update(selectedSymbols);
                }
            }

            return wpfSpeechGraph;
        }
        #endregion
        #region graph overrides
        protected override void DrawGraph(PaintEventArgs e)
        {
            // Printing always uses 11-point Arial.
            var _wpfSpeechGraph = CreateWpfSpeechGraph(11, new System.Windows.Media.FontFamily("Arial"));
            // The graph is sized to the clip rectangle and laid out before capture, so ActualWidth
            // and ActualHeight are valid below.
            _wpfSpeechGraph.Arrange(new Rect(new System.Windows.Size(
                e.ClipRectangle.Width,
                e.ClipRectangle.Height)));
            _wpfSpeechGraph.UpdateLayout();
            _wpfSpeechGraph.Refresh(false);
            var image = WpfHelper.GetImage(_wpfSpeechGraph, 4);
            e.Graphics.Clear(System.Drawing.Color.White); // initialize the printing..
            // Centres the image, for example clip width 800 and graph 761.5 gives (int)38.5 = 38,
            // then 38 / 2 = 19; a graph larger than the clip gives a negative offset.
            int margX = (int)(e.ClipRectangle.Width - _wpfSpeechGraph.ActualWidth) / 2;
            int margY = (int)(e.ClipRectangle.Height - _wpfSpeechGraph.ActualHeight) / 2;

            e.Graphics.DrawImage(image, new System.Drawing.Point(margX, margY));
            // The bitmap is disposed as soon as it has been drawn.
            image.Dispose();
        }

        protected override void SetValue(string[,] attributes)
        {
            // Base attributes are parsed first, then this class's defaults are reset, so a call
            // without these keys yields UnAided, norm curve on and View Single.
            base.SetValue(attributes);
            AidedCondition = AidedCondition.UnAided;
            addNormCurve = true;
            View = ViewType.Single;
            for (int i = 0; i < attributes.GetLength(0); i++)
            {
                string value = attributes[i, 1];
                // Empty values are skipped and keep the defaults just set; unknown keys are
                // ignored.
                if (value != string.Empty)
                {
                    switch (attributes[i, 0])
                    {
                        case "AidedCondition":
                            AidedCondition = Utility.GetEnum<AidedCondition>(value); break;
                        case "AddNormCurve":
                            addNormCurve = Utility.GetBoolean(value); break;
                        case "View":
                            View = Utility.GetEnum<ViewType>(value); break;
                        default:
                            break;
                    }
                }
            }
        }
        #endregion
        #region Properties
         
        public override string OptionsType
        {
            get
            {
                // Options key for the speech audiogram, overriding the base class's key.
                return "BriteMex.Plugin.Aud.SpeechAudiogram";
            }
        }

        public AidedCondition AidedCondition
        {
            get { return aidedCondition; }
            set { aidedCondition = value; }
        }

        public bool AddNormCurve
        {
            get { return addNormCurve; }
            set { addNormCurve = value; }
        }

        public ViewType View
        {
            get { return view; }
            set { view = value; }
        }

        /// <summary>
        /// Starts as All, but SetValue sets it to Single unless a View attribute says otherwise.
        /// </summary>
        private ViewType view = ViewType.All;

        /// <summary>
        /// Returns ViewOptions if ViewOptions is set and returns null otherwise.
        /// </summary>
        public ISpeechViewOptions GetSpeechViewOptions()
        {
            // Also returns null when ViewOptions holds something that is not speech view options.
            if (this.ViewOptions is ISpeechViewOptions)
            {
                return (this.ViewOptions as ISpeechViewOptions);
            }
            else
            {
                return null;
            }
        }

        #endregion
    }
}
