using IxbeVel.Audiometry.MinorTestsModel.Interface.Enums;
using System.Runtime.Serialization;

namespace IxbeVel.Audiometry.MinorTestsModel.Interface
{
    [DataContract]
    public class WeberPoint
    {
        public WeberPoint()
        { }

        /// <summary>
        /// The weber argument is stored in Result. The parameterless constructor leaves Frequency
        /// at 0 and Result at 0, which is Empty.
        /// </summary>
        public WeberPoint(double frequency, WeberType weber)
        {
            Frequency = frequency;
            Result = weber;
        }

        [DataMember]
        public double Frequency { get; private set; }

        [DataMember]
        public WeberType Result { get; private set; }
    }
}
