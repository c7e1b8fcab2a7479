/*
 * Settable view options: VU meter reference level, default text file, font and position, FFT
 * presentation mode and resolution, dual-graph binaural mode, and broadband correction.
 */
namespace BriteMex.Plugin.Shared.Vsm.Data.Configuration
{
    using System.Drawing;
    using BriteMex.Plugin.Shared.Vsm.Types;

    public interface IVsmView
    {
        int VuMeterReferenceLevel { get; set; }

        string DefaultTextFile { get; set; }

        FftPresentationMode CurveType { get; set; }

        FftResolution FftResolutionCurves { get; set; }

        BinauralMode DualGraphView { get; set; }

        bool BroadbandCorrection { get; set; }

        Rectangle TextPosition { get; set; }

        Font DefaultTextFont { get; set; }
    }
}
