/*
 * Wraps one TinnitusTest for data-contract serialization; only the constructor sets it.
 */
using System.Runtime.Serialization;

namespace IxbeVel.Audiometry.TinnitusModel.Interface
{
    [DataContract]
    public class Tinnitus
    {
        /// <summary>
        /// Leaves TinnitusTest null.
        /// </summary>
        public Tinnitus()
        {
        }

        public Tinnitus(TinnitusTest test)
        {
            TinnitusTest = test;
        }
        [DataMember]
        public TinnitusTest TinnitusTest { get; private set; }
    }
}
