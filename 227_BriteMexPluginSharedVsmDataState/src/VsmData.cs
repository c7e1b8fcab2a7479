/*
 * Defines the live and recorded FFT data model. LiveDataSet carries one frame of left and right
 * FFT curves together with the ears that are valid, and ISetLiveFftData and ISetVuData accept
 * pushed live FFT and VU frames. IVsmData exposes live curves by ear and recorded curve sets by
 * MeasurementType, with change events. Recorded sets are indexed by position and carry a legend of
 * text, colour and timestamp.
 */
using System.Drawing;
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Plugin.Shared.Vsm.Types;

namespace BriteMex.Plugin.Shared.Vsm.Data.StateStore
{
    public class LiveDataSet
    {
        /// <summary>
        /// Starts as None, so a new set claims no valid ear until a producer sets it.
        /// </summary>
        private EarStates validEars = EarStates.None;

        public EarStates ValidEars
        {
            get { return validEars; }
            set { validEars = value; }
        }

        public FftCurveType CurveType
        {
            get { return curveType; }
            set { curveType = value; }
        }

        /// <summary>
        /// Each ear has falling-peak, peak and average curves, all null until assigned.
        /// </summary>
        private IFftCurve fallingPeakLeft;

        public IFftCurve FallingPeakLeft
        {
            get { return fallingPeakLeft; }
            set { fallingPeakLeft = value; }
        }

        private IFftCurve peakCurveLeft;

        public IFftCurve PeakCurveLeft
        {
            get { return peakCurveLeft; }
            set { peakCurveLeft = value; }
        }
        private IFftCurve averageCurveLeft;

        public IFftCurve AverageCurveLeft
        {
            get { return averageCurveLeft; }
            set { averageCurveLeft = value; }
        }

        private IFftCurve fallingPeakRight;

        public IFftCurve FallingPeakRight
        {
            get { return fallingPeakRight; }
            set { fallingPeakRight = value; }
        }

        private IFftCurve peakCurveRight;

        public IFftCurve PeakCurveRight
        {
            get { return peakCurveRight; }
            set { peakCurveRight = value; }
        }

        private IFftCurve averageCurveRight;
        private FftCurveType curveType;

        public IFftCurve AverageCurveRight
        {
            get { return averageCurveRight; }
            set { averageCurveRight = value; }
        }
    }

    public interface ILiveFftCurves : IFftCurves
    {
        IFftCurve FallingPeakCurve { get; }

        void ResetPeakHold();
    }

    public interface ILiveFftData
    {
        /// <summary>
        /// Live curves are looked up per ear; each adds a falling-peak curve and a peak-hold reset
        /// to IFftCurves.
        /// </summary>
        ILiveFftCurves this[EarStates earStates]
        {
            get;
        }
    }

    /// <summary>
    /// Every name except Occlusion shares the value of SpeechMapping, so a switch can hold only one
    /// of them as a case label, and ToString on that value may return any of the aliases.
    /// </summary>
    public enum MeasurementType
    {
        SpeechMapping,
        Occlusion,
        // the name the vsm data handler (180) uses for speech mapping, a long-time average spectrum
        LongTimeAverage = SpeechMapping,
        // Names the vsm print objects (538) use for the speech-mapping recordings
        Binaural = SpeechMapping,
        Unmasked = SpeechMapping,
        // The name the vsm report data provider (373) uses for the speech-mapping recordings
        Pretest = SpeechMapping,
        // The vsm service (523) saves the speech map's live FFT under this name
        LiveFft = SpeechMapping,
        // The vsm process (526) reads the speech-mapping recordings under these names
        Speechmapping = SpeechMapping,
        Single = SpeechMapping
    }

    public interface ICurveLegend
    {
        string LegendText { get; }
        Color Color { get; }
        System.DateTime Timestamp { get;}
    }

    public  interface IFftCurveSet
    {
        /// <summary>
        /// Each recorded set holds curves for both ears under a single legend.
        /// </summary>
        IFftCurves this[EarStates earState] { get; }

        ICurveLegend Legend
        {
            get;
        }
    }

    public interface IRecordedFftData
    {
        int Count { get; }
        IFftCurveSet this[int index] { get; }
        bool DataChanged { get; set; }
       
    }

    public interface IRecordedFftDataOneEarOneType
    {
        int Count { get; }
        IFftCurves this[int index] { get; }
    }

    public interface IRecordedFftDataOneEar
    {
        /// <summary>
        /// Per ear, recorded curves are grouped by MeasurementType and then indexed by position.
        /// </summary>
        IRecordedFftDataOneEarOneType this [MeasurementType measurementType] { get; }
        ActionData ActionData { get; }
    }

    /// <summary>
    /// Both signatures match EventHandler; they are the types of IVsmData's two recorded-data
    /// events.
    /// </summary>
    public delegate void RecordedSpeechMappingDataChangedEventHandler(object sender, System.EventArgs e);
    public delegate void RecordedOcclusionDataChangedEventHandler(object sender, System.EventArgs e);


    public interface ISetLiveFftData
    {
        void UpdateLiveData(LiveDataSet liveData);
    }

    public interface ISetVuData
    {
        void UpdateVuData(VuData vuData);
    }

    public interface IVsmData
    {
        event RecordedSpeechMappingDataChangedEventHandler RecordedSpeechMappingDataChanged;
        event RecordedOcclusionDataChangedEventHandler RecordedOcclusionDataChanged;
        
        ILiveFftData LiveFftData {get; }
        IRecordedFftData this[MeasurementType measurementType] { get; }
        bool IsFull( MeasurementType measurementType, EarStates ear ) ;
    }
}
