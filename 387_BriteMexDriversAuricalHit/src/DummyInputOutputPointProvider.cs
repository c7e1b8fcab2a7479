/*
 * Simulates one input-output level point. Outside validation mode the gain is 32 dB up to 62 dB
 * input, and above that the output rises 0.6 dB per dB; both parts meet at 94 dB, and 85 dB gives
 * 107.8. Validation mode returns the input unchanged. Both add noise in [-0.25, 0.25).
 */
using System;

namespace BriteMex.Drivers.AuricalHit {

    public class DummyInputOutputPointProvider {

        private static Random rnd = new Random();

        public InputOutputPoint GetInputOutputPoint (double inputDB, bool validationMode)
        {
            double noise = (rnd.NextDouble() - 0.5) * 2 * 0.25;
            if (!validationMode) {
                if (inputDB <= 62) {
                    return new InputOutputPoint(inputDB, 1.00 * inputDB + 32.0 + noise);
                } else {
                    return new InputOutputPoint(inputDB,  0.60 * inputDB + 56.800000000000004 + noise);
                }
            } else {

                return new InputOutputPoint(inputDB, inputDB + noise);
            }
         }
    }
}
