/*
 * Aggregate identity for reflex data, built from a new random Guid on each construction.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using System.Diagnostics;
using System;

namespace IxbeVel.Immittance.DataModel.Interface.Reflex
{
    /// <summary>
    /// The debugger shows the raw Id, while ToString drops the first and last characters of the Id
    /// text and wraps the rest as "{ReflexId:...}".
    /// </summary>
    [DebuggerDisplay("ReflexId: {Id}")]
    public sealed class ReflexId : AggregateId
    {
        public ReflexId()
            : base(Guid.NewGuid())
        {            
        }

        public override string ToString()
        {
            var s = Id.ToString();
            return "{ReflexId:" + s.Substring(1, s.Length - 2) + "}";
        }
    }
}
