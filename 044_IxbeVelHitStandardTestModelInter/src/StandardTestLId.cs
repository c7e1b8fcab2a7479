/*
 * Identifier for a standard test on the left ear: both constructors hand ModelIdWithEarSide a Guid
 * and Ear.Left.
 */
using System;

using IxbeVel.Hit.Interface;

using System.Runtime.Serialization;

namespace IxbeVel.Hit.StandardTestModel.Interface
{
    [DataContract]
    public class StandardTestLId : ModelIdWithEarSide
    {
        public StandardTestLId() : this(Guid.NewGuid()) { }

        public StandardTestLId(Guid id) : base(id, Ear.Left)
        { }


        /// <summary>
        /// Same result as the parameterless constructor.
        /// </summary>
        public static StandardTestLId CreateId()
        {
            return new StandardTestLId(Guid.NewGuid());
        }
    }
}
