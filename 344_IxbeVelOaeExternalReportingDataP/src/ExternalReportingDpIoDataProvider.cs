/*
 * A storage provider for DpIo data, built on the same base and supplier type as the DP-gram
 * provider. ExtractData converts the container through DpIoParser, and ExtractDateOfMeasurement
 * passes the container's date through. The class is registered against the open generic
 * IDpIoDataStorage<>.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Oae.DpModel.Interface;
using IxbeVel.Oae.DpModel.Interface.DpIo;
using IxbeVel.Oae.DrariTor.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;
using BriteMex.Plugin.Oae.Common.Types;

namespace IxbeVel.Oae.ExternalReportingDataProvider
{
    [RegisterType(typeof(IDpIoDataStorage<>))]
    public class ExternalReportingDpIoDataProvider<TModelId>
        : ExternalReportingDataProviderBase<TModelId,
                                            Dp<TModelId>,
                                            IDpDataStorageSupplier<TModelId>,
                                            DpCurve>,
        IDpIoDataStorage<TModelId>
        where TModelId : AggregateId, new()
    {
        public ExternalReportingDpIoDataProvider(
            IMessenger messenger,
            IDpDataStorageSupplier<TModelId> dataSupplier,
            ILogger logger) :
            base(messenger, dataSupplier, logger)
        {
        }

        protected override Dp<TModelId> ExtractData(OaeDataContainer<DpCurve> suppliedData)
        {
            // Only the exact left and right DpIo ID types pass this check. Other type arguments
            // can still construct the class, but every extraction throws the ArgumentException
            // below.
            if (typeof(TModelId) == typeof(DpIoLId) || typeof(TModelId) == typeof(DpIoRId))
            {
                return DpIoParser<TModelId>.ParseDpIo(suppliedData.MeasurementContent, suppliedData.ProbefitContent);
            }

            throw new ArgumentException(string.Format(
                "Unknown Model It Type. Expected DpIoLId or DpIoRId. Provided type {0}", typeof(TModelId).Name));
        }

        /// <summary>
        /// The date comes from the container itself, not from the parsed tests.
        /// </summary>
        protected override DateTime ExtractDateOfMeasurement(OaeDataContainer<DpCurve> suppliedData)
        {
            return suppliedData.DateOfMeasurement;
        }
    }
}
