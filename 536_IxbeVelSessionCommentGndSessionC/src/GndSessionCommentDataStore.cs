/*
 * Adapts the generic DataStorageBase to session comments, supplying the pieces it leaves open.
 * Each supplied action is deserialized into a journal entry and handed to SessionCommentParser,
 * which builds the comment from it. The date comes straight from the action's time. Every record
 * is read-only, and Open and Close throw, so records cannot be edited.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataStorage;
using IxbeVel.Solnotia.SyraRix.Interface;
using IxbeVel.SessionComment.ActionDeserializer.Interface;
using IxbeVel.SessionComment.GndSessionCommentDataStore.Interface;
using IxbeVel.SessionComment.SessionCommentModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using BriteMex.Data.JournalEntry100;

namespace IxbeVel.SessionComment.GndSessionCommentDataStore {
  [RegisterType(typeof (ISessionCommentDataStore))]
  public class GndSessionCommentDataStore : DataStorageBase<SessionCommentId,
                                                           System.DateTime,
                                                           SessionCommentModel.Interface.SessionComment,
                                                           ISolnotiaActionData>,
                                                     ISessionCommentDataStore,
                                                     IGlobalSingletonDependency
  {
    /// <summary>
    /// Used only by ExtractData to turn raw action data into a journal entry.
    /// </summary>
    private readonly ISessionCommentActionDeserializer _actionDeserializer;

    /// <summary>
    /// The messenger, supplier and logger go only to the base class; this class keeps just the
    /// deserializer.
    /// </summary>
    public GndSessionCommentDataStore(ISessionCommentActionDeserializer actionDeserializer, IMessenger messenger, IGndSessionCommentActionSupplier dataSupplier, ILogger logger) : base(messenger, dataSupplier, logger) {
      _actionDeserializer = actionDeserializer;
    }

    protected override SessionCommentId CreateNewModelId() {
      // The id is a fresh random Guid on each call, so it is not derived from the action's
      // content.
      return new SessionCommentId(System.Guid.NewGuid());
    }

    protected override SessionCommentModel.Interface.SessionComment ExtractData(ISolnotiaActionData suppliedData) {
      JournalEntry journalEntry = _actionDeserializer.Deserialize(suppliedData);

      // When deserialization yields no entry, the method returns null rather than throwing,
      // leaving the base class to deal with a missing comment.
      if (journalEntry != null) {
        SessionCommentParser parser = new SessionCommentParser(journalEntry);

        return parser.Parse();
      }

      return null;
    }

    protected override System.DateTime ExtractDateOfMeasurement(ISolnotiaActionData suppliedData) {
      // The date is taken from the action itself, not from anything inside the deserialized
      // journal entry.
      return suppliedData.ActionTime;
    }

    protected override bool ExtractReadOnly(ISolnotiaActionData suppliedData) {
      // This is true for every action regardless of content, which matches Open and Close refusing
      // to edit.
      return true;
    }

      // Read-only records of a stored session, as the other Solnotia stores: never opened for editing.
      public override bool Open(SessionCommentId modelId)
      {
          throw new NotSupportedException("We do not support open and close of data for editing.");
      }

      public override bool Close(SessionCommentId modelId)
      {
          throw new NotSupportedException("We do not support open and close of data for editing.");
      }
  }
}
