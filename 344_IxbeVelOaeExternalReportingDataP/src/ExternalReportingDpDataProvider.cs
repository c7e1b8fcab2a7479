/*
 * A storage provider for DP-gram data. The base class works with OaeDataContainer<DpCurve> from
 * the supplier. ExtractData turns the container's curves and probe-fit data into a Dp through
 * DpGramParser, and ExtractDateOfMeasurement reports the container's own date. The class is
 * registered against the open generic IDpGramDataStorage<>.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Oae.DpModel.Interface;
using IxbeVel.Oae.DpModel.Interface.DpGram;
using IxbeVel.Oae.DrariTor.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;
using BriteMex.Plugin.Oae.Common.Types;

namespace IxbeVel.Oae.ExternalReportingDataProvider
{
    [RegisterType(typeof(IDpGramDataStorage<>))]
    public class ExternalReportingDpDataProvider<TModelId>
        : ExternalReportingDataProviderBase<TModelId,
                                            Dp<TModelId>,
                                            IDpDataStorageSupplier<TModelId>,
                                            DpCurve>,
        IDpGramDataStorage<TModelId>
        where TModelId : AggregateId, new()
    {
        public ExternalReportingDpDataProvider(
            IMessenger messenger,
            IDpDataStorageSupplier<TModelId> dataSupplier,
            ILogger logger) : 
            base(messenger, dataSupplier, logger)
        {
        }

        protected override Dp<TModelId> ExtractData(OaeDataContainer<DpCurve> suppliedData)
        {
            // The check compares exact types, so only the left and right DP-gram IDs are accepted.
            // Any other ID type, including a subclass of either, reaches the ArgumentException
            // below.
            if (typeof(TModelId) == typeof(DpGramLId) || typeof(TModelId) == typeof(DpGramRId))
            {
                return DpGramParser<TModelId>.ParseDpGram(suppliedData.MeasurementContent, suppliedData.ProbefitContent);
            }

            throw new ArgumentException(string.Format(
                "Unknown Model It Type. Expected DpGramLId, DpGramRId. Provided type {0}", typeof(TModelId).Name));
        }

        /// <summary>
        /// The date comes straight from the container, not from any curve's timestamp.
        /// </summary>
        protected override DateTime ExtractDateOfMeasurement(OaeDataContainer<DpCurve> suppliedData)
        {
            return suppliedData.DateOfMeasurement;
        }
    }
}
