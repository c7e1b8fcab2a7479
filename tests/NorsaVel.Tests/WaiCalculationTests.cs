/*
 * Checks the admittance calibration and the calibration cavities against a made-up probe whose
 * source transfer and admittance are known at every frequency. Measure passes a cavity's own
 * admittance through the probe model to get its transfer readings, and Cavity attaches those
 * readings to a simple-volume cavity so an AdmittanceCalibrator can accept it. The calibrator
 * tests add every cavity first, then call Calculate, and only then read Calibration. The other
 * tests build cavities from text labels and fit a pipe's length to synthetic readings.
 */
using System;
using System.Linq;
using System.Numerics;
using NorsaVel.WAICalculation;
using NorsaVel.WAICalculation.Cavities;
using NUnit.Framework;

namespace NorsaVel.Tests
{
    [TestFixture]
    public class WaiCalculationTests
    {
        /// <summary>
        /// The six frequencies every calibrator test shares; the first test reads the measured
        /// array by position, where index 1 is 226 Hz and index 2 is 500 Hz.
        /// </summary>
        static readonly double[] Frequencies = { 125, 226, 500, 678, 1000, 2000 };

        // A made-up probe: source transfer H0 and source admittance Y0 per frequency.
        static Tuple<Complex, Complex> Probe(double f)
        {
            // Both parts grow with frequency, so the probe differs at each one; at 1000 Hz, for
            // example, H0 is 1.25 + 0.2i and Y0 is 0.3 + 2.5i.
            return Tuple.Create(new Complex(1.0 + f / 4000, 0.2), new Complex(0.3, 1.5 + f / 1000));
        }

        // What the probe would read in a cavity of admittance y: Y = Y0 (H0 / h - 1).
        static Complex[] Measure(ICalibrationCavity cavity)
        {
            // Solving Y = Y0 (H0 / h - 1) for h gives h = H0 / (Y / Y0 + 1); a cavity with zero
            // admittance would read exactly H0.
            return Frequencies.Select(f => Probe(f).Item1 / (cavity.Y(f) / Probe(f).Item2 + 1)).ToArray();
        }

        /// <summary>
        /// Each cavity's measurement is its own ideal admittance passed through the probe, so a
        /// correct calibration has to recover that admittance exactly.
        /// </summary>
        static ICalibrationCavity Cavity(double volume)
        {
            var cavity = new SimpleVolumeCavity(volume);
            // The readings use the calibrator's frequency list, because AddMeasurement refuses a
            // cavity measured on other frequencies.
            cavity.SetMeasurement(Frequencies, Measure(cavity));
            return cavity;
        }

        [Test]
        public void CalibrationInThreeCavitiesMeasuresAnUnknownVolume()
        {
            // As the admittance calibration controller does it: one measurement per cavity, then
            // the calibration converts a new reading to admittance.
            var calibrator = new AdmittanceCalibrator(Frequencies);
            calibrator.AddMeasurement(Cavity(0.5));
            calibrator.AddMeasurement(Cavity(2.0));
            calibrator.AddMeasurement(Cavity(5.0));
            // Calculate runs only after every cavity has been added, and Calibration is read only
            // after it.
            calibrator.Calculate();
            var calibration = calibrator.Calibration;

            var ear = new SimpleVolumeCavity(1.0);
            var h = Measure(ear);
            // The 1 ml reading at 226 Hz must convert back to a purely imaginary admittance of 1;
            // at 500 Hz the imaginary part grows with frequency, to 500 / 226, about 2.21.
            var y226 = calibration.Y(226, h[1]);

            Assert.AreEqual(0, y226.Real, 1e-9);
            Assert.AreEqual(1.0, y226.Imaginary, 1e-9);
            Assert.AreEqual(500.0 / 226, calibration.Y(500, h[2]).Imaginary, 1e-9);
        }

        [Test]
        public void FrequenciesWithFewerThanTwoValidCavitiesAreLeftOut()
        {
            // 5 ml holds to 250 Hz and 2 ml to 678 Hz; above that only the 0.5 ml cavity is left.
            var calibrator = new AdmittanceCalibrator(Frequencies);
            calibrator.AddMeasurement(Cavity(0.5));
            calibrator.AddMeasurement(Cavity(2.0));
            calibrator.AddMeasurement(Cavity(5.0));
            // With the HZ fit method a frequency is kept only where at least two cavities are
            // valid, so 1000 and 2000 Hz are dropped.
            calibrator.Calculate(FitMethod.HZ);

            var calibration = calibrator.Calibration;
            CollectionAssert.AreEqual(new double[] { 125, 226, 500, 678 }, calibration.Frequencies);
            // A frequency that was left out also reports as not valid.
            Assert.IsFalse(calibration.IsValid(1000));
        }

        [Test]
        public void AnUpperCaseConductanceLabelGivesItsCavity()
        {
            // The label is in upper case and must still be recognised; the expected admittance at
            // 1000 Hz is the real value 2.0 with no imaginary part.
            var cavity = CavityUtils.CalibrationCavityFromString("GNOOHM_500");

            Assert.IsNotNull(cavity);
            Assert.AreEqual(new Complex(2.0, 0), cavity.Y(1000));
        }

        [Test]
        public void ATubeLabelGivesAPipeCavity()
        {
            Assert.IsTrue(CavityUtils.IsCalibrationCavity("gnotube_20_4mm"));
            Assert.IsInstanceOf<PipeCavity>(CavityUtils.CalibrationCavityFromString("gnotube_20_4mm"));
        }

        [Test]
        public void ATubeLabelGivesTheLengthFirstAndThenTheDiameter()
        {
            var cavity = CavityUtils.CalibrationCavityFromString("gnopipe_20_4mm");

            // Comparing with PipeCavity(20, 4) fixes the order: the label's first number is the
            // length and its second the diameter.
            Assert.AreEqual(new PipeCavity(20, 4).Y(1000), cavity.Y(1000));
        }

        [Test]
        public void APipeFitFindsTheLengthOfThePipe()
        {
            // The probe measures a 30 mm pipe below its first resonance; the fit starts from the
            // 32.3 mm written on it.
            var frequencies = new double[] { 226, 500, 1000, 1500, 2000 };
            var pipe = new PipeCavity(30, 4);
            var h = frequencies.Select(f => Probe(f).Item1 / (pipe.Y(f) / Probe(f).Item2 + 1)).ToArray();
            // The readings come from a 30 mm pipe, while the cavity to be fitted starts at 32.3 mm
            // with the same 4 mm diameter.
            var fitted = new PipeCavity(32.3, 4, frequencies, h);

            // The fit is given the probe's H0 and Y0 tuple for each frequency and must move the
            // length until the modelled admittance matches the readings.
            fitted.FitParametersTo(frequencies.Select(Probe).ToArray());

            foreach (var f in frequencies)
            {
                // Only imaginary parts are compared, within one millionth of the true admittance's
                // magnitude at that frequency.
                Assert.AreEqual(pipe.Y(f).Imaginary, fitted.Y(f).Imaginary, 1e-6 * pipe.Y(f).Magnitude);
            }
        }

        [Test]
        public void AMeasurementOnOtherFrequenciesIsRefused()
        {
            var calibrator = new AdmittanceCalibrator(Frequencies);
            var other = new SimpleVolumeCavity(2.0);
            // The count matches but the last frequency is 4000 instead of 2000, so the refusal has
            // to come from comparing the values, not the lengths; the readings are all zero.
            other.SetMeasurement(new double[] { 125, 226, 500, 678, 1000, 4000 }, new Complex[6]);
            Assert.Throws<ArgumentException>(() => calibrator.AddMeasurement(other));
        }
    }
}
