/*
 * Pairs one speech mapping measurement with the ear it belongs to; both are set once in the
 * constructor and only read afterwards.
 */
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.SpeechMappingModel.Interface;

namespace IxbeVel.Pmm.SpeechMappingPresentation
{
    internal class Container
    {
        public Container(SpeechMappingMeasurement measurement, Ear side)
        {
            Measurement = measurement;
            Side = side;
        }
        public SpeechMappingMeasurement Measurement { get; private set; }
        public Ear Side { get; private set; }
    }
}
