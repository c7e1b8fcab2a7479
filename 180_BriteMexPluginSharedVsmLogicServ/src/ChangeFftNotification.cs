/*
 * Applies one FFT curve operation to the shared VsmData, then refreshes the caller's per-ear FFT
 * objects from it. The operation can be saving live data, deleting one curve or all curves, or
 * setting a legend text. The constructor captures everything the operation needs. Invoke then
 * checks that the supplied objects match the ear selection, runs the operation and reinitializes
 * each supplied ear from VsmData.
 */
using System;
using NorsaVel.NoahDataTypeCodes;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;

namespace BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface
{
    internal class ChangeFftNotification : ICommandNotification
    {
        private VsmData vsmData;
        private MeasurementType measurementType;
        private EarStates ear;
        private DateTime timeStamp;
        private FftCurveOperation operation;
        /// <summary>
        /// The payload depends on the operation: a SaveInfo for SaveData, a string for
        /// SetLegendText, and nothing else is read from it.
        /// </summary>
        private object extraInfo;

        internal ChangeFftNotification(VsmData vsmData, MeasurementType measuremenType, EarStates ear,
            DateTime timeStamp, FftCurveOperation operation, object extraInfo)
        {
            this.vsmData = vsmData;
            this.measurementType = measuremenType;
            this.ear = ear;
            this.timeStamp = timeStamp;
            this.operation = operation;
            this.extraInfo = extraInfo;
        }

        #region ICommandNotification Members

        public DataType[] GetDataTypeList()
        {
            return DataHandler.FftDataTypes(ear);
        }

        public void Invoke(ICloneable[] measurementData)
        {
            // NoEar returns at once, without any validation. Diotic needs exactly two objects and
            // a single ear exactly one; any other count throws ArgumentException.
            if (ear == EarStates.NoEar)
                return;
            else if (ear == EarStates.Diotic)
            {
                if (measurementData.Length != 2)
                    throw new ArgumentException();
            }
            else
            {
                if (measurementData.Length != 1)
                    throw new ArgumentException();
            }

            // Objects are taken in order, left before right. For Diotic, index 0 is left and index
            // 1 is right; for RightEar alone, index 0 is read.
            int index = 0;
            RecordedFftDataOneEar leftEar = null;
            if (ear == EarStates.Diotic || ear == EarStates.LeftEar)
            {
                leftEar = measurementData[index] as RecordedFftDataOneEar;
                if (leftEar == null)
                    throw new ArgumentException();
                index++;
            }

            RecordedFftDataOneEar rightEar = null;
            if (ear == EarStates.Diotic || ear == EarStates.RightEar)
            {
                rightEar = measurementData[index] as RecordedFftDataOneEar;
                if (rightEar == null)
                    throw new ArgumentException();
                index++;
            }


            // A value outside the four cases changes nothing here, but the ear objects are still
            // reinitialized below.
            switch (operation)
            {
                case FftCurveOperation.SaveData:
                    {
                        // For this operation extraInfo must be a SaveInfo; its description and
                        // snapshot flag are passed to SaveLiveData.
                        SaveInfo saveInfo = extraInfo as SaveInfo;
                        vsmData.SaveLiveData(measurementType, ear, saveInfo.Description, saveInfo.Snapshot);
                        break;
                    }
                case FftCurveOperation.DeleteCurve:
                    vsmData.RemoveCurve(measurementType, timeStamp, ear);
                    break;
                case FftCurveOperation.DeleteAllCurves:
                    vsmData.RemoveAllCurves(measurementType, ear);
                    break;
                case FftCurveOperation.SetLegendText:
                    vsmData.SetLegendText(measurementType, timeStamp, extraInfo as string);
                    break;
            }

            // Reloads each supplied ear from VsmData after the change, so the objects the caller
            // passed in carry the updated state.
            if (leftEar != null)
                leftEar.Initialize(vsmData[EarStates.LeftEar]);
            if (rightEar != null)
                rightEar.Initialize(vsmData[EarStates.RightEar]);
        }

        /// <summary>
        /// This is the same id that GetFftActionListNotification filters actions by.
        /// </summary>
        public int DestinationModuleId
        {
            get { return 9651; }
        }

        #endregion

        public override string ToString()
        {
            return DataHandler.FftCurveOperationToString(operation, ear);
        }
    }
}
