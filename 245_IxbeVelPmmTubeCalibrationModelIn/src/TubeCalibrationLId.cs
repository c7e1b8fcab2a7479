/*
 * Identifier for left-ear tube calibration models: every constructor passes Ear.Left to the base,
 * along with either a given Guid or a newly generated one.
 */
#region

using System;
using System.Runtime.Serialization;
using IxbeVel.Pmm.Interface;

#endregion

namespace IxbeVel.Pmm.TubeCalibrationModel.Interface
{
    [DataContract]
    public sealed class TubeCalibrationLId : ModelIdWithEarSide
    {
        /// <summary>
        /// Calls the Guid overload with a fresh Guid, so separate default instances get different
        /// ids.
        /// </summary>
        public TubeCalibrationLId()
            : this(Guid.NewGuid())
        {
        }

        public TubeCalibrationLId(Guid id)
            : base(id, Ear.Left)
        {
        }

        public static TubeCalibrationLId CreateId()
        {
            return new TubeCalibrationLId(Guid.NewGuid());
        }
    }
}
