/*
 * Command that sets the half-deflection time of one reflex test; the reflex type it sends to the
 * base is always ReflexCurve, so callers cannot choose it.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.DataModel.Interface.Reflex
{
    public sealed class ReflexCurveSetDeflectionTimesCommand : ChangeReflexCurveBaseCommand
    {
        public double HalfDeflection { get; private set; }

        /// <summary>
        /// False unless the constructor argument is given.
        /// </summary>
        public bool CurveHasJustCompleted { get; private set; }

        public ReflexCurveSetDeflectionTimesCommand(TransactionId transId, ReflexId id, int testId, double halfDeflection, bool curveHasJustCompleted = false)
            : base (transId, id, testId, IxbeVel.Immittance.Interface.ReflexType.ReflexCurve)
        {
            HalfDeflection = halfDeflection;
            CurveHasJustCompleted = curveHasJustCompleted;
        }
    }
}
