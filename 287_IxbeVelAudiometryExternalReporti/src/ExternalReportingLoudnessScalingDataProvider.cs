/*
 * Adapts loudness-scaling containers into LoudnessScalingTest models for one ear, where the ear
 * follows from the generic id type. ExtractData wraps the single supplied content in a list and
 * passes it, the ear, debug and logger to LoudnessScalingParser; the measurement date comes from
 * the container.
 */
using System;
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Audiometry.VelvoVia.Interface;
using IxbeVel.Audiometry.Interface;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;
using BriteMex.LoudnessScaling.DataUtil;

namespace IxbeVel.Audiometry.ExternalReportingDataProvider
{
    [RegisterType(typeof(ILoudnessScalingDataStorage<>))]
    public class ExternalReportingLoudnessScalingDataProvider<TModelId> :
        LoudnessScalingDataStorageBase<TModelId, LoudnessScalingModel.Interface.LoudnessScalingTest,
            ILoudnessScalingStorageDataSupplier<TModelId>>, ILoudnessScalingDataStorage<TModelId>
        where TModelId : AggregateId, new()
    {
        public ExternalReportingLoudnessScalingDataProvider(IMessenger messenger,
            ILoudnessScalingStorageDataSupplier<TModelId> dataSupplier, IDebug debug, ILogger logger)
            : base(messenger, dataSupplier, logger)
        {
            _debug = debug;
            _logger = logger;
        }

        /// <summary>
        /// Picks the ear from TModelId. IsAssignableFrom is true when TModelId is the left or right
        /// id type or one of its base types. The left check runs first, so a shared base type such
        /// as AggregateId would yield Left. Any other type triggers a debug failure and still falls
        /// back to Left.
        /// </summary>
        private Ear Ear
        {
            get
            {
                if (typeof(TModelId).IsAssignableFrom(typeof(LoudnessScalingModel.Interface.LoudnessScalingLId)))
                {
                    return Ear.Left;
                }
                if (typeof(TModelId).IsAssignableFrom(typeof(LoudnessScalingModel.Interface.LoudnessScalingRId)))
                {
                    return Ear.Right;
                }
                _debug.Fail("Unexpected Type of TModelId");
                return Ear.Left;
            }
        }

        protected override LoudnessScalingModel.Interface.LoudnessScalingTest ExtractData(LoudnessScalingDataContainer suppliedData)
        {
            // The parser takes a list, so the single supplied content is wrapped in a one-element
            // list.
            return LoudnessScalingParser.ParseLoudnessScaling(new List<LoudnessScalingData>() {suppliedData.Content}, Ear, _debug, _logger);
        }

        protected override DateTime ExtractDateOfMeasurement(LoudnessScalingDataContainer suppliedData)
        {
            return suppliedData.DateOfMeasurement;
        }

        private readonly IDebug _debug;
        /// <summary>
        /// Kept so the logger can be passed on to the parser as well as to the base class.
        /// </summary>
        private ILogger _logger;
    }
}
