/*
 * Command that starts a reflex curve. It carries the test's base data, the measurement conditions,
 * and whether the curve runs as part of a sequence.
 */
#region

using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;

#endregion

namespace IxbeVel.Immittance.DataModel.Interface.Reflex
{
    public sealed class InitializeReflexCurveCommand : IxbeVel.Immittance.Interface.CommandBase<ReflexId>
    {
        public IReflexMeasCond ReflexMeasCond { get; private set; }

        public TestBaseData BaseData { get; private set; }

        public bool IsSequence { get; private set; }

        /// <summary>
        /// isSequence defaults to false. The conditions are kept as the given interface reference,
        /// not frozen into an ImmutableReflexMeasCond.
        /// </summary>
        public InitializeReflexCurveCommand(TransactionId transactionId, ReflexId reflexId, TestBaseData basedata, IReflexMeasCond reflexMeasCond, bool isSequence = false)
            : base(transactionId, reflexId)
        {
            BaseData = basedata;
            this.ReflexMeasCond = reflexMeasCond;
            this.IsSequence = isSequence;
        }
  }
}
