/*
 * Right-ear model identifier: a GUID tied to Ear.Right through the ModelIdWithEarSide base
 * constructor.
 */
using System;
using System.Runtime.Serialization;
using IxbeVel.Pmm.Interface;

namespace IxbeVel.Pmm.FreeStyleModel.Interface
{
    [DataContract]
    public class FreeStyleRId : ModelIdWithEarSide 
    {

        public FreeStyleRId()
            : this(Guid.NewGuid())
        {
        }

        public FreeStyleRId(Guid id )
            : base(id, Ear.Right)
        {
        }
        

        /// <summary>
        /// Same result as the parameterless constructor; every call draws a new random GUID.
        /// </summary>
        public static FreeStyleRId CreateId()
        {
            return new FreeStyleRId(Guid.NewGuid() );
        }

        
    }
}
