/*
 * Provides read-only storage of REUR tests for one ear side. The generic base handles storage, and
 * this class supplies id creation and data extraction. Each supplied action is deserialized into a
 * session, parsed by ReurParser into a ReurTest, and dated by the action's time. Two registered
 * subclasses bind the class to the left or right supplier and id types.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataStorage;
using IxbeVel.Solnotia.SyraRix.Interface;
using IxbeVel.Pmm.TelbeNix.Interface;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.ReurModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;
using BriteMex.Data.RemHit.Rem200_7XML;
using IxbeVel.Pmm.ActionDeserializer.Interface;
using IxbeVel.Pmm.IxteFen;

namespace IxbeVel.Pmm.TelbeNix
{
   /// <summary>
   /// TModelId selects the ear side, and only ReurLId and ReurRId are accepted when new ids are
   /// created.
   /// </summary>
   public class TelbeNix<TModelId, TSupplierId>
      : DataStorageBase<TModelId, DateTime, ReurTest, ISolnotiaActionData>, IReurDataStorage<TModelId>
      where TModelId : ModelIdWithEarSide, new()
      where TSupplierId : AggregateId
   {
      private readonly IPmmActionDeserializer _pmmActionDeserializer;

      public TelbeNix(IMessenger messenger,
                              ISolnotiaPmmActionSupplier<TSupplierId> dataSupplier,
                              IPmmActionDeserializer pmmActionDeserializer,
                              ILogger logger)
         : base(messenger, dataSupplier, logger)
      {
         _pmmActionDeserializer = pmmActionDeserializer;
      }

      /// <summary>
      /// Picks the concrete id by comparing the generic type. The cast goes through object because
      /// C# will not convert a concrete class directly to a type parameter. Any other TModelId
      /// throws.
      /// </summary>
      protected override TModelId CreateNewModelId()
      {
         if (typeof (TModelId) == typeof (ReurLId))
         {
            return (TModelId) (object) new ReurLId();
         }
         if (typeof (TModelId) == typeof (ReurRId))
         {
            return (TModelId) (object) new ReurRId();
         }

         throw new InvalidOperationException("Unexpected type");
      }

      protected override ReurTest ExtractData(ISolnotiaActionData suppliedData)
      {
         // A null session produces null instead of a test.
         var reurSession = _pmmActionDeserializer.Deserialize(suppliedData);
         if (reurSession != null)
         {
            // The referenced audiogram id is read from the raw action rather than from the
            // session, and is passed in alongside it.
            var remParser = new ReurParser(reurSession, RemParser.ExtractReferencedAudiogramDataId(suppliedData));
            return remParser.ParseReurTest();
         }
         return null;
      }

      protected override DateTime ExtractDateOfMeasurement(ISolnotiaActionData suppliedData)
      {
         // The date of measurement is the action's time, not the timestamp parsed inside the
         // measurement.
         return suppliedData.ActionTime;
      }

      protected override bool ExtractReadOnly(ISolnotiaActionData suppliedData)
      {
         // Every action is reported as read-only, which matches Open and Close always throwing.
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
      /// Like Open, closing is unsupported and always throws.
      /// </summary>
      public override bool Close(TModelId modelId)
      {
         throw new NotSupportedException("We do not support open and close of data for editing.");
      }
   }

   /// <summary>
   /// Registered as the left-ear storage, using ReurLId ids fed by the LeftSupplierId supplier.
   /// </summary>
   [RegisterType(typeof (IReurDataStorage<ReurLId>))]
   public class SolnotiaReurLDataStore : TelbeNix<ReurLId, LeftSupplierId>
   {
      public SolnotiaReurLDataStore(IMessenger messenger,
                               ISolnotiaPmmActionSupplier<LeftSupplierId> dataSupplier,
                               IPmmActionDeserializer pmmActionDeserializer,
                               ILogger logger)
         : base(messenger, dataSupplier, pmmActionDeserializer, logger)
      {
      }
   }

   /// <summary>
   /// Registered as the right-ear storage, using ReurRId ids fed by the RightSupplierId supplier.
   /// </summary>
   [RegisterType(typeof (IReurDataStorage<ReurRId>))]
   public class SolnotiaReurRDataStore : TelbeNix<ReurRId, RightSupplierId>
   {
      public SolnotiaReurRDataStore(IMessenger messenger,
                               ISolnotiaPmmActionSupplier<RightSupplierId> dataSupplier,
                               IPmmActionDeserializer pmmActionDeserializer,
                               ILogger logger)
         : base(messenger, dataSupplier, pmmActionDeserializer, logger)
      {
      }
   }
}
