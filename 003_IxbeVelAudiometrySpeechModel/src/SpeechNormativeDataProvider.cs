/*
 * Declares an internal class that has no fields, constructors or methods.
 */
using IxbeVel.Audiometry.SpeechModel.Interface;

namespace IxbeVel.Audiometry.SpeechModel
{
    class SpeechNormativeDataProvider
    {
    }
}
