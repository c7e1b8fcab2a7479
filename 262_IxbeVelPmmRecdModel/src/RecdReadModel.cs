/*
 * Read-side view of a RecdTest data set that returns fallback values while no data set is present.
 */
using NorsaVel.DataModel;
using IxbeVel.Pmm.RecdModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using System;
using System.Collections.Generic;

namespace IxbeVel.Pmm.RecdModel
{
	public class RecdReadModel<TId> : ReadModel<TId, DateTime, RecdTest>, IRecdReadModel<TId>
		where TId : AggregateId
	{
		public RecdReadModel(TId id)
			: base(id)
		{
            ;
        }

		public RecdCouplerType CouplerType
		{
			get
			{
				// With no data set, the coupler type falls back to RecdCouplerType0.
				if (this.DataSet == null) return RecdCouplerType.RecdCouplerType0;
				return this.DataSet.CouplerType;
			}
		}

		public IEnumerable<RecdMeasurement> Measurements
		{
			get
			{
				if (this.DataSet == null)
				{
					// Each call returns a new empty list, so callers can enumerate without a null
					// check.
					return new List<RecdMeasurement>();
				}
				return this.DataSet.Measurements;
			}
		}

		/// <summary>
		/// When DataSet is null, the earpiece becomes EarpieceNotSet and both DateTime properties
		/// below return null.
		/// </summary>
		public Earpiece RecdEarpiece => this.DataSet?.RecdEarpiece ?? Earpiece.EarpieceNotSet;

		public DateTime? ReferencedAudiogramDataId => this.DataSet?.ReferencedAudiogramDataId;
		public DateTime? CouplerMeasurementDateTime => this.DataSet?.CouplerMeasurementDateTime;
	}
}
