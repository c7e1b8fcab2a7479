using System;
using NorsaVel.BinarySerializer;
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.Modules.FftCurve.Interface;

namespace BriteMex.Plugin.Shared.Vsm.Data.StateStore
{
	/// <summary>
	/// Class that holds saved speech mapping and occlusion curves.
	/// </summary>
	public class VsmData : IVsmData, ISetLiveFftData, ISetVuData 
	{

		public event RecordedSpeechMappingDataChangedEventHandler RecordedSpeechMappingDataChanged;
        public event RecordedOcclusionDataChangedEventHandler RecordedOcclusionDataChanged;

        private CurveLegendHandler speechMappingLegendHandler;
        private CurveLegendHandler occlusionLegendHandler;


		#region fields

        private RecordedFftHelper speechMappingHelper;
        private RecordedFftHelper occlusionHelper;

		// Live data buffer
		private readonly LiveFftData liveData;
		private readonly RecordedFftDataOneEar leftEar;
		private readonly RecordedFftDataOneEar rightEar;
		
		private const int maxSpeechMappingCurves = 6;
        private const int maxOcclusionCurves = 6;
		#endregion

        #region constructor and destructor

        /// <summary>
        /// Creates a settings object
        /// </summary>
        /// <param name="legendColors">Colors used for the curve legends</param>
        public VsmData(BriteMex.Plugin.Shared.Vsm.Types.ICurveColors legendColors)
		{
    
            // Each ear can keep up to the maximum number of curves, and both ears share one
            // handler, so it is sized for twice the maximum, 6 * 2 = 12 legends.
            speechMappingLegendHandler = new CurveLegendHandler(MaxCurves( MeasurementType.SpeechMapping ) * 2, legendColors);
            occlusionLegendHandler = new CurveLegendHandler(MaxCurves( MeasurementType.Occlusion ) * 2, legendColors);

			this.liveData = new LiveFftData();
            this.leftEar = new RecordedFftDataOneEar(liveData[EarStates.Left], 
                MaxCurves(MeasurementType.SpeechMapping), MaxCurves(MeasurementType.Occlusion),
                speechMappingLegendHandler, occlusionLegendHandler);
            this.rightEar = new RecordedFftDataOneEar(liveData[EarStates.Right],
                MaxCurves(MeasurementType.SpeechMapping), MaxCurves(MeasurementType.Occlusion),
                speechMappingLegendHandler, occlusionLegendHandler);
            // Starts each ear with an empty action record: zero counts and DateTime.MinValue
            // times, with type 0x7d for the left ear and 0x7e for the right.
            leftEar.ActionData = new ActionData(new ActionId((NorsaVel.NoahDataTypeCodes.DataType)0x7d, DateTime.MinValue), DateTime.MinValue, (short)0, (short)0, 0, (short)0, DateTime.MinValue, null, null);
            rightEar.ActionData = new ActionData(new ActionId((NorsaVel.NoahDataTypeCodes.DataType)0x7e, DateTime.MinValue), DateTime.MinValue, (short)0, (short)0, 0, (short)0, DateTime.MinValue, null, null);
            // Tie ears together so internal data can share data
            this.leftEar.OtherEar = this.rightEar;
			// Linked both ways so that adding or removing a curve in one ear keeps the time slots
			// of the other in step.
			this.rightEar.OtherEar = this.leftEar;

            // Create measurement type based helpers
            this.speechMappingHelper = new RecordedFftHelper(this[EarStates.Left][MeasurementType.SpeechMapping],
                this[EarStates.Right][MeasurementType.SpeechMapping]);
            this.occlusionHelper = new RecordedFftHelper(this[EarStates.Left][MeasurementType.Occlusion],
                this[EarStates.Right][MeasurementType.Occlusion]);
        }

        /// <summary>
        /// Helper method created for testing purposes, because testing we need RecordedFftDataOneEar but in teh constructor we already 
        /// create instances and saving them as unconstant variables. Just recreating teh methods doesn't work either because of the constructor.
        /// So we needed a method that creates teh instance without initializing the unconstant variables.
        /// </summary>
        /// <returns>an empty RecordedFftDataOneEar class. DONT CHANGE THIS METHOD!!</returns>
        public static RecordedFftDataOneEar CreateInstanceOfRecordedFftDataOneEar()
        {
            // No live data and no legend handlers, so Add or RemoveCurve on the result would fail
            // where they use the legend handler.
            return new RecordedFftDataOneEar(null, MaxCurves(MeasurementType.SpeechMapping), MaxCurves(MeasurementType.Occlusion),null,null);
        }
        #endregion

        /// <summary>
        /// Get classes for the right legend-text handling.
        /// </summary>
        /// <param name="measurementType"></param>
        /// <returns></returns>
        private CurveLegendHandler LegendHandler(MeasurementType measurementType)
        {
            if (measurementType == MeasurementType.SpeechMapping)
            {
                return this.speechMappingLegendHandler;
            }
            else if (measurementType == MeasurementType.Occlusion)
            {
                return this.occlusionLegendHandler;
            }
            return null;
        }

        #region IVsmData Members
        /// <summary>
		/// Represents stored curve values
		/// </summary>
		/// <param name="measurementType">Describes what graph type it is</param>
		/// <returns>An interface representing stored curve-data</returns>
        IRecordedFftData IVsmData.this[MeasurementType measurementType]
		{
			get
			{
                switch (measurementType)
                {
                    case MeasurementType.SpeechMapping:
                        return this.speechMappingHelper;
                    case MeasurementType.Occlusion:
                        return this.occlusionHelper;
                    default:
                        return null;
                }
			}
		}

		/// <summary>
		/// Initializes grid-data for an ear
		/// </summary>
		/// <param name="initData">Grid-data to initialize with</param>
		/// <param name="ear">Which ear</param>
		public void Initialize(RecordedFftDataOneEar initData, EarStates ear)
		{
            // If args validates
			if (ear == EarStates.Left
				|| ear == EarStates.Right)
			{
				// Initialize
				this[ear].Initialize(initData);
				// Tell grids that curves have been added to the database
                OnRecordedDataChanged(MeasurementType.SpeechMapping);
                // Both events are raised because Initialize replaces the data of both measurement
                // types for the ear.
                OnRecordedDataChanged(MeasurementType.Occlusion);
			}
			else
			{
				// Not supported argument, Why the hell do you pass the method a strange argument?
                throw new BriteMex.Plugin.Shared.Vsm.Types.UnsupportedEarStateException();
			}
		}

		/// <summary>
		/// For both ears Legends gets their date stamp and its legend texts gets 
		/// the same date stamp added if it ain't already got there
		/// </summary>
		/// <param name="ear">Left or right</param>
		public void AddTimeStampToLegendTexts(EarStates ear)
		{
			this.AddTimeStampToLegendTexts(this[ear]);
		}

		/// <summary>
		/// This method is used for old databases to convert to the quinck curve version 
		/// with time stamp in legend text to to accurate curve version without time stamp.
		/// </summary>
		/// <param name="oneEarData"></param>
        private void AddTimeStampToLegendTexts(RecordedFftDataOneEar oneEarData)
        {
            // Speech Mapping conversion
            this.AddTimeStampToLegendTexts(oneEarData[MeasurementType.SpeechMapping]);
            this.OnRecordedDataChanged(MeasurementType.SpeechMapping);

            this.AddTimeStampToLegendTexts(oneEarData[MeasurementType.Occlusion]);
            this.OnRecordedDataChanged(MeasurementType.Occlusion);
        }

        /// <summary>
        /// Inner conversion method.
        /// </summary>
        /// <param name="oneEarOneTypeData"></param>
        private void AddTimeStampToLegendTexts(RecordedFftDataOneEarOneType oneEarOneTypeData)
        {
            for (int i = 0; i < oneEarOneTypeData.Count; i++)
            {
                CurveLegend legend = null;
                if (oneEarOneTypeData[i] != null)
                {
                    legend = oneEarOneTypeData[i].Legend;
                }
                if (legend != null && !legend.TimeStampAddedToLegendText)
                {
                    // TimeStampAddedToLegendText prevents the date from being prefixed twice when
                    // the conversion runs again.
                    string tampedLegendText = String.Format("{0} {1}", legend.Timestamp.ToShortDateString(), legend.LegendText);
                    legend.LegendText = tampedLegendText;
                    legend.TimeStampAddedToLegendText = true;
                }
            }
        }
	
        /// <summary>
        ///  Simple fetches the list of curves if they exist
        /// </summary>
        /// <param name="ear"></param>
        /// <param name="measurementType"></param>
        /// <param name="timeStamp"></param>
        /// <returns></returns>
        public bool MeasurementExists(EarStates ear, MeasurementType measurementType, DateTime timeStamp)
        {
            // This is false both when there is no slot at that time and when the slot is only a
            // null placeholder for the other ear.
            return this[ear][measurementType].GetCurves(timeStamp) != null;
        }

		/// <summary>
		/// Represents left or right ear common stored data
		/// </summary>
		/// <param name="ear">Which ear, left or right</param>
		/// <returns>Stored graph-data for an ear</returns>
		public RecordedFftDataOneEar this [EarStates ear]
		{
			get
			{
				// If left ear ...
				if (ear == EarStates.Left)
				{
					// Return ...
					return this.leftEar;
				}
				// Else if right ear ...
				else if (ear == EarStates.Right)
				{
					// Return ...
					return this.rightEar;
				}
				else
				{
					// Not supported argument, Why the hell do you pass the method a strange argument?
                    throw new BriteMex.Plugin.Shared.Vsm.Types.UnsupportedEarStateException();
				}
			}
		}

        /// <summary>
        /// Gets the live data container.
        /// It can be used for reading current fft values and peak values.
        /// </summary>
        public ILiveFftData LiveFftData
        {
            get
            {
                return this.liveData;
            }
        }

		#endregion

		#region ISetLiveFftData Members

		/// <summary>
		/// Sets values in the live-data buffers, only values from the ear (left, right or both) of newLiveData that
		/// are set will be set.
		/// </summary>
		/// <param name="newLiveData">live-data</param>
		public void UpdateLiveData(LiveDataSet newLiveData)
		{
			// Only the ears named in ValidEars are updated; the other ear keeps its previous live
			// values.
			if (newLiveData.ValidEars == EarStates.Left || newLiveData.ValidEars == EarStates.Both)
			{
			    (liveData[EarStates.Left].FallingPeakCurve as BaseFftCurve).InitializeCurve(newLiveData.FallingPeakLeft);
			    (liveData[EarStates.Left].PeakCurve as BaseFftCurve).InitializeCurve(newLiveData.PeakCurveLeft);
			    (liveData[EarStates.Left].AverageCurve as BaseFftCurve).InitializeCurve(newLiveData.AverageCurveLeft);

				liveData[EarStates.Left].CurveType = newLiveData.CurveType;
			}
			
			if (newLiveData.ValidEars == EarStates.Right || newLiveData.ValidEars == EarStates.Both)
			{
                (liveData[EarStates.Right].FallingPeakCurve as BaseFftCurve).InitializeCurve(newLiveData.FallingPeakRight);
                (liveData[EarStates.Right].PeakCurve as BaseFftCurve).InitializeCurve(newLiveData.PeakCurveRight);
                (liveData[EarStates.Right].AverageCurve as BaseFftCurve).InitializeCurve(newLiveData.AverageCurveRight);

				liveData[EarStates.Right].CurveType = newLiveData.CurveType;
			}
        
		}

		#endregion
    
		#region ISetVuData Members

		/// <summary>
		/// Sets vu-meter values in the live-data buffers, only values from the ear (left, right or both) of vuData that
		/// are set will be set.
		/// </summary>
		/// <param name="vuData">vu-meter data</param>
		public void UpdateVuData(VuData vuData)
		{
			// The falling-peak and average curves both take the plain VU value; only the peak
			// curve takes the peak VU.
			if(vuData.ValidEars == EarStates.Left || vuData.ValidEars== EarStates.Both)
			{
                (liveData[EarStates.Left].FallingPeakCurve as BaseFftCurve).VuValue = vuData.VuLeft;
                (liveData[EarStates.Left].PeakCurve as BaseFftCurve).VuValue = vuData.VuPeakLeft;
                (liveData[EarStates.Left].AverageCurve as BaseFftCurve).VuValue = vuData.VuLeft;
			}

			if(vuData.ValidEars == EarStates.Right || vuData.ValidEars== EarStates.Both)
			{
                (liveData[EarStates.Right].FallingPeakCurve as BaseFftCurve).VuValue = vuData.VuRight;
                (liveData[EarStates.Right].PeakCurve as BaseFftCurve).VuValue = vuData.VuPeakRight;
                (liveData[EarStates.Right].AverageCurve as BaseFftCurve).VuValue = vuData.VuRight;
			}
		}

		#endregion

        /// <summary>
        /// Maps from curve type to number of allowed user fitted curves of that type
        /// </summary>
        /// <param name="measurementType">Speech mapping or occlusion</param>
        /// <returns>Maximum number of curves stored</returns>
        private static int MaxCurves(MeasurementType measurementType)
        {
            switch (measurementType)
            {
                case MeasurementType.SpeechMapping:
                    return VsmData.maxSpeechMappingCurves;
                case MeasurementType.Occlusion:
                    return VsmData.maxOcclusionCurves;
            }
            // Any other measurement type allows no curves, so IsFull is always true for it.
            return 0;
        }



        public bool SaveLiveData(MeasurementType measurementType, EarStates ear, string soundSource, bool snapshot)
        {

            return this.Add(measurementType, ear, this.liveData, soundSource, snapshot);
        }

        /// <summary>
        /// Add methods can be used for update test.
        /// Add test curves to the speech mapping or occlusion list declared in measurementType.
        /// </summary>
        /// <param name="measurementType">Speech mapping or occlusion</param>
        /// <param name="ear">Left, right or both</param>
        /// <param name="liveData"></param>
        public bool Add(MeasurementType measurementType, EarStates ear, LiveFftData liveData, string soundSource, bool snapshot)
        {
            // For both ears (ear is EarStates.Both and Valid(left or right)) or (ear == EarStates.Left)
            bool validLeftLiveData = liveData[EarStates.Left].Valid && (ear == EarStates.Left || ear == EarStates.Both);

            // For both ears (ear is EarStates.Both and Valid(left or right)) or (ear == EarStates.Right)
            bool validRightLiveData = liveData[EarStates.Right].Valid && (ear == EarStates.Right || ear == EarStates.Both);
            // With nothing valid to save, this returns the current full state and changes nothing.
            if (!validLeftLiveData && !validRightLiveData)
            {
                return this.IsFull(measurementType);
            }

            if (validLeftLiveData)
            {
                // Room is made before adding, so each ear keeps at most MaxCurves valid curves;
                // the oldest valid curve is dropped.
                this.RemoveOldCurve(measurementType, EarStates.Left);
            }

            if (validRightLiveData)
            {
                this.RemoveOldCurve(measurementType, EarStates.Right);
            }
            // Both ears use the same time stamp, so they share a slot and appear together at one
            // index.
            DateTime timeStamp = System.DateTime.Now;
            if (validLeftLiveData)
            {
                // The reference level is taken from the peak curve's VU value at the moment of
                // saving, before the curves are cloned into the recording.
                liveData[EarStates.Left].ReferenceLevel = (liveData[EarStates.Left].PeakCurve as BaseFftCurve).VuValue;
                liveData[EarStates.Left].SoundSource = soundSource;
                this[EarStates.Left][measurementType].Add(liveData[EarStates.Left], timeStamp, snapshot);
            }
            if (validRightLiveData)
            {
                liveData[EarStates.Right].ReferenceLevel = (liveData[EarStates.Right].PeakCurve as BaseFftCurve).VuValue;
                liveData[EarStates.Right].SoundSource = soundSource;
                this[EarStates.Right][measurementType].Add(liveData[EarStates.Right], timeStamp, snapshot);
            }
            this.OnRecordedDataChanged(measurementType);
            return this.IsFull(measurementType);

        }


        /// <summary>
        /// Checks whether one of the ears is full
        /// </summary>
        /// <param name="measurementType">Speech mapping or occlusion</param>
        /// <returns>True if one or both collections are full</returns>
        private bool IsFull(MeasurementType measurementType)
        {
            // This is true when either ear is full, even if the other still has room.
            return this[EarStates.Left][measurementType].ValidCount >= MaxCurves(measurementType)
                   || this[EarStates.Right][measurementType].ValidCount >= MaxCurves(measurementType);
        }

        /// <summary>
        /// Check is any of the indicated ears is full
        /// </summary>
        /// <param name="measurementType">Speech mapping or occlusion</param>
        /// <param name="ear">Left, right or both</param>
        /// <returns>True is the requested ears are full</returns>
        public bool IsFull(MeasurementType measurementType, EarStates ear)
        {
            if (ear == EarStates.Left || ear == EarStates.Right)
            {
                return this[ear][measurementType].ValidCount >= MaxCurves(measurementType);
            }
            else if (ear == EarStates.Both)
            {
                return this.IsFull(measurementType);
            }
            // An ear value other than Left, Right or Both is never full.
            return false;
        }


        /// <summary>
        /// Indicate that no curve is stored for the specified time.
        /// </summary>
        /// <param name="measurementType">Speech mapping or occlusion</param>
        /// <param name="time">Time when the curve was stored</param>
        /// <param name="ear">Left, right or both</param> 
        /// <returns>True if all minimum one curvesSet is full with data.</returns>
        public bool RemoveCurve(MeasurementType measurementType, DateTime time, EarStates ear)
        {
            // Removing from one ear keeps the time slot as a null placeholder while the other ear
            // still has a valid curve there.
            if (ear == EarStates.Left || ear == EarStates.Both)
            {
                this[EarStates.Left][measurementType].RemoveCurve(time);
            }

            if (ear == EarStates.Right || ear == EarStates.Both)
            {
                this[EarStates.Right][measurementType].RemoveCurve(time);
            }

            this.OnRecordedDataChanged(measurementType);
            return this.IsFull(measurementType);
        }

        /// <summary>
        /// Removes the oldest curve of one ear when its collection is full.
        /// </summary>
        /// <param name="measurementType">Speech mapping or occlusion</param>
        /// <param name="ear">Left or right</param>
        private void RemoveOldCurve(MeasurementType measurementType, EarStates ear)
        {
            if (this[ear][measurementType].ValidCount >= MaxCurves(measurementType))
            {
                this[ear][measurementType].RemoveOldCurve();
            }

        }

        /// <summary>
        /// Empty the specified collection
        /// </summary>
        /// <param name="measurementType">Speech mapping or occlusion</param>
        /// <param name="ear">Left, right or both</param>
        public void RemoveAllCurves(MeasurementType measurementType, EarStates ear)
        {

            if (ear == EarStates.Both)
            {
                this[EarStates.Left][measurementType].RemoveAllCurves();
                this[EarStates.Right][measurementType].RemoveAllCurves();
            }
            else if (ear == EarStates.Left || ear == EarStates.Right)
            {
                this[ear][measurementType].RemoveAllCurves();
            }

            this.OnRecordedDataChanged(measurementType);
        }
        /// <summary>
        /// Sets a specific text to a curve
        /// </summary>
        /// <param name="measurementType"></param>
        /// <param name="timeStamp"></param>
        /// <param name="newText"></param>
        public void SetLegendText(MeasurementType measurementType, DateTime timeStamp, string newText)
        {
            LegendHandler(measurementType).SetLegendText(timeStamp, newText);
            OnRecordedDataChanged(measurementType);
        }

        /// <summary>
        /// Wrapped method for invoking event handler for RecordedDataChanged.
        /// I we want to send something back to the client we can change to send the measurement type.
        /// </summary>
        private void OnRecordedDataChanged(MeasurementType measurementType)
        {
            if (measurementType == MeasurementType.SpeechMapping)
            {
                if (this.RecordedSpeechMappingDataChanged != null)
                {
                    this.RecordedSpeechMappingDataChanged(this, EventArgs.Empty);
                }
            }

            if (measurementType == MeasurementType.Occlusion)
            {
                if (this.RecordedOcclusionDataChanged != null)
                {
                    this.RecordedOcclusionDataChanged(this, EventArgs.Empty);
                }
            }
        }

        #region IVsmData Members


        public void Reset()
        {
            this.RemoveAllCurves(MeasurementType.SpeechMapping, EarStates.Left);
            this.RemoveAllCurves(MeasurementType.SpeechMapping, EarStates.Right);
            this.RemoveAllCurves(MeasurementType.Occlusion, EarStates.Left);
            this.RemoveAllCurves(MeasurementType.Occlusion, EarStates.Right);

            // Same empty action records as in the constructor, so after Reset the object matches a
            // new instance.
            leftEar.ActionData = new ActionData(new ActionId((NorsaVel.NoahDataTypeCodes.DataType)0x7d, DateTime.MinValue), DateTime.MinValue, (short)0, (short)0, 0, (short)0, DateTime.MinValue, null, null);
            rightEar.ActionData = new ActionData(new ActionId((NorsaVel.NoahDataTypeCodes.DataType)0x7e, DateTime.MinValue), DateTime.MinValue, (short)0, (short)0, 0, (short)0, DateTime.MinValue, null, null);
        }

        #endregion
	}
}
