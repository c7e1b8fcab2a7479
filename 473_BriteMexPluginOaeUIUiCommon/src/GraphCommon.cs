namespace BriteMex.Plugin.Oae.UI.UiCommon
{
    using System.Collections.Generic;
    using System.Windows.Media;
    using BriteMex.Plugin.Oae.Common.Types;

    /// <summary>
    /// What the OAE graphs, legends and dialogs share: the frame colour of each ear (right red,
    /// left blue, as ears are drawn in audiometry).
    /// </summary>
    public sealed class GraphCommon
    {
        private static readonly GraphCommon instance = new GraphCommon();

        private GraphCommon()
        {
            FrameBrush = new Dictionary<Ear, Brush>
            {
                { Ear.Left, Brushes.Blue },
                { Ear.Right, Brushes.Red }
            };
        }

        public static GraphCommon Instance
        {
            get { return instance; }
        }

        public Dictionary<Ear, Brush> FrameBrush { get; private set; }

        /// <summary>
        /// The x position (Hz) of a DP point on a DP graph: F1, F2, the frequency of the presented
        /// distortion product, or the geometric mean of F1 and F2; any other position plots at F2
        /// (as the DP-gram process maps its norm area).
        /// </summary>
        public static double GetPresentationFrequency(DpPoint dpPoint, DpPlotPosition plotPosition, DpType presentedDp)
        {
            switch (plotPosition)
            {
                case DpPlotPosition.F1:
                    return dpPoint.F1;
                case DpPlotPosition.F2:
                    return dpPoint.F2;
                case DpPlotPosition.DP:
                    return dpPoint[presentedDp].Freq;
                case DpPlotPosition.GM:
                    return System.Math.Sqrt(dpPoint.F1 * dpPoint.F2);
                default:
                    return dpPoint.F2;
            }
        }
    }
}
