/*
 * Feeds the session store from one action supplier: the supplier's Id becomes the store id, and
 * its single SessionData is the only record handed out.
 */
using System;
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Solnotia.SyraRix.Interface;
using IxbeVel.Session.GndSessionDataStore.Interface;

namespace IxbeVel.Session.GndSessionDataStore
{
	[RegisterType(typeof(IGndSessionDataSupplier))]
	public class GndSessionSupplier: IGndSessionDataSupplier
	{
		public GndSessionSupplier(ISolnotiaActionSupplier actionSupplier)
		{
			_actionSupplier = actionSupplier;
		}
		public Guid DataStoreId => _actionSupplier.Id;

		public IEnumerable<ISolnotiaSessionData> GetSuppliedData()
		{
			// Builds a new one-item list on each call, so the list holds one entry even when
			// SessionData is null.
			return new List<ISolnotiaSessionData>() { _actionSupplier.SessionData };
		}
		private readonly ISolnotiaActionSupplier _actionSupplier;
	}

	
}
