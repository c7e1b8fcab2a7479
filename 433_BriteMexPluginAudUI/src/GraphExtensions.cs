/*
 * Places per-channel stimulus and masking markers on two kinds of graph from measurement settings.
 * Each public method first returns without touching the graph when the delta sets none of the
 * fields it depends on. Otherwise it rebuilds a channel's coloured symbol from one EMF file when
 * that channel's output changed or no symbol exists yet. It then positions the markers from the
 * full settings and refreshes the graph. The interpreter and the resolved symbol path are static
 * and shared by every call, so the full settings must already contain the delta's values.
 */
using System.Linq;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.UILibrary;
using BriteMex.Plugin.Aud.UI.Emf2Xaml;
using System.IO;
using System.Windows.Media;
using System.Windows;
using System.Windows.Input;

namespace BriteMex.Plugin.Aud.UI
{
    // The WPF visibility: BriteMex.Plugin.Visibility (an outer namespace) would be found first.
    using Visibility = System.Windows.Visibility;

    public static class GraphExtensions
    {
        /// <summary>
        /// One interpreter instance is created once and reused for every symbol rebuild on both
        /// graph types.
        /// </summary>
        private static readonly EMF2Xaml emf2Xaml = new EMF2Xaml();
        private const string StimulusSymbolFn = @"Images\Stimulus.emf";
        static string fullStimulusSymbolPath;

        static GraphExtensions()
        {
            // Resolved once, in the static constructor, to the folder above
            // SymbolAppearance.SymbolPath joined with Images\Stimulus.emf, so the image sits in a
            // sibling of the symbol folder.
            fullStimulusSymbolPath = Path.Combine(Path.GetFullPath(SymbolAppearance.SymbolPath + @"\.."), StimulusSymbolFn);
        }

        /// <summary>
        /// You only need to pass deltaMS if you are only updating the delta.  
        /// In the case you are only updating delta, you will need to get the stimulus signal from the full deltaMS rather than the passed delta data.
        /// In the case you are udating all, you can just get it from the passed deltaMS.
        /// </summary>
        public static void UpdateStimulusSymbol(this WpfStimulusAudiogramGraph graph, IMeasurementSettings fullMs, IDeltaMeasurementSettings deltaMs)
        {
            // Only tone point frequencies and intensities, plus the signal type, transducer type
            // and output fields, count here. A delta that sets none of them skips the marker
            // update and the refresh.
            if(!deltaMs.TonePoint.Intensity1.HasValue &&
               !deltaMs.TonePoint.Intensity2.HasValue &&
               !deltaMs.TonePoint.Freq1.HasValue &&
               !deltaMs.TonePoint.Freq2.HasValue &&
               !deltaMs.MeasCond.SignalType1.HasValue &&
               !deltaMs.MeasCond.SignalType2.HasValue &&
               !deltaMs.MeasCond.TransType1.HasValue &&
               !deltaMs.MeasCond.TransType2.HasValue &&
               !deltaMs.MeasCond.SignalOutput1.HasValue &&
               !deltaMs.MeasCond.SignalOutput2.HasValue)
            {
                return;
            }

            TSignalType full_SignalType1 = MeasCondHelper.GetStimulusSignal(fullMs.MeasCond);

            //If the user changed routing or this is the first stimulus, update symbol
            if (deltaMs.MeasCond.SignalOutput1.HasValue || graph.StimulusCh1Symbol == null)
            {
                // The routing of output 1 picks the colour. The brush is kept beside the symbol so
                // the marker pen drawn later uses the same colour.
                Color col = WpfUtil.ToColor(EnumUtil.GetRouting(fullMs.MeasCond.SignalOutput1));
                graph.StimulusCh1Symbol = (UIElement)emf2Xaml.Interpret(fullStimulusSymbolPath, col, Colors.White, null, Color.FromArgb(0, 0, 0, 0));
                graph.BrushCh1 = new SolidColorBrush(col);
            }

            //The graph only shows a tonepoint if this flag is on.  
            //The code below corrects the actual location of the symbol and sets this if appropriate
            graph.StimulusCh1Shape.Shown = false;
            // All four shapes are hidden first. A channel that is now invisible, or that switched
            // between stimulus and masking, then leaves no stale marker behind.
            graph.MaskingCh1Shape.Shown = false;
            graph.StimulusCh2Shape.Shown = false;
            graph.MaskingCh2Shape.Shown = false;

            // Both the per-channel flag and the global marker flag must hold; any value other than
            // true for StimulusMarkersVisible hides the markers.
            if (graph.StimulusCh1SymbolVisible && (graph.StimulusMarkersVisible == true))
            {
                int x = fullMs.TonePoint.Freq1;
                // Intensity is scaled down by ten for the y axis, so a stored 455 plots at 45.5.
                double y = fullMs.TonePoint.Intensity1 * .1D;
                // The same point goes into exactly one of the stimulus and masking shapes, chosen
                // by whether channel 1 counts as noise.
                bool isStimulus = !MeasCondHelper.IsChannel1Noise(fullMs.MeasCond, fullMs.TonePoint.Intensity1);
                WpfSymbolPoint symbolPoint = new WpfSymbolPoint(x, y, new Pen(graph.BrushCh1, 1), graph.StimulusCh1Symbol, new Point());

                if (isStimulus)
                {
                    graph.StimulusCh1Shape.Shown = true;
                    graph.StimulusCh1Shape.SymbolPoint = symbolPoint;
                }
                else
                {
                    graph.MaskingCh1Shape.Shown = true;
                    graph.MaskingCh1Shape.SymbolPoint = symbolPoint;
                }
            }

            // In this graph, channel 2's symbol is rebuilt whether or not that channel is visible.
            if (deltaMs.MeasCond.SignalOutput2.HasValue || graph.StimulusCh2Symbol == null)
            {
                Color col = WpfUtil.ToColor(EnumUtil.GetRouting(fullMs.MeasCond.SignalOutput2));
                graph.StimulusCh2Symbol = (UIElement)emf2Xaml.Interpret(fullStimulusSymbolPath, col, Colors.White, null, Color.FromArgb(0, 0, 0, 0));
                graph.BrushCh2 = new SolidColorBrush(col);
            }

            if (graph.StimulusCh2SymbolVisible && (graph.StimulusMarkersVisible == true))
            {
                int x = fullMs.TonePoint.Freq2;
                double y = fullMs.TonePoint.Intensity2 * .1D;

                bool isStimulus = !MeasCondHelper.IsChannel2Noise(fullMs.MeasCond, fullMs.TonePoint.Intensity2);
                // When channel 1 carries a stimulus and routing is not contralateral, channel 2 is
                // drawn as masking. The one exception is a channel 1 signal type of
                // LOCAL_LATERALIZATION.
                if (!MeasCondHelper.IsChannel1Noise(fullMs.MeasCond, fullMs.TonePoint.Intensity1) && !MeasCondHelper.IsContralateralRouting(fullMs.MeasCond))
                {
                    //This is a bit odd code to make lateralization appear correctly
                    if (fullMs.MeasCond.SignalType1 != TSignalType.LOCAL_LATERALIZATION)
                    {
                        isStimulus = false;
                    }
                }

                WpfSymbolPoint symbolPoint = new WpfSymbolPoint(x, y, new Pen(graph.BrushCh2, 1), graph.StimulusCh2Symbol, new Point());

                if (isStimulus)
                {
                    graph.StimulusCh2Shape.Shown = true;
                    graph.StimulusCh2Shape.SymbolPoint = symbolPoint;
                }
                else
                {
                    graph.MaskingCh2Shape.Shown = true;
                    graph.MaskingCh2Shape.SymbolPoint = symbolPoint;
                }
            }

            //This handles revertability
            graph.MouseUpdate(false);

            // Runs after MouseUpdate, so the redraw shows the shapes as left by that call.
            graph.Refresh();
        }

        private static bool IsShiftDown()
        {
            return Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);
        }

        public static void UpdateStimulusSymbol(this SdtGraph graph, IMeasurementSettings fullMs, IDeltaMeasurementSettings deltaMs)
        {
            // Speech points have no frequency fields, so only intensities and
            // measurement-condition fields decide whether anything changes.
            if (!deltaMs.SpeechPoint.Intensity1.HasValue &&
               !deltaMs.SpeechPoint.Intensity2.HasValue &&
               !deltaMs.MeasCond.SignalType1.HasValue &&
               !deltaMs.MeasCond.SignalType2.HasValue &&
               !deltaMs.MeasCond.TransType1.HasValue &&
               !deltaMs.MeasCond.TransType2.HasValue &&
               !deltaMs.MeasCond.SignalOutput1.HasValue &&
               !deltaMs.MeasCond.SignalOutput2.HasValue)
            {
                return;
            }

            TSignalType full_SignalType1 = MeasCondHelper.GetStimulusSignal(fullMs.MeasCond);

            //If the user changed routing or this is the first stimulus, update symbol
            if (deltaMs.MeasCond.SignalOutput1.HasValue || graph.StimulusCh1Symbol == null || graph.StimulusCh1Shape.SymbolPoint == null)
            {
                // Also rebuilt when the shape has no point. A channel hidden on an earlier call
                // therefore gets a fresh symbol and brush when it reappears.
                SolidColorBrush brush = new SolidColorBrush(WpfUtil.ToColor(EnumUtil.GetRouting(fullMs.MeasCond.SignalOutput1)));
                graph.BrushCh1 = brush;
                graph.StimulusCh1Symbol = (UIElement)emf2Xaml.Interpret(fullStimulusSymbolPath, brush.Color, Colors.White, null, Color.FromArgb(0, 0, 0, 0));
            }

            //The graph only shows a tonepoint if this flag is on.  
            if (graph.StimulusCh1SymbolVisible == true)
            {
                // x comes from the graph's PseudoFrequency, truncated to an int. Integer division
                // drops the last digit, so an intensity of 455 plots at 45 and -5 plots at 0.
                int x = (int)(graph.PseudoFrequency);
                int y = fullMs.SpeechPoint.Intensity1 / 10;
                graph.StimulusCh1Shape.SymbolPoint = new WpfSymbolPoint(x, y, new Pen(graph.BrushCh1, 1), graph.StimulusCh1Symbol, new Point());
            }
            else 
            {
                // Hiding here clears the point instead of using a Shown flag. The null point then
                // forces a symbol rebuild on the next visible update.
                graph.StimulusCh1Shape.SymbolPoint = null;
            }

            if (graph.StimulusCh2SymbolVisible == true)
            {
                // Unlike the tone graph, channel 2's symbol is only rebuilt while channel 2 is
                // visible.
                if (deltaMs.MeasCond.SignalOutput2.HasValue || graph.StimulusCh2Symbol == null || graph.StimulusCh2Shape.SymbolPoint == null)
                {
                    SolidColorBrush brush = new SolidColorBrush(WpfUtil.ToColor(EnumUtil.GetRouting(fullMs.MeasCond.SignalOutput2)));
                    graph.BrushCh2 = brush;
                    graph.StimulusCh2Symbol = (UIElement)emf2Xaml.Interpret(fullStimulusSymbolPath, brush.Color, Colors.White, null, Color.FromArgb(0, 0, 0, 0));
                }
                int x = (int)(graph.PseudoFrequency);
                int y = fullMs.SpeechPoint.Intensity2 / 10;
                graph.StimulusCh2Shape.SymbolPoint = new WpfSymbolPoint(x, y, new Pen(graph.BrushCh2, 1), graph.StimulusCh2Symbol, new Point());
            }
            else
            {
                graph.StimulusCh2Shape.SymbolPoint = null;
            }

            // This method calls no MouseUpdate before refreshing, unlike the tone graph overload.
            graph.Refresh();

        }

    }

}
