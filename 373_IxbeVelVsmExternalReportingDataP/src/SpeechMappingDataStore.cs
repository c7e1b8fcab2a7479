/*
 * Provides speech mapping tests for one ear to the generic VSM data storage. Each supplied
 * container is turned into a SpeechMappingTest by a fresh SpeechMappingDataParser. Its measurement
 * date is the newest pretest curve timestamp. The debug service is only passed through to the
 * parser. Read-only handling and the rejection of open and close come from VsmDataStorageBase.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Pmm.DorreFen.Interface;
using IxbeVel.Pmm.SpeechMappingModel.Interface;
using BriteMex.Modules.FftCurve.Interface;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using System;
using System.Linq;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;

namespace IxbeVel.Vsm.ExternalReportingDataProvider
{
    [RegisterType(typeof(ISpeechMappingDataStorage<>))]
    public class SpeechMappingDataStore<TModelId> : VsmDataStorageBase<TModelId, SpeechMappingTest>,
                                                    ISpeechMappingDataStorage<TModelId>
        where TModelId : Pmm.Interface.ModelIdWithEarSide, new()
    {
        private readonly IDebug _debug;
        public SpeechMappingDataStore(IMessenger messenger,
                                      IVsmStorageDataSupplier<TModelId> dataSupplier,
                                      IDebug debug,
                                      ILogger logger) : base(messenger, dataSupplier, logger)
        {
            _debug = debug;
        }

        protected override SpeechMappingTest ExtractData(VsmDataContainer suppliedData)
        {
            return new SpeechMappingDataParser(suppliedData.Content,
                                        suppliedData.ReferencedAudiogramDataId,
                                        _debug).ParseSpeechMappingTest();
        }

        protected override DateTime ExtractDateOfMeasurement(VsmDataContainer suppliedData)
        {
            // The null-conditional chain makes a missing container, content or pretest list, or an
            // empty list, compare as false, so all those cases return DateTime.MinValue.
            if (suppliedData?.Content?[MeasurementType.Pretest]?.Count > 0)
            {
                // Null curve sets or missing legends sort as DateTime.MinValue, so the latest real
                // timestamp comes first. For example, stamps of 10:00, null and 11:30 yield 11:30.
                var result = new IndexerWrapper<FftCurves>(x => suppliedData.Content[MeasurementType.Pretest][x],
                    suppliedData.Content[MeasurementType.Pretest].Count).OrderByDescending(y => y?.Legend?.Timestamp ?? DateTime.MinValue).FirstOrDefault();

                return result?.Legend.Timestamp ?? DateTime.MinValue;
            }

            return DateTime.MinValue;
        }
    }
}
