/*
 * Records the Rinne result for each ear.
 */
using IxbeVel.Audiometry.MinorTestsModel.Interface.Enums;
using System.Runtime.Serialization;

namespace IxbeVel.Audiometry.MinorTestsModel.Interface
{
    [DataContract]
    public class Rinne
    {
        [DataMember]
        public Result Right { get; private set; }

        [DataMember]
        public Result Left { get; private set; }

        public Rinne()
        { }

        /// <summary>
        /// Left comes before right in the arguments, while the properties list Right first. Callers
        /// must pass them in this order.
        /// </summary>
        public Rinne(Result left, Result right)
        {
            Left = left;
            Right = right;
        }
    }
}
