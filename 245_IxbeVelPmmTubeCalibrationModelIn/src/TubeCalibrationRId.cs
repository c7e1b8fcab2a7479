/*
 * Identifier for right-ear tube calibration models: every constructor passes Ear.Right to the
 * base, along with either a given Guid or a newly generated one.
 */
#region

using System;
using System.Runtime.Serialization;
using IxbeVel.Pmm.Interface;

#endregion

namespace IxbeVel.Pmm.TubeCalibrationModel.Interface
{
    [DataContract]
    public sealed class TubeCalibrationRId : ModelIdWithEarSide
    {
        /// <summary>
        /// Calls the Guid overload with a fresh Guid, so separate default instances get different
        /// ids.
        /// </summary>
        public TubeCalibrationRId()
            : this(Guid.NewGuid())
        {
        }

        public TubeCalibrationRId(Guid id)
            : base(id, Ear.Right)
        {
        }

        public static TubeCalibrationRId CreateId()
        {
            return new TubeCalibrationRId(Guid.NewGuid());
        }
    }
}
