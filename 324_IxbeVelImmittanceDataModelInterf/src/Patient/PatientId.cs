/*
 * Identifies a patient aggregate by a new random GUID per instance, and prints it inside a
 * PatientId label with the id text's first and last characters dropped.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using System;

namespace IxbeVel.Immittance.DataModel.Interface.Patient
{
    /// <exclude />
    public sealed class PatientId : AggregateId
    {
        /// <exclude />
        public PatientId() : base(Guid.NewGuid())
        { }

        /// <exclude />
        public override string ToString()
        {
            string id = base.Id.ToString();
            return "{PatientId:" + id.Substring(1, id.Length - 2) + "}";
        }
    }
}
