/*
 * Converts the pretest FFT curves of one ear's recorded data into a SpeechMappingTest, tagged with
 * the referenced audiogram id. Null curve sets are skipped. Each remaining one becomes a
 * measurement that carries its legend index, timestamp, text and colour. Its reference level and
 * its average and peak curve values are divided by ten. The points are produced lazily through
 * IndexerWrapper, so the source is read when the result is enumerated, not when this method runs.
 */
using BriteMex.Modules.FftCurve.Interface;
using IxbeVel.MeasurementMetaData.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.SpeechMappingModel.Interface;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;

namespace IxbeVel.Vsm.ExternalReportingDataProvider
{
    public class SpeechMappingDataParser
    {
        private RecordedFftDataOneEar _source;
        private DateTime? _referencedAudiogramDataId;
        private IDebug _debug;

        private IEnumerable<SpeechMappingMeasurement> _measurements;

        public SpeechMappingDataParser(RecordedFftDataOneEar source,
                                       DateTime? referencedAudiogramDataId,
                                       IDebug debug)
        {
            _source = source;
            _referencedAudiogramDataId = referencedAudiogramDataId;
            _debug = debug;
        }

        public SpeechMappingTest ParseSpeechMappingTest()
        {
            // The sequence is built only on the first call and reused afterwards, but because it
            // is lazy it reflects the source's contents at enumeration time. An average value of
            // 650 becomes a point level of 65. Peak points carry NaN in their two middle values.
            _measurements = _measurements ?? (_measurements = new IndexerWrapper<FftCurves>(x => _source[MeasurementType.Pretest][x],
                _source[MeasurementType.Pretest].Count)
                .Where(z => z!= null)
                .Select(y=>
                    new SpeechMappingMeasurement(y.Legend.MeasurementIndex, y.Legend.Timestamp, null, string.Empty, 
                        (new IndexerWrapper<MeasurementPoint>(x => new MeasurementPoint(y.AverageCurve.Frequency(x), 0, y.AverageCurve[x]/10), y.AverageCurve.Length)),
                    y.ReferenceLevel/10, y.Legend.LegendText, y.Legend.Color,
                        new IndexerWrapper<DynamicCurvePoint>(
                            x => new DynamicCurvePoint(y.PeakCurve.Frequency(x), double.NaN, double.NaN, y.PeakCurve[x]/10),y.PeakCurve.Length)))
                );

            return new SpeechMappingTest(_referencedAudiogramDataId, _measurements);
        }
    }
}
