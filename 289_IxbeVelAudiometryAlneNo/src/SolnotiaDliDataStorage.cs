using System;
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.BinarySerializer;
using NorsaVel.DataStorage;
using IxbeVel.Audiometry.ActionDeserializer.Interface;
using IxbeVel.Audiometry.DliModel.Interface;
using IxbeVel.Audiometry.AlneNo.Interface;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Solnotia.SyraRix.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using BriteMex.Data.Audiogram;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Data.Audiogram.Aud200;
using BriteMex.Data.Audiogram.Aud200_6XML;

namespace IxbeVel.Audiometry.AlneNo
{
    [RegisterType(typeof(IDliDataStorage))]
    public class SolnotiaDliDataStorage : DataStorageBase<DliId, DateTime, DliTest, ISolnotiaActionData>,
        IDliDataStorage
    {
        private IAudiometryActionDeserializer _deserializer;
        public SolnotiaDliDataStorage(IMessenger messenger, ISolnotiaAudActionSupplier dataSupplier, 
                                IAudiometryActionDeserializer deserializer, ILogger logger) :
                            base(messenger, dataSupplier, logger) 
        {
            _deserializer = deserializer;
        }

        #region protected methods

        protected override DliId CreateNewModelId()
        {
            return new DliId();
        }

        /// <summary>
        /// Returns null when the session cannot be deserialized, so callers must handle a missing
        /// record.
        /// </summary>
        protected override DliTest ExtractData(ISolnotiaActionData suppliedData)
        {
            var audSession = _deserializer.Deserialize(suppliedData);
            if (audSession != null)
                return new DliParser(audSession);
            else
                return null;
        }

        protected override DateTime ExtractDateOfMeasurement(ISolnotiaActionData suppliedData)
        {
            return suppliedData.ActionTime;
        }

        /// <summary>
        /// Every record is read-only, which matches Open and Close refusing to edit.
        /// </summary>
        protected override bool ExtractReadOnly(ISolnotiaActionData suppliedData)
        {
            return true;
        }

        #endregion protected methods

        #region public methods

        /// <summary>
        /// Throws instead of returning false, so a caller that tries to edit gets an exception.
        /// </summary>
        public override bool Open(DliId modelId)
        {
            throw new NotSupportedException("We do not support open and close of data for editing.");
        }

        public override bool Close(DliId modelId)
        {
            throw new NotSupportedException("We do not support open and close of data for editing.");
        }

        #endregion public methods
    }

    public class DliParser : DliTest
    {
        private List<DliMeasurement> _measurements;

        public DliParser(BriteMex.Data.Audiogram.Aud200_12XML.TAudioSession audSession)
            : base(null, "", "")
        {
            _measurements = new List<DliMeasurement>();
            ParseDliAudiogram(audSession.DLIAudiogram);
        }

        /// <summary>
        /// Builds one measurement per entry in Audiograms, in stored order. A missing audiogram or
        /// list leaves Measurements and both comments as set by the base constructor.
        /// </summary>
        private void ParseDliAudiogram(TDLIAudiogram2 dliAudiogram)
        {
            if (dliAudiogram?.Audiograms == null)
                return;
            for (int i = 0; i < dliAudiogram.Audiograms.Count; i++)
            {
                var dliMeasurement = new DliMeasurement(ParseMeasurementConditions(dliAudiogram.Audiograms[i].MeasCond),
                            ParseCurve(dliAudiogram.Audiograms[i].Curve, dliAudiogram.Audiograms[i].MeasCond));
                _measurements.Add(dliMeasurement);
            }
            Measurements = _measurements;
            CommentLeft = dliAudiogram.CommentLeft;
            CommentRight = dliAudiogram.CommentRight;
        }

        private MeasurementConditions ParseMeasurementConditions(TMeasCond measCond)
        {
            var isChannel1Stimulus = ParserHelpers.Channel1IsStimulus(measCond);
            // The ear is read from whichever output carries the stimulus, so a session with the
            // stimulus on channel 2 is attributed to that channel's ear. Anything GetEar does not
            // report as left is treated as right.
            var ear = ParserHelpers.GetEar(isChannel1Stimulus ? measCond.SignalOutput1 : measCond.SignalOutput2) == Ears.Left
                ? Ear.Left
                : Ear.Right;
            // Output and transducer type are taken from the same stimulus channel so they describe
            // one physical output, while the transducer description is shared by both channels.
            var transducer =
                ParserHelpers.GetTransducer(isChannel1Stimulus ? measCond.SignalOutput1 : measCond.SignalOutput2,
                    isChannel1Stimulus ? measCond.TransType1: measCond.TransType2, measCond.TransDescr);
                    
            // Levels in these records are always reported in dB SPL, whatever weighting the
            // session stores.
            return new MeasurementConditions(Intensity.IntensityUnit.dBSPL, ear, transducer);
        }

        private IEnumerable<DliPoint> ParseCurve(TDLIPoint24 curvePoints, TMeasCond measCond)
        {
            var points = new List<DliPoint>();
            // Signal intensity uses the first weighting and masking the second, and the stimulus
            // channel decides which point fields feed each.
            var isChannel1Stimulus = ParserHelpers.Channel1IsStimulus(measCond);
            for (int i = 0; i < curvePoints.Count; i++)
            {
                var curvePoint = new DliPoint(
                    curvePoints[i].Freq1,
                    ToDouble(ParserHelpers.GetSignalIntensity(curvePoints[i], measCond.dBWeighting1, isChannel1Stimulus)),
                    ToDouble(ParserHelpers.GetMaskingIntensity(curvePoints[i], measCond.dBWeighting2, isChannel1Stimulus)),
                    ParserHelpers.ParseLevel(curvePoints[i].ModSize)
                );
                points.Add(curvePoint);
            }
            return points;
        }

        /// <summary>
        /// A missing intensity becomes NaN, so a point without masking still keeps its frequency
        /// and signal level instead of being dropped.
        /// </summary>
        private double ToDouble(Intensity intensity)
        {
            if (intensity == null)
                return Double.NaN;

            return intensity.Level;
        }
    }
}
