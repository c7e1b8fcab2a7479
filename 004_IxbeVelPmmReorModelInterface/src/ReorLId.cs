/*
 * An identifier tied to the left ear: every constructor path ends in the base constructor with
 * Ear.Left, so the type fixes the side.
 */
using System;
using System.Runtime.Serialization;
using IxbeVel.Pmm.Interface;

namespace IxbeVel.Pmm.ReorModel.Interface
{
    [DataContract]
    public class ReorLId : ModelIdWithEarSide
    {
        /// <summary>
        /// This constructor meets the new() constraint on IReorRepository's TModelId by drawing a
        /// fresh Guid.
        /// </summary>
        public ReorLId () : this (Guid.NewGuid ())
        {
        }

        public ReorLId (Guid id) : base (id, Ear.Left)
        {
        }

        public static ReorLId CreateId ()
        {
            return new ReorLId (Guid.NewGuid ());
        }
    }
}
