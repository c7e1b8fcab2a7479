/*
 * Exposes the tube calibration data set held by the base read model through three getters: the
 * measurements, the referenced audiogram data id and the reference mic calibration date. Each
 * getter checks the data set first and returns an empty list or null while no data set is present.
 */
using System;
using System.Collections.Generic;

using NorsaVel.DataModel;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.TubeCalibrationModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.TubeCalibrationModel
{
	public class TubeCalibrationReadModel<TId> : ReadModel<TId, DateTime, TubeCalibrationTest>, ITubeCalibrationReadModel<TId> where TId : AggregateId
	{
		public TubeCalibrationReadModel( TId id )
			: base( id ) { }

      public IEnumerable<Measurement> Measurements
      {
         get
         {
            if ( DataSet == null )
            {
               // A new empty list on every call lets callers enumerate without a null check before
               // any data exists.
               return new List<Measurement>();
            }

            return DataSet.Measurements;
         }
      }

      public DateTime? ReferencedAudiogramDataId
      {
         get
         {
            if ( DataSet == null )
            {
               return null;
            }

            return DataSet.ReferencedAudiogramDataId;
         }
      }

      public DateTime? ReferenceMicCalibrationDate
      {
          get
          {
              if (DataSet == null)
              {
                  return null;
              }

              return DataSet.ReferenceMicCalibrationDate;
          }
      }

	}
}
