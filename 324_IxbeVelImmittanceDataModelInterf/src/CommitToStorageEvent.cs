/*
 * Event asking for an immittance model's data to be committed to storage. It carries the subtype,
 * a modification indicator and a commit scope, and optionally the read model itself. Its model id
 * comes either from the read model or from the caller.
 */
using System;
using IxbeVel.Immittance.DataModel.Interface.Tymp;
using IxbeVel.Immittance.DataStorage.Interface;
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;


namespace IxbeVel.Immittance.DataModel.Interface
{
    public sealed class CommitToStorageEvent<TId, TITest, TDataId, TIDataItem>
        : IxbeVel.Immittance.Interface.EventBase<TId> where TId : AggregateId where TITest : class, ITest
    {
        /// <summary>
        /// The model id is read from readModel, so a null readModel throws before any property is
        /// set.
        /// </summary>
        public CommitToStorageEvent(IImmittanceReadModel<TITest, TId, TDataId, TIDataItem> readModel, ImmittanceSubType subType, DataModificationIndicator dataModificationIndicator, CommitScope scope)
            : base(readModel.ModelId, new Guid())
        {
            ReadModel = readModel;
            DataModificationIndicator = dataModificationIndicator;
            SubType = subType;
            Scope = scope;
        }


        /// <summary>
        /// Id-only variant with no read model attached. The scope is fixed to EndTransaction, so
        /// CommitNow is always true for events built here.
        /// </summary>
        public CommitToStorageEvent(TId modelId, ImmittanceSubType subType, DataModificationIndicator dataModificationIndicator)
            : base(modelId, new Guid())
        {
            ReadModel = null;
            DataModificationIndicator = dataModificationIndicator;
            SubType = subType;
            Scope = CommitScope.EndTransaction;
        }

        public IImmittanceReadModel<TITest, TId, TDataId, TIDataItem> ReadModel { get; private set; }
        public DataModificationIndicator DataModificationIndicator { get; private set; }
        public ImmittanceSubType SubType { get; private set; }
        public CommitScope Scope { get; private set; }
        /// <summary>
        /// True for CommitImmediately and EndTransaction; any other scope gives false.
        /// </summary>
        public bool CommitNow => (Scope == CommitScope.CommitImmediately) || (Scope == CommitScope.EndTransaction);
    }
}
