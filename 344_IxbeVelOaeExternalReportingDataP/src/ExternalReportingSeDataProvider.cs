/*
 * A storage provider for SE OAE data. It works on OaeDataContainer<TeSeOaeData> and hands the
 * measurement and probe-fit content to SeOaeParser. ExtractDateOfMeasurement passes the
 * container's date through. The class is registered against the open generic ISeDataStorage<>.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Oae.DraveTo.Interface;
using IxbeVel.Oae.TeSeModel.Interface;
using IxbeVel.Oae.TeSeModel.Interface.SeOae;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;
using BriteMex.Plugin.Oae.Common.Types;

namespace IxbeVel.Oae.ExternalReportingDataProvider
{
    [RegisterType(typeof(ISeDataStorage<>))]
    public class ExternalReportingSeDataProvider<TModelId>
        : ExternalReportingDataProviderBase<TModelId,
                                            TeSe<TModelId>,
                                            ITeSeDataStorageSupplier<TModelId>,
                                            TeSeOaeData>,
        ISeDataStorage<TModelId>
        where TModelId : AggregateId, new()
    {
        public ExternalReportingSeDataProvider(
            IMessenger messenger,
            ITeSeDataStorageSupplier<TModelId> dataSupplier,
            ILogger logger) :
            base(messenger, dataSupplier, logger)
        {
        }

        protected override TeSe<TModelId> ExtractData(OaeDataContainer<TeSeOaeData> suppliedData)
        {
            // The check is exact type equality on the left and right SE IDs. Any other type
            // argument, including a TE ID, reaches the ArgumentException below.
            if (typeof(TModelId) == typeof(SeOaeLId) || typeof(TModelId) == typeof(SeOaeRId))
            {
                return SeOaeParser<TModelId>.ParseSeOae(suppliedData.MeasurementContent, suppliedData.ProbefitContent);
            }

            throw new ArgumentException(string.Format(
                "Unknown Model It Type. Expected SeOaeLId or SeOaeRId. Provided type {0}", typeof(TModelId).Name));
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
