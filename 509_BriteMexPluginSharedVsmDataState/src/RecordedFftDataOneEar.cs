/*
 * Keeps one ear's recorded FFT data as two separate stores, one for speech mapping and one for
 * occlusion, both built on the same live curves object passed in at construction. The indexer
 * picks a store by MeasurementType, and Initialize, OtherEar and Clone apply the same step to both
 * stores in turn. Each store's RecordedDataChanged is re-raised as this object's matching
 * type-specific event. OtherEar pairs this object with the other ear's object and links the
 * matching stores pairwise.
 */
using System;
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.LowLevelUtility;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Plugin.Shared.Vsm.Types;

namespace BriteMex.Plugin.Shared.Vsm.Data.StateStore
{
    /// <summary>
    ///     Holds recorded FFT data for 1 Ear. Both averages and maximum FttCurves are 
    ///    recorded per measurement type.
    ///     Note that the measurement types are SpeechMapping and Occlusion.
    /// </summary>
    public class RecordedFftDataOneEar : IRecordedFftDataOneEar, IPluginMeasurementData, ICloneable
    {
        #region events
        public event RecordedSpeechMappingDataChangedEventHandler RecordedSpeechMappingDataChanged;
        public event RecordedOcclusionDataChangedEventHandler RecordedOcclusionDataChanged;
        #endregion

        #region Data members
        private RecordedFftDataOneEarOneType speechMappingData;
        private RecordedFftDataOneEarOneType occlusionData;
        private ActionData actionData;
        private bool editAllowed;
        private RecordedFftDataOneEar otherEar;
        #endregion

        #region constructor
        /// <summary>
        /// Both stores read the same liveData instance but get their own curve limit and legend
        /// handler. The subscriptions made here are the only route by which store changes reach
        /// RecordedSpeechMappingDataChanged and RecordedOcclusionDataChanged.
        /// </summary>
        internal RecordedFftDataOneEar(LiveFftCurves liveData, int maxCurvesSpeechMapping, int maxCurvesOcclusion, CurveLegendHandler speechMappingLegendHandler, CurveLegendHandler occlusionLegendHandler)
        {
            speechMappingData = new RecordedFftDataOneEarOneType(liveData, maxCurvesSpeechMapping, speechMappingLegendHandler);
            occlusionData = new RecordedFftDataOneEarOneType(liveData, maxCurvesOcclusion,  occlusionLegendHandler);

            speechMappingData.RecordedDataChanged += new RecordedFftDataOneEarOneType.RecordedDataChangedEventHandler(speechMappingData_RecordedDataChanged);
            occlusionData.RecordedDataChanged += new RecordedFftDataOneEarOneType.RecordedDataChangedEventHandler(occlusionData_RecordedDataChanged);
        }

        /// <summary>
        /// Passes each store of initData to the matching store's Initialize; initData must not be
        /// null, since it is indexed straight away.
        /// </summary>
        public void Initialize(RecordedFftDataOneEar initData)
        {
			this[MeasurementType.SpeechMapping].Initialize(initData[MeasurementType.SpeechMapping]);
            this[MeasurementType.Occlusion].Initialize(initData[MeasurementType.Occlusion]);
        }

        /// <summary>
        ///     Gets the RecordedFftDataOneEar held by the passed plugin measurement data.
        /// </summary>
        public static RecordedFftDataOneEar FromPluginMeasurementData(IPluginMeasurementData cwis)
        {
            // A PluginMeasurementData wrapper is unwrapped to the object in its Cloneable
            // property; any other input is handed to the cast unchanged.
            PluginMeasurementData pmd = cwis as PluginMeasurementData;
            ICloneable cloneObject = pmd != null ? pmd.Cloneable : cwis;
            return Diagnostics.OdsTrace.Instance.CastWithErrorLog<RecordedFftDataOneEar>(cloneObject);
        }
        #endregion

        #region Public properties
        /// <summary>
        ///     Gets the recorded curves the supplied measurement type.
        /// </summary>
        /// <param name="measurementType">
        ///     Measurement types other than SpeechMapping and Occlusion give null.
        /// </param>
        /// <returns>
        /// </returns>
        public RecordedFftDataOneEarOneType this[MeasurementType measurementType]
        {
            get
            {
                // Only the two measurement types have a store. Every other value gives null, so
                // callers passing other types must check the result before using it.
                switch (measurementType)
                {
                    case MeasurementType.SpeechMapping:
                        return speechMappingData;
                    case MeasurementType.Occlusion:
                        return occlusionData;
                    default:
                        return null;
                }
            }
        }
        /// <summary>
        /// Contains an Action applicable to the recorded data.
        /// </summary>
        public ActionData ActionData
        {
            get
            {
                return actionData;
            }
            set
            {
                actionData = value;
            }
        }
        /// <summary>
        /// Allow the data to be changed (add curves and change curves)
        /// </summary>
        public bool EditAllowed
        {
            get
            {
                return editAllowed;
            }
            set
            {
                editAllowed = value;
            }
        }
        /// <summary>
        /// Internal property used to connect RecordedFftData objects of two ears together
        /// </summary>
        internal RecordedFftDataOneEar OtherEar
        {
            get { return otherEar; }
            // The value must not be null, because it is indexed at once. The link is one way: the
            // other ear's OtherEar must be set separately for the two objects to point at each
            // other.
            set 
            {
                otherEar = value;
                this[MeasurementType.SpeechMapping].OtherEar = otherEar[MeasurementType.SpeechMapping];
                this[MeasurementType.Occlusion].OtherEar = otherEar[MeasurementType.Occlusion];
            }
        }
        #endregion

        #region Private RecordedDataChanged methods
        private void occlusionData_RecordedDataChanged(object sender, EventArgs e)
        {
            // The null check makes a change with no subscribers a no-op. The event is raised with
            // this object as sender, not the inner store, so subscribers see the one-ear object.
            if (RecordedOcclusionDataChanged != null)
            {
                RecordedOcclusionDataChanged(this, e);
            }
        }

        private void speechMappingData_RecordedDataChanged(object sender, EventArgs e)
        {
            if (RecordedSpeechMappingDataChanged != null)
            {
                RecordedSpeechMappingDataChanged(this, e);
            }
        }
        #endregion
        #region IClonable members
        public object Clone()
        {
            // MemberwiseClone copies editAllowed, the actionData reference and the event delegate
            // lists as they are. otherEar is then cleared so the clone is not linked to the
            // original's partner, and both stores are replaced by their own Clone results.
            RecordedFftDataOneEar ret = (RecordedFftDataOneEar) this.MemberwiseClone();
            ret.otherEar = null;
            ret.speechMappingData = (RecordedFftDataOneEarOneType)this.speechMappingData.Clone();
            ret.occlusionData = (RecordedFftDataOneEarOneType)this.occlusionData.Clone();
            return ret;
        }
        #endregion
    #region public methods
        public bool IsEmpty
        {
            get
            {
                // True only when both the speech mapping store and the occlusion store report
                // empty.
                return speechMappingData.IsEmpty() && occlusionData.IsEmpty();
            }
        }
        #endregion
        #region explicit interface implenentation

        /// <summary>
        /// Returns the same store as the class indexer, typed as the interface, including null for
        /// unsupported types.
        /// </summary>
        IRecordedFftDataOneEarOneType IRecordedFftDataOneEar.this[MeasurementType measurementType]
        {
            get { return this[measurementType]; }
        }
        #endregion
    }
}
