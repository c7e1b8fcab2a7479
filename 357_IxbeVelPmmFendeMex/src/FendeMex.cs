/*
 * Turns supplied Solnotia action data into read-only ReorTest models, keyed by a model id and the
 * DateTime of measurement, on top of DataStorageBase. The constructor hands the messenger,
 * supplier and logger to the base, and the overrides supply each piece the base needs: a fresh
 * model id, the parsed test, the action time as the measurement date and a read-only flag. Parsing
 * first deserializes the action, then hands the session and the referenced audiogram id to
 * ReorParser. Two concrete subclasses pair the left and right id types with their matching
 * supplier id types and register for the storage interface of that id.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataStorage;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Solnotia.SyraRix.Interface;
using IxbeVel.Pmm.ActionDeserializer.Interface;
using IxbeVel.Pmm.FendeMex.Interface;
using IxbeVel.Pmm.ReorModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;
using IxbeVel.Pmm.Interface;

// ReSharper disable RedundantExtendsListEntry

namespace IxbeVel.Pmm.FendeMex
{
    /// <summary>
    /// TModelId picks the side, and TSupplierId must match that side's supplier, as the two
    /// subclasses below pair them.
    /// </summary>
    public class FendeMex<TModelId, TSupplierId> :
        DataStorageBase<TModelId, DateTime, ReorTest, ISolnotiaActionData>, 
        IReorDataStorage<TModelId>,
        IDataStorage<TModelId, DateTime>,
        IGlobalSingletonDependency
            where TModelId : ModelIdWithEarSide, new()
            where TSupplierId : AggregateId
    {
        /// <summary>
        /// Turns raw action data into a RemSession, or null, for ExtractData.
        /// </summary>
        private readonly IPmmActionDeserializer _pmmActionDeserializer;

        public FendeMex(IMessenger messenger, 
            ISolnotiaPmmActionSupplier<TSupplierId> dataSupplier, 
            IPmmActionDeserializer pmmActionDeserializer,
            ILogger logger) : 
                base(messenger, dataSupplier, logger)
        {
            _pmmActionDeserializer = pmmActionDeserializer;
        }

        /// <summary>
        /// Only ReorLId and ReorRId are supported, and any other TModelId throws; the detour
        /// through object is needed because a concrete type cannot be cast straight to a generic
        /// parameter.
        /// </summary>
        protected override TModelId CreateNewModelId()
        {
            if (typeof(TModelId) == typeof(ReorLId))
            {
                return (TModelId) (object) new ReorLId();
            }
            
            if (typeof(TModelId) == typeof(ReorRId))
            {
                return (TModelId) (object) new ReorRId();
            }
            
            throw new InvalidOperationException("Unexpected type");
        }
        protected override ReorTest ExtractData(ISolnotiaActionData suppliedData)
        {
            // A null session makes the method return null instead of building a parser.
            var remSession = _pmmActionDeserializer.Deserialize(suppliedData);
            if (remSession != null)
            {
                // The referenced audiogram id is read from the raw supplied data, not from the
                // deserialized session.
                var remParser = new ReorParser(remSession, IxteFen.RemParser.ExtractReferencedAudiogramDataId(suppliedData));
                return remParser.ParseReorTest();
            }
            return null;
        }
        protected override DateTime ExtractDateOfMeasurement(ISolnotiaActionData suppliedData)
        {
            return suppliedData.ActionTime;
        }

        /// <summary>
        /// Every item is read-only, which matches Open and Close refusing to edit.
        /// </summary>
        protected override  bool ExtractReadOnly(ISolnotiaActionData suppliedData)
        {
            return true;
        }

        /// <summary>
        /// The stored actions are read only; they are never opened for editing.
        /// </summary>
        public override bool Open(TModelId modelId)
        {
            throw new NotSupportedException("We do not support open and close of data for editing.");
        }

        /// <summary>
        /// Throws in the same way as Open, so no edit cycle can start or end.
        /// </summary>
        public override bool Close(TModelId modelId)
        {
            throw new NotSupportedException("We do not support open and close of data for editing.");
        }
    }

    /// <summary>
    /// Binds the left-side id and supplier types and exposes the store through the interface for
    /// ReorLId.
    /// </summary>
    [RegisterType(typeof(IReorDataStorage<ReorLId>))]
    public class SolnotiaReorLDataStore : FendeMex<ReorLId, LeftSupplierId>
    {
        public SolnotiaReorLDataStore(IMessenger messenger, 
            ISolnotiaPmmActionSupplier<LeftSupplierId> dataSupplier, 
            IPmmActionDeserializer pmmActionDeserializer,
            ILogger logger) : base(messenger, dataSupplier, pmmActionDeserializer, logger)
        {
        }
    }

    /// <summary>
    /// Binds the right-side id and supplier types in the same way, under the interface for ReorRId.
    /// </summary>
    [RegisterType(typeof(IReorDataStorage<ReorRId>))]
    public class SolnotiaReorRDataStore : FendeMex<ReorRId, RightSupplierId>
    {
        public SolnotiaReorRDataStore(IMessenger messenger, 
            ISolnotiaPmmActionSupplier<RightSupplierId> dataSupplier, 
            IPmmActionDeserializer pmmActionDeserializer,
            ILogger logger) : base(messenger, dataSupplier, pmmActionDeserializer, logger)
        {
        }
    }
}
