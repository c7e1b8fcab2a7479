/*
 * An identifier tied to the right ear, mirroring ReorLId: each constructor ends in the base
 * constructor with Ear.Right, so the side cannot vary.
 */
using System;
using System.Runtime.Serialization;
using IxbeVel.Pmm.Interface;

namespace IxbeVel.Pmm.ReorModel.Interface
{
    [DataContract]
    public class ReorRId : ModelIdWithEarSide
    {
        public ReorRId () : this (Guid.NewGuid ())
        {
        }

        public ReorRId (Guid id) : base (id, Ear.Right)
        {
        }

        /// <summary>
        /// Gives the same result as the parameterless constructor, since both wrap a newly
        /// generated Guid.
        /// </summary>
        public static ReorRId CreateId ()
        {
            return new ReorRId (Guid.NewGuid ());
        }
    }
}
