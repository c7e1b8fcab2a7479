// Stands in for the IHS USB-Lite wrapper (IHS_USB_LiteWrapper.dll): the setup, result and spectrum data it passes between the OAE device control and the native device DLL.
using System;
using System.Text;

namespace BriteMex.Plugin.Oae.Logic.DeviceControl
{
    /// <summary>
    /// Where the device DLL finds itself and its calibration files.
    /// </summary>
    public class SetupParameters
    {
        public SetupParameters(string dllLocation, string calibrationLocation, int options)
        {
            DllLocation = dllLocation;
            CalibrationLocation = calibrationLocation;
            Options = options;
        }

        public string DllLocation { get; private set; }

        public string CalibrationLocation { get; private set; }

        public int Options { get; private set; }
    }

    /// <summary>
    /// The stimulus correction the device applies.
    /// </summary>
    public enum CorrectionType
    {
        CouplerCorrected,
        Cavity,
        InSitu,
        Chirp,
    }

    /// <summary>
    /// The window of a TE/SE stimulus.
    /// </summary>
    public enum WindowFunction
    {
        StimWinrectangular,
        StimWinHanning,
        StimWinBlackman,
    }

    /// <summary>
    /// Where a DP test stands, as the device reports it.
    /// </summary>
    public enum DpStatus
    {
        Measuring,
        Acquirinq,
        StoppedSuccess,
        StoppedFail,
    }

    /// <summary>
    /// Return codes of the device DLL.
    /// </summary>
    public static class IHSOtoErrors
    {
        public const int NoError = 0;
        public const int DLLHasNotBeenLoaded = -1;
        public const int TeAlreadyStarted = -2;
    }

    /// <summary>
    /// Product types the device DLL reports; the Hermes USB device is the Capella2.
    /// </summary>
    public static class IHSOtoProductTypes
    {
        public const int HermesUsb = 28;
    }

    /// <summary>
    /// Where a TE/SE test stands, as the device reports it.
    /// </summary>
    public enum TeStatus
    {
        NoAquisition,
        Aquiring,
        Finished,
        Error,
    }

    /// <summary>
    /// Frequencies and levels of one DP point.
    /// </summary>
    public class DpPointSetup
    {
        public double F1;
        public double F2;
        public double L1;
        public double L2;
    }

    /// <summary>
    /// A DP test as the device takes it: the points, the averaging and the stop criteria.
    /// </summary>
    public class DpSetUpShort
    {
        /// <summary>The most points one test holds.</summary>
        public const int MaxNoOfPoints = 48;

        public DpPointSetup[] dpPointsSetup = CreatePoints();
        public int noOfFrequencies;
        public int blockCount;
        public int sweepPerBlock;
        public int tryCount;
        public bool highToLow;
        public CorrectionType correctionType;
        public double maxCorrection;
        public int ArtifactLevel;
        public int ResponseAutoStop;
        public double ResponseDpAmp;
        public int ResponseDpIndex;
        public double ResponseSnr;
        public double ResponseSnrStdDeviation;

        private static DpPointSetup[] CreatePoints()
        {
            DpPointSetup[] points = new DpPointSetup[MaxNoOfPoints];
            for (int i = 0; i < points.Length; i++)
            {
                points[i] = new DpPointSetup();
            }

            return points;
        }

        public string ToStringDetailed()
        {
            StringBuilder text = new StringBuilder();
            text.AppendFormat("Points={0} Blocks={1} SweepsPerBlock={2} Tries={3} HighToLow={4} Correction={5} MaxCorrection={6} Artifact={7} AutoStop={8} DpAmp={9} DpIndex={10} Snr={11} SnrStdDev={12}",
                noOfFrequencies, blockCount, sweepPerBlock, tryCount, highToLow, correctionType, maxCorrection, ArtifactLevel, ResponseAutoStop, ResponseDpAmp, ResponseDpIndex, ResponseSnr, ResponseSnrStdDeviation);
            for (int i = 0; i < noOfFrequencies && i < dpPointsSetup.Length; i++)
            {
                text.AppendFormat(" [{0}: F1={1} F2={2} L1={3} L2={4}]", i, dpPointsSetup[i].F1, dpPointsSetup[i].F2, dpPointsSetup[i].L1, dpPointsSetup[i].L2);
            }

            return text.ToString();
        }
    }

    /// <summary>
    /// One distortion product of a DP point.
    /// </summary>
    public class DpSubPoint
    {
        public double Dp;
        public double Freq;
        public int Bin;
        public double Snr;
        public double Noise;
        public double NoiseStdDeviation;

        public string ToStringDetailed()
        {
            return string.Format("Dp={0} Freq={1} Bin={2} Snr={3} Noise={4} NoiseStdDev={5}", Dp, Freq, Bin, Snr, Noise, NoiseStdDeviation);
        }
    }

    /// <summary>
    /// The measured values of one DP point: stimulus levels and corrections, the six distortion
    /// products (2F1-F2, 2F2-F1, 3F1-2F2, 3F2-2F1, 4F1-3F2, 4F2-3F1) and the sweep counts.
    /// </summary>
    public class DpPoint
    {
        public const int NoOfSubPoints = 6;

        public double F1;
        public double F2;
        public double L1;
        public double L2;
        public double A1;
        public double A2;
        public double C1;
        public double C2;
        public int F1Bin;
        public int F2Bin;
        public double InitialNoise;
        public bool NoisyData;
        public bool Response;
        public int AcceptedSweepCount;
        public int RejectedSweepcount;
        public DpSubPoint[] dpSubPoints;

        public static DpPoint CreateDpPoint()
        {
            DpPoint point = new DpPoint();
            point.dpSubPoints = new DpSubPoint[NoOfSubPoints];
            for (int i = 0; i < NoOfSubPoints; i++)
            {
                point.dpSubPoints[i] = new DpSubPoint();
            }

            return point;
        }

        /// <summary>
        /// The distortion product of the given type (Dp1 to Dp6 in the order above).
        /// </summary>
        public DpSubPoint this[Common.Types.DpType dpType]
        {
            get { return dpSubPoints[(int)dpType]; }
        }

        public string ToStringDetailed()
        {
            return string.Format("F1={0} F2={1} L1={2} L2={3} A1={4} A2={5} C1={6} C2={7} InitialNoise={8} Noisy={9} Response={10} Accepted={11} Rejected={12}",
                F1, F2, L1, L2, A1, A2, C1, C2, InitialNoise, NoisyData, Response, AcceptedSweepCount, RejectedSweepcount);
        }
    }

    /// <summary>
    /// The results of a DP test so far: its status, the point last measured and all points.
    /// </summary>
    public class DpResult
    {
        public DpStatus DpStatus;
        public int DpPointIndex;
        public DpPoint[] DpPoints = CreatePoints();

        private static DpPoint[] CreatePoints()
        {
            DpPoint[] points = new DpPoint[DpSetUpShort.MaxNoOfPoints];
            for (int i = 0; i < points.Length; i++)
            {
                points[i] = DpPoint.CreateDpPoint();
            }

            return points;
        }
    }

    /// <summary>
    /// The spectrum of one DP point: 2048 bins of 9.765625 Hz.
    /// </summary>
    public class DpFrequencySpectrum
    {
        public const int NoOfBins = 2048;

        public const double BinSize = 9.765625;

        public double[] values = new double[NoOfBins];

        public double this[int index]
        {
            get { return values[index]; }
            set { values[index] = value; }
        }
    }

    /// <summary>
    /// The time signal of one DP point.
    /// </summary>
    public class DpTimeSpectrum
    {
        public double[] values = new double[1024];
    }

    /// <summary>
    /// A values array that indexes like an array and copies as a whole.
    /// </summary>
    public abstract class SpectrumValues : ICloneable
    {
        protected SpectrumValues(int length)
        {
            values = new double[length];
        }

        public double[] values;

        public double[] Data
        {
            get { return values; }
        }

        public double this[int index]
        {
            get { return values[index]; }
            set { values[index] = value; }
        }

        public object Clone()
        {
            SpectrumValues copy = (SpectrumValues)MemberwiseClone();
            copy.values = (double[])values.Clone();
            return copy;
        }
    }

    /// <summary>
    /// A TE/SE time buffer of 1024 samples.
    /// </summary>
    public class TeTimeSpectrum : SpectrumValues
    {
        public TeTimeSpectrum()
            : base(1024)
        {
        }
    }

    /// <summary>
    /// A TE/SE spectrum of 512 bins of 39.0625 Hz (the 1024 samples of the time buffer).
    /// </summary>
    public class TeFrequencySpectrum : SpectrumValues
    {
        public const double BinSize = 39.0625;

        public TeFrequencySpectrum()
            : base(512)
        {
        }
    }

    /// <summary>
    /// The spectrum of the meatal (ear canal) response to the click.
    /// </summary>
    public class MeatalFrequencySpectrum : SpectrumValues
    {
        public MeatalFrequencySpectrum()
            : base(512)
        {
        }
    }

    /// <summary>
    /// A TE/SE test as the device takes it.
    /// </summary>
    public class TeSetup
    {
        public int SweepCnt;
        public double StimDuration;
        public double ArtifactLevel;
        public double Level;
        public double MaxCorrection;
        public double Rate;
        public double StimFreq;
        public bool DNLRflag;
        public bool Spontaneous;
        public CorrectionType CorrectionType;
        public WindowFunction StimWindow;

        public string ToStringDetailed()
        {
            return string.Format("Sweeps={0} StimDuration={1} Artifact={2} Level={3} MaxCorrection={4} Rate={5} StimFreq={6} Nonlinear={7} Spontaneous={8} Correction={9} Window={10}",
                SweepCnt, StimDuration, ArtifactLevel, Level, MaxCorrection, Rate, StimFreq, DNLRflag, Spontaneous, CorrectionType, StimWindow);
        }
    }

    /// <summary>
    /// The results of one TE/SE band.
    /// </summary>
    public class TeBandType
    {
        public double StartFreq;
        public double EndFreq;
        public double CenterFrequency;
        public double RespLevel;
        public double RespSNR;
        public double RespCC;
        public double RespEnergy;
        public double NoiseEnergy;
    }

    /// <summary>
    /// The results of a TE/SE test so far: the two buffers, signal and noise spectra, the five
    /// bands and the overall values.
    /// </summary>
    public class TeResult
    {
        public const int NoOfBands = 5;

        public TeStatus TeStatus;
        public int AcceptedSweepCnt;
        public int RejectedSweepCnt;
        public TeTimeSpectrum Buffer1 = new TeTimeSpectrum();
        public TeTimeSpectrum Buffer2 = new TeTimeSpectrum();
        public TeFrequencySpectrum Signal = new TeFrequencySpectrum();
        public TeFrequencySpectrum Noise = new TeFrequencySpectrum();
        public TeBandType[] TeBand = CreateBands();
        public double CrossCorrelation;
        public double RespEnergy;
        public double NoiseEnergy;
        public double ResponseLevel;
        public double NoiseLevel;
        public double InEarCorrectionLevel;
        public bool MeatalContaminationFlag;

        private static TeBandType[] CreateBands()
        {
            TeBandType[] bands = new TeBandType[NoOfBands];
            for (int i = 0; i < bands.Length; i++)
            {
                bands[i] = new TeBandType();
            }

            return bands;
        }

        public string ToStringDetailed()
        {
            StringBuilder text = new StringBuilder();
            text.AppendFormat("Status={0} Accepted={1} Rejected={2} CC={3} RespEnergy={4} NoiseEnergy={5} ResponseLevel={6} NoiseLevel={7} InEarCorrection={8} Meatal={9}",
                TeStatus, AcceptedSweepCnt, RejectedSweepCnt, CrossCorrelation, RespEnergy, NoiseEnergy, ResponseLevel, NoiseLevel, InEarCorrectionLevel, MeatalContaminationFlag);
            foreach (TeBandType band in TeBand)
            {
                text.AppendFormat(" [{0}: Level={1} SNR={2} CC={3}]", band.CenterFrequency, band.RespLevel, band.RespSNR, band.RespCC);
            }

            return text.ToString();
        }
    }

    /// <summary>
    /// The calibration record of the device's EPROM.
    /// </summary>
    public class IHSOtoCalType
    {
        public int ver;
        public int year;
        public int month;
        public int day;

        public string ToStringDetailed()
        {
            return string.Format("ver={0} date={1:D4}-{2:D2}-{3:D2}", ver, year, month, day);
        }
    }
}
