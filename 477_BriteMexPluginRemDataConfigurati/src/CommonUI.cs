namespace BriteMex.Plugin.Rem.Data.Configuration
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    using BriteMex.Plugin.Rem.DataTypes;
    using GraphType = BriteMex.Plugin.Shared.Vsm.Types.GraphType;

    using static BriteMex.Plugin.Rem.Types;

    /// <summary>
    /// What the REM graphs and their print objects share: the frame pen of each ear, the Y-axis
    /// unit, and the graph size that keeps the audiogram proportion (one octave as wide as 20 dB
    /// is high).
    /// </summary>
    public class CommonUI
    {
        public static CommonUI Instance { get; } = new CommonUI();

        /// <summary>Right ear red, left ear blue, as audiograms draw them.</summary>
        public Dictionary<Ear, Pen> FramePen { get; } = new Dictionary<Ear, Pen>
        {
            { Ear.Left, new Pen(Color.Blue, 2) },
            { Ear.Right, new Pen(Color.Red, 2) },
        };

        public string GetYAxisLabel(ViewMode viewMode, FrequencyWeighting weighting, GraphType scale, FittingMode fittingMode, TestModality testModality, GraphCurveType curveType)
        {
            if (viewMode == ViewMode.Gain || viewMode == ViewMode.Reig)
            {
                return "dB";
            }
            if (scale == GraphType.Hl)
            {
                return "dB HL";
            }
            return weighting == FrequencyWeighting.A_Weighting ? "dB(A)" : "dB SPL";
        }

        /// <summary>Width over height of a graph over yRange_cB and the frequencies xMin..xMax.</summary>
        public double CalcGraphAspectRatio(double yRange_cB, double xMin_Hz, double xMax_Hz)
        {
            double octaves = Math.Log(xMax_Hz / xMin_Hz, 2);
            return octaves * 20.0 / (yRange_cB / 10.0);
        }

        /// <summary>
        /// The largest size of that aspect ratio that fits the area less the offsets, border and
        /// the graph's margin (which is outside the ratio).
        /// </summary>
        public Size CalcGraphWidthAndHeight(int height, int width, int vOffset, int hOffset, int border, double aspectRatio, Padding margin, bool fixedWidth, bool fixedHeight)
        {
            int plotWidth = width - hOffset - 2 * border - margin.Horizontal;
            int plotHeight = height - vOffset - 2 * border - margin.Vertical;
            if (!fixedHeight && (fixedWidth || plotWidth / aspectRatio <= plotHeight))
            {
                plotHeight = (int)(plotWidth / aspectRatio);
            }
            else if (!fixedWidth)
            {
                plotWidth = (int)(plotHeight * aspectRatio);
            }
            return new Size(plotWidth + margin.Horizontal, plotHeight + margin.Vertical);
        }
    }
}
