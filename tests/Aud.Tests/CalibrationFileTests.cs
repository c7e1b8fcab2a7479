using System;
using System.IO;
using Audiometers = BriteMex.Plugin.Aud.Audiometers;
using BriteMex.Plugin.Aud.Calibration.AlligatorCalibratedTransducer;
using BriteMex.Plugin.Aud.Calibration.CalibratedTransducer;
using BriteMex.Plugin.Aud.Calibration.CalibratedTransducer.OtoCal;
using NUnit.Framework;
using Signal = BriteMex.Plugin.Aud.Calibration.CalibratedTransducer.OtoCal.Signal;

namespace Aud.Tests
{
    /// <summary>
    /// Calibration (job 6): a signed calibration file (146 FileOperation) is opened as the service
    /// window (412) opens it, its values are turned into the audiometer's maximum levels as the
    /// uploader (411) does, changed, saved and read back; a file changed outside is refused.
    /// </summary>
    [TestFixture]
    public class CalibrationFileTests
    {
        [Test]
        public void CalibrationValuesAreReadChangedAndSaved()
        {
            var key = new byte[64];
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".otocal");
            var set = new CalibratedTransducerSet(TransducerCategory.TDH39, Position.Right, Position.Left) { ApplicationId = "Calibration" };
            foreach (var transducer in set.Transducers)
            {
                var curve = new SensitivityCurve { Signal = Signal.Tone };
                curve.Curve.Add(new CalPoint(500, -20));
                curve.Curve.Add(new CalPoint(2000, -10));
                transducer.SensitivityCurves.Add(curve);
            }
            FileOperation.Save(set, path, key);

            CalibratedTransducerSet read;
            Assert.AreEqual(FileOperation.OpenResult.Success, FileOperation.Open(path, key, out read));
            double before = new ConverterForUpload(Audiometers.ASTERA2, read[Position.Right]).GetMaxSPL(Signal.Tone, 1000);

            read[Position.Right].SensitivityCurves[0].Curve[0].Value += 3;
            FileOperation.Save(read, path, key);
            Assert.AreEqual(FileOperation.OpenResult.Success, FileOperation.Open(path, key, out read));
            // 1000 Hz lies a third of the way from 500 to 2000 Hz on the curve.
            Assert.AreEqual(before + 2, new ConverterForUpload(Audiometers.ASTERA2, read[Position.Right]).GetMaxSPL(Signal.Tone, 1000), 1e-9);

            File.WriteAllText(path, File.ReadAllText(path).Replace("-10", "-11"));
            Assert.AreEqual(FileOperation.OpenResult.WrongHash, FileOperation.Open(path, key, out read));
            File.Delete(path);
        }

        /// <summary>
        /// A file opened in the service window (412 ServiceWindowVM) goes to the uploader (411) for the device the
        /// window opened (WindowLogic: the Astera, or the AURICAL or A450), which checks the device's sockets for
        /// its transducers first: here the sockets hold no calibration read from a device.
        /// </summary>
        [Test]
        public void AFileOpenedForTheAsteraOrTheA450IsCheckedAgainstTheirSockets()
        {
            var set = new CalibratedTransducerSet(TransducerCategory.TDH39, Position.Right, Position.Left) { ApplicationId = "Calibration" };
            foreach (var device in new BriteMex.Plugin.Aud.Data.AlligatorDevice[] { new BriteMex.Plugin.Aud.Data.AlligatorDevice(), new BriteMex.Plugin.Aud.Data.SparcAudDevice(true) })
            {
                var uploader = new OtoCalUploader(device, set, Position.BC, false);

                Assert.AreEqual(PreUploadCheck.Result.SocketNotCalibrated, uploader.PreUploadCheck.Status);
            }
        }
    }
}
