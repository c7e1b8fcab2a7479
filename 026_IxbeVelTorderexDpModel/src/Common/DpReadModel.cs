using System;
using NorsaVel.DataModel;
using IxbeVel.Oae.DpModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Oae.DpModel.Common
{
	// ----------------------------------------------------
	/// <summary>
	/// Read model for a Dp (Dry Port)
	/// </summary>
	// ----------------------------------------------------
	public class DpReadModel<T>
		: ReadModel <
			T,
			DateTime,
			Dp<T>	
		>
		, IDpReadModel<T>
		where T : AggregateId
	{
		/// <summary>
		/// Holds no state of its own. All Dp&lt;T&gt; data for the id lives in the ReadModel base.
		/// </summary>
		public
		DpReadModel (T modelId) : base (modelId)
		{}
	} // class
} // ns
