/*
 * A click processor whose speaker 1 stimulus is one click per period, built from the click length,
 * period and polarity; frame handling is inherited from TeOaeClickProcessor.
 */
using System;

using BriteMex.Plugin.Oae.Logic.ZodiacOaeDevice.Calibration;

namespace BriteMex.Plugin.Oae.Logic.ZodiacOaeDevice.Processors
{
    internal class TeOaeSingleClickProcessor : TeOaeClickProcessor
    {
		public TeOaeSingleClickProcessor(double clickLength_s, double samplerate, int period_n, bool polarity, ProbeCalibrator probecal, Action<TeOaeClickResponse> handleData, double noisefloorLimit_dB) : base(clickLength_s, samplerate, period_n, polarity, probecal, handleData, noisefloorLimit_dB)
        {
			// This runs after the base constructor, so this assignment replaces anything stored
			// earlier in the speaker 1 slot.
			SetSignal(new TeOaeSingleClickSignal(clickLength_s, period_n, polarity), period_n, true);
        }
    }
}
