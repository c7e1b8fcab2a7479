/*
 * Left-ear model identifier: a GUID tied to Ear.Left through the ModelIdWithEarSide base
 * constructor.
 */
using System;
using System.Runtime.Serialization;
using IxbeVel.Pmm.Interface;

namespace IxbeVel.Pmm.FreeStyleModel.Interface
{
    [DataContract]
    public class FreeStyleLId : ModelIdWithEarSide 
    {

        public FreeStyleLId()
            : this(Guid.NewGuid())
        {
        }

        public FreeStyleLId(Guid id )
            : base(id, Ear.Left)
        {
        }
        

        /// <summary>
        /// Same result as the parameterless constructor; every call draws a new random GUID.
        /// </summary>
        public static FreeStyleLId CreateId()
        {
            return new FreeStyleLId(Guid.NewGuid() );
        }

        
    }
}
