/*
 * Identifier for a standard test on the right ear: both constructors hand ModelIdWithEarSide a
 * Guid and Ear.Right.
 */
using System;

using IxbeVel.Hit.Interface;

using System.Runtime.Serialization;

namespace IxbeVel.Hit.StandardTestModel.Interface
{
    [DataContract]
    public class StandardTestRId : ModelIdWithEarSide
    {
        public StandardTestRId() : this(Guid.NewGuid()) { }

        public StandardTestRId(Guid id) : base(id, Ear.Right)
        { }


        /// <summary>
        /// Same result as the parameterless constructor.
        /// </summary>
        public static StandardTestRId CreateId()
        {
            return new StandardTestRId(Guid.NewGuid());
        }
    }
}
