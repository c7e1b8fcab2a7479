using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Plugin.Rem.Logic.DspLibrary;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using CurveTypes = BriteMex.Modules.FftCurve.Interface.CurveType.CurveTypes;

namespace BriteMex.Plugin.Rem.Logic.DeviceManager
{
    /// <summary>
    /// The measurement data the device manager keeps for one ear: the probe, reference and gain
    /// spectra of the last packet at 161 and 21 points (and the raw 161-point ones as they came
    /// from the device), the previous ones for the FFT window enhancement, the long-term averages,
    /// peaks and falling peaks, the percentile and sweep statistics, the VU statistics, the
    /// feedback detection and the probe flags (points marked invalid by the device).
    /// Levels are in cB (tenths of a dB), -32767 marks a point with no content.
    /// </summary>
    internal class SideMeasurement
    {
        private const int Length161 = 161;
        private const int Length21 = 21;

        /// <summary>Levels the percentile statistics count, in cB: -20 dB to 150 dB.</summary>
        private const int PercentileLowerLimit = -200;
        private const int PercentileUpperLimit = 1500;

        /// <summary>Spectra the percentile statistics keep.</summary>
        private const int PercentileBufferSize = 100;

        /// <summary>Spectra the sweep statistics keep.</summary>
        private const int SweepBufferSize = 100;

        /// <summary>VU levels averaged for the VU statistics.</summary>
        private const int VuBufferSize = 10;

        public FftCurve probe161 = new FftCurve();
        public FftCurve ref161 = new FftCurve();
        public FftCurve gain161 = new FftCurve();
        public FftCurve probe161Raw = new FftCurve();
        public FftCurve ref161Raw = new FftCurve();
        public FftCurve previousProbe161 = new FftCurve();
        public FftCurve previousRef161 = new FftCurve();
        public FftCurve previousGain161 = new FftCurve();
        public FftCurve peak161 = new FftCurve();
        public FftCurve fallingPeak161 = new FftCurve();

        public FftCurve21 probe21 = new FftCurve21();
        public FftCurve21 ref21 = new FftCurve21();
        public FftCurve21 gain21 = new FftCurve21();
        public FftCurve21 peak21 = new FftCurve21();
        public FftCurve21 fallingPeak21 = new FftCurve21();

        public Curve ltassProbe161 = new Curve(CurveTypes.Resolution.R161);
        public Curve ltassRef161 = new Curve(CurveTypes.Resolution.R161);
        public Curve ltassGain161 = new Curve(CurveTypes.Resolution.R161);
        public Curve ltassProbe21 = new Curve(CurveTypes.Resolution.R21);
        public Curve ltassRef21 = new Curve(CurveTypes.Resolution.R21);
        public Curve ltassGain21 = new Curve(CurveTypes.Resolution.R21);

        /// <summary>The probe-tube gain while a tube calibration runs.</summary>
        public Data.StateStore.IntVector161 tubeCalibTemp161 = new Data.StateStore.IntVector161();

        /// <summary>Points of the last raw probe spectrum the device marked invalid.</summary>
        public bool[] probeFlags = new bool[Length161];

        public PercentileStatistics statisticsProbe161 = new PercentileStatistics(PercentileLowerLimit, PercentileUpperLimit, Length161, PercentileBufferSize);
        public PercentileStatistics statisticsRef161 = new PercentileStatistics(PercentileLowerLimit, PercentileUpperLimit, Length161, PercentileBufferSize);
        public PercentileStatistics statisticsProbe21 = new PercentileStatistics(PercentileLowerLimit, PercentileUpperLimit, Length21, PercentileBufferSize);
        public PercentileStatistics statisticsRef21 = new PercentileStatistics(PercentileLowerLimit, PercentileUpperLimit, Length21, PercentileBufferSize);

        public SweepStatistics sweepStatistics161 = new SweepStatistics(SweepBufferSize, Length161);
        public SweepStatistics sweepStatistics21 = new SweepStatistics(SweepBufferSize, Length21);

        public FftPeak peakCalculator161 = new FftPeak();
        public FftPeak peakCalculator21 = new FftPeak();

        public RootMeanStatistics vuStats = new RootMeanStatistics(VuBufferSize, 1, "No debug string");

        public Feedback feedbackDetection = new Feedback();
    }
}
