/*
 * A tube calibration test that holds Measurement items through Test<Measurement> and adds one
 * optional reference-microphone calibration date, which is set at construction.
 */
#region

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxbeVel.Pmm.Interface;

#endregion

namespace IxbeVel.Pmm.TubeCalibrationModel.Interface
{
    [DataContract]
    public class TubeCalibrationTest : Test<Measurement>
    {
        [DataMember]
        public DateTime? ReferenceMicCalibrationDate { get; }

        /// <summary>
        /// Hands the first two arguments unchanged to the base; the calibration date may be null.
        /// </summary>
        public TubeCalibrationTest(DateTime? referencedAudiogramDataId, IEnumerable<Measurement> measurements, DateTime? referenceMicCalibrationDate)
            : base(referencedAudiogramDataId, measurements)
        {
            ReferenceMicCalibrationDate = referenceMicCalibrationDate;
        }
    }
}
