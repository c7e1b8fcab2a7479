using System;
using BriteMex.Diagnostics;

namespace BriteMex.Plugin.Shared.Vsm.Data.StateStore
{
    /// <summary>
    /// This class is used for joining a left ear and a right ear container in to one and 
    /// reflect the joine fft curve set.
    /// </summary>
    public class RecordedFftHelper : IRecordedFftData
    {
        private RecordedFftDataOneEarOneType leftEar;
        private RecordedFftDataOneEarOneType rightEar;
        private bool dataChanged;

        public RecordedFftHelper(RecordedFftDataOneEarOneType leftEar, RecordedFftDataOneEarOneType rightEar)
        {
            this.leftEar = leftEar;
            this.rightEar = rightEar;

            // Reflect data changed events from children
            this.leftEar.RecordedDataChanged += new RecordedFftDataOneEarOneType.RecordedDataChangedEventHandler(this.recordedDataChanged);
            this.rightEar.RecordedDataChanged += new RecordedFftDataOneEarOneType.RecordedDataChangedEventHandler(this.recordedDataChanged);
        }


        #region IRecordedFftData Members
        internal FftCurveSet this[int index]
        {
            get
            {
                FftCurves left = this.leftEar[index];
                FftCurves right = this.rightEar[index];
                // Left and right share time slots, so the same index gives the curves recorded
                // together; either side may be null.
                return new FftCurveSet(left, right);
            }
        }

        IFftCurveSet IRecordedFftData.this[int index]
        {
            get
            {

                FftCurves left = this.leftEar[index];
                FftCurves right = this.rightEar[index];
                return new FftCurveSet(left, right);
            }
        }

        public int Count
        {
            get
            {
                // Null placeholders normally keep both counts equal; a difference is only logged,
                // and the left count is used.
                if (this.leftEar.Count != this.rightEar.Count)
                {
                    // This is too strong a test. Ears may differ in number of curves when curves have been removed 
                    OdsTrace.Instance.WriteError("Internal Data mismatch in Count left and right are not identical");
                }
                return this.leftEar.Count;
            }
        }

        public bool DataChanged
        {
            get
            {
                return this.dataChanged;
            }
            set
            {
                if (value)
                {
                    // Only change events may set the flag; callers may only clear it after reading
                    // the data.
                    throw new ArgumentOutOfRangeException("It is not allowed to set DataChanged to true");
                }
                else
                {
                    this.dataChanged = value;
                }
            }
        }

        private void recordedDataChanged(object sender, EventArgs e)
        {
            // Changes in either ear set the flag; it stays set until a caller clears it.
            this.dataChanged = true;
        }
        #endregion
    }
}
