/*
 * Converts a deserialized RemSession into a TubeCalibrationTest. The constructor does all parsing
 * up front, filling a private measurement list and an optional reference microphone calibration
 * date. ParseTubeCalibrationTest then only assembles the result from that state and can be called
 * repeatedly.
 */
using System;
using System.Collections.Generic;
using IxbeVel.Pmm.IxteFen;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.TubeCalibrationModel.Interface;
using BriteMex.Data.RemHit.Rem200_7XML;

namespace IxbeVel.Pmm.GndTubeCalibrationDataStore
{
    public sealed class TubeCalibrationParser : RemParser
    {
        /// <summary>
        /// Holds zero or one measurement and is filled only in the constructor.
        /// </summary>
        private readonly List<Measurement> _internalMeasurementList;

        public DateTime? ReferenceMicCalibrationDate { get; private set; }

        public TubeCalibrationParser(RemSession remSession) 
        {
            _internalMeasurementList = new List<Measurement>();
            ParseMeasurement(remSession);
            ParseReferenceMicCalibrationDate(remSession.ReferenceMicCalibrationDate);
        }

        public TubeCalibrationTest ParseTubeCalibrationTest()
        {
            return new TubeCalibrationTest(ReferencedAudiogramDataId, _internalMeasurementList, ReferenceMicCalibrationDate);
        }
        
        private void ParseMeasurement(RemSession measurement)
        {
            if (measurement == null || measurement.TubeCalibrationCurve == null)
            {
                return;
            }
            if (measurement.TubeCalibrationCurve.IsValid())
            {
                // The measurement id is fixed at 0 and two fields stay null; the time stamp and
                // frequency curve come from helpers inherited from RemParser.
                Measurement internalLocalMeasurent = new Measurement(0, ParseTimeStamp(measurement.TubeCalibrationTime), null, null, ParseFrequencyCurve(measurement.TubeCalibrationCurve));
                _internalMeasurementList.Add(internalLocalMeasurent);
            }
        }

        private void ParseReferenceMicCalibrationDate(DateTime referenceMicCalibrationDate)
        {
            // MinValue and MaxValue both mean "no date" and leave the property null; for example,
            // a session carrying DateTime.MinValue yields a test with no reference mic calibration
            // date.
            if (referenceMicCalibrationDate != DateTime.MinValue && referenceMicCalibrationDate != DateTime.MaxValue)
            {
                ReferenceMicCalibrationDate = referenceMicCalibrationDate;
            }
        }
    }
}
