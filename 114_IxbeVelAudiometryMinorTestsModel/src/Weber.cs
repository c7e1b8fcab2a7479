/*
 * A single Weber result, adding no members to WeberPoint.
 */
using IxbeVel.Audiometry.MinorTestsModel.Interface.Enums;
using System.Runtime.Serialization;

namespace IxbeVel.Audiometry.MinorTestsModel.Interface
{
    [DataContract]
    public class Weber : WeberPoint
    {
        public Weber()
        { }

        public Weber(double frequency, WeberType weber) : base(frequency, weber)
        {
        }
    }
}
