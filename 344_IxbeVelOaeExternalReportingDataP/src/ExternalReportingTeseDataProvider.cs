/*
 * A storage provider for TE OAE data. It shares the TeSeOaeData container and supplier type with
 * the SE provider but converts through TeOaeParser. ExtractDateOfMeasurement passes the
 * container's date through. The class is registered against the open generic ITeSeDataStorage<>.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Oae.DraveTo.Interface;
using IxbeVel.Oae.TeSeModel.Interface;
using IxbeVel.Oae.TeSeModel.Interface.TeOae;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;
using BriteMex.Plugin.Oae.Common.Types;

namespace IxbeVel.Oae.ExternalReportingDataProvider
{
    [RegisterType(typeof(ITeSeDataStorage<>))]
    public class ExternalReportingTeseDataProvider<TModelId>
        : ExternalReportingDataProviderBase<TModelId,
                                            TeSe<TModelId>,
                                            ITeSeDataStorageSupplier<TModelId>,
                                            TeSeOaeData>,
        ITeSeDataStorage<TModelId>
        where TModelId : AggregateId, new()
    {
        public ExternalReportingTeseDataProvider(
            IMessenger messenger,
            ITeSeDataStorageSupplier<TModelId> dataSupplier,
            ILogger logger) :
            base(messenger, dataSupplier, logger)
        {
        }

        protected override TeSe<TModelId> ExtractData(OaeDataContainer<TeSeOaeData> suppliedData)
        {
            // Only the exact left and right TE IDs are accepted. The SE IDs use the same container
            // type, but they are rejected here with the ArgumentException below.
            if (typeof(TModelId) == typeof(TeOaeLId) || typeof(TModelId) == typeof(TeOaeRId))
            {
                return TeOaeParser<TModelId>.ParseTeOae(suppliedData.MeasurementContent, suppliedData.ProbefitContent);
            }

            throw new ArgumentException(string.Format(
                "Unknown Model It Type. Expected TeOaeLId, TeOaeRId. Provided type {0}", typeof(TModelId).Name));
        }

        /// <summary>
        /// The date comes straight from the container, independent of the parsed content.
        /// </summary>
        protected override DateTime ExtractDateOfMeasurement(OaeDataContainer<TeSeOaeData> suppliedData)
        {
            return suppliedData.DateOfMeasurement;
        }
    }
}
