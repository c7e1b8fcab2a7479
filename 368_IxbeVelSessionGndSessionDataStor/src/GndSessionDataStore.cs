/*
 * Turns supplied session records into read-only Session models for a generic data store.
 * Construction hands the messenger, supplier and logger to the base class. The overrides give each
 * model a new random id, build its content with SessionParser, use the record's SessionTime as its
 * date and mark it read-only.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataStorage;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Solnotia.SyraRix.Interface;
using IxbeVel.Session.GndSessionDataStore.Interface;
using IxbeVel.Session.SessionModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Session.GndSessionDataStore
{
	[RegisterType(typeof(ISessionDataStore))]
	public class GndSessionDataStore : DataStorageBase<SessionId, DateTime, Session.SessionModel.Interface.Session, ISolnotiaSessionData>, ISessionDataStore
	{
		public GndSessionDataStore(IMessenger messenger, IGndSessionDataSupplier dataSupplier, ILogger logger) : 
			base(messenger, dataSupplier, logger)
		{
		}
		/// <summary>
		/// Every call makes a new GUID-based id, so the id never comes from the supplied record.
		/// </summary>
		protected override SessionId CreateNewModelId()
		{
			return new SessionId(Guid.NewGuid());
		}

		/// <summary>
		/// Each record gets its own SessionParser, which maps its fields into client and examiner
		/// parts.
		/// </summary>
		protected override Session.SessionModel.Interface.Session ExtractData(ISolnotiaSessionData suppliedData)
		{
			return new SessionParser(suppliedData).ParseSession();
		}

		protected override DateTime ExtractDateOfMeasurement(ISolnotiaSessionData suppliedData)
		{
			return suppliedData.SessionTime;
		}		

		/// <summary>
		/// Returns true for every record, whatever it contains.
		/// </summary>
		protected override bool ExtractReadOnly(ISolnotiaSessionData suppliedData)
		{
			return true;
		}

		// Read-only records of a stored session, as the other Solnotia stores: never opened for editing.
		public override bool Open(SessionId modelId)
		{
			throw new NotSupportedException("We do not support open and close of data for editing.");
		}

		/// <summary>
		/// Throws for every id, just as Open does.
		/// </summary>
		public override bool Close(SessionId modelId)
		{
			throw new NotSupportedException("We do not support open and close of data for editing.");
		}
	}	
}
