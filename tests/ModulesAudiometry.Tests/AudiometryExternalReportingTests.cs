using System;
using System.Linq;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.DiDependentTypes;
using BriteMex.Kernel.Logic.ActionHandler;
using BriteMex.Kernel.Logic.Service;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Logic;
using IxbeVel.Audiometry.LanmeLia.Interface;
using IxbeVel.Audiometry.ToneModel.Interface;
using IxbeVel.MeasurementMetaData.Interface;
using NorsaVel.DataStorage.Interface;
using NorsaVel.NoahDataTypeCodes;
using NUnit.Framework;
using Tests.Shared;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using Response = IxbeVel.Audiometry.ToneModel.Interface.Measurements.Response;

namespace ModulesAudiometry.Tests
{
    [TestFixture]
    public class AudiometryExternalReportingTests
    {
        /// <summary>
        /// An action of the kernel's session as the kernel publishes it to the data consumers (401
        /// NotificationEngine.UpdateExternalDataConsumers: the action with its owner, published by 398). Its owner,
        /// the audiometry plug-in, is not created: Mono cannot load it (its evaluation UI is WPF).
        /// </summary>
        static IPublishedAction Published(ActionData actionData, IPluginMeasurementData measurement)
        {
            return Handler.GetPublishedAction(new ActionWithOwner(new BriteMex.Plugin.Action(actionData, measurement), null));
        }

        /// <summary>
        /// A tone audiogram of the right ear recorded by the audiometry plug-in (a threshold at 1 kHz,
        /// no response at 4 kHz) reaches the report's tone store (287, DI scan) when the store asks
        /// the kernel for its data: the ear, the air transducer and both points as the tone model holds them.
        /// </summary>
        [Test]
        public void AToneAudiogramOfTheSessionReachesTheReportsToneStore()
        {
            var measured = new DateTime(2022, 5, 6, 10, 40, 0);
            var deviceInfo = new DeviceInfo("Demo", "0", measured);
            var air = new ToneAudiogramData(ToneMeasurementType.THR, TSignalOutput.PhoneRight);
            air.Curve.MyAdd(1000, new TonePoint(1000, 0, 250, -32767, TPointStatus.ps_Unknown, false));
            air.Curve.MyAdd(4000, new TonePoint(4000, 0, 900, -32767, TPointStatus.ps_NoResponse, false));
            var tone = new ToneAudiogramSortedList();
            tone.MyAdd(((IToneAudiogram)air).MeasCond, air);
            var actionData = new ActionData(new ActionId(DataType.Audiogram, measured), measured, 200, 3, 9651, 1, measured, string.Empty);
            var action = Published(actionData, new AudioMeasurement(actionData, deviceInfo, tone, new SpeechMeasurementAll(deviceInfo)));

            using (var session = new ModuleSession("IxbeVel.Audiometry.ExternalReportingDataProvider.dll", "ValdaVan.Modules.Common.EnvironmentServices.dll"))
            {
                var consumers = session.Container.Resolve<IExternalDataConsumers>();
                // The kernel answers a consumer's request with the session's actions (401).
                consumers.RequestDataUpdate += (sender, e) => consumers.UpdateData(new IPublishedAction[] { action });

                Tone restored = null;
                session.Container.Resolve<IMessenger>().Register<DataUpdatedInDataStorageCommand<ToneId, DateTime, Tone>>(this, c => restored = c.DataSet);
                var storage = session.Container.Resolve<IToneDataStorage>();
                var descriptor = storage.GetDescriptors().Single();
                storage.Restore(descriptor.Value);

                Assert.AreEqual(measured, descriptor.Key);
                var test = restored.Tests.Single();
                Assert.AreEqual(IxbeVel.Audiometry.Interface.Ears.Right, test.Conditions.TargetEar);
                Assert.IsInstanceOf<IxbeVel.Audiometry.Interface.AirTransducer>(test.Conditions.Transducer);
                var points = test.Points.OrderBy(p => p.Frequency).ToList();
                Assert.AreEqual(new[] { 1000.0, 4000.0 }, points.Select(p => p.Frequency));
                Assert.AreEqual(25.0, points[0].Intensity.Level);
                Assert.AreEqual(new[] { Response.Normal, Response.NoResponse }, points.Select(p => p.Response));
            }
        }

        /// <summary>
        /// The report's tone store restores the single tone test of a tone audiogram of the session.
        /// </summary>
        IxbeVel.Audiometry.ToneModel.Interface.Tests.ToneTest RestoredToneTest(ToneAudiogramData audiogram, DateTime measured)
        {
            var deviceInfo = new DeviceInfo("Demo", "0", measured);
            var tone = new ToneAudiogramSortedList();
            tone.MyAdd(((IToneAudiogram)audiogram).MeasCond, audiogram);
            var actionData = new ActionData(new ActionId(DataType.Audiogram, measured), measured, 200, 3, 9651, 1, measured, string.Empty);
            var action = Published(actionData, new AudioMeasurement(actionData, deviceInfo, tone, new SpeechMeasurementAll(deviceInfo)));

            using (var session = new ModuleSession("IxbeVel.Audiometry.ExternalReportingDataProvider.dll", "ValdaVan.Modules.Common.EnvironmentServices.dll"))
            {
                var consumers = session.Container.Resolve<IExternalDataConsumers>();
                consumers.RequestDataUpdate += (sender, e) => consumers.UpdateData(new IPublishedAction[] { action });

                Tone restored = null;
                session.Container.Resolve<IMessenger>().Register<DataUpdatedInDataStorageCommand<ToneId, DateTime, Tone>>(this, c => restored = c.DataSet);
                var storage = session.Container.Resolve<IToneDataStorage>();
                storage.Restore(storage.GetDescriptors().Single().Value);
                return restored.Tests.Single();
            }
        }

        /// <summary>
        /// A tone audiogram of the right ear on the unmasked insert earphone reaches the report's tone
        /// store as a right-ear test.
        /// </summary>
        [Test]
        public void AToneAudiogramOnTheUnmaskedInsertEarphoneReachesTheReportsToneStoreWithItsEar()
        {
            var air = new ToneAudiogramData(ToneMeasurementType.THR, TSignalOutput.SignalOutRightInsertEarphoneUnmasked);
            air.Curve.MyAdd(1000, new TonePoint(1000, 0, 250, -32767, TPointStatus.ps_Unknown, false));

            var test = RestoredToneTest(air, new DateTime(2022, 5, 6, 10, 50, 0));

            Assert.AreEqual(IxbeVel.Audiometry.Interface.Ears.Right, test.Conditions.TargetEar);
        }

        /// <summary>
        /// A tone audiogram whose tone is on channel 2 (channel 1 has no output), with channel 2 in
        /// dB SL and channel 1 in dB HL, reaches the report's tone store with the tone's level in
        /// channel 2's unit.
        /// </summary>
        [Test]
        public void AToneOnChannel2ReachesTheReportsToneStoreInChannel2sUnit()
        {
            var air = new ToneAudiogramData(ToneMeasurementType.THR, TSignalOutput.SignalOutNone);
            air.MeasCond.SignalOutput2 = TSignalOutput.PhoneRight;
            air.MeasCond.TransType2 = TTransType.tt_TDH39;
            air.MeasCond.SignalType2 = TSignalType.PureTone;
            air.MeasCond.dBWeighting1 = TdBWeighting.HL;
            air.MeasCond.dBWeighting2 = TdBWeighting.DbSl;
            air.Curve.MyAdd(1000, new TonePoint(1000, 0, -32767, 250, TPointStatus.ps_Unknown, false));

            var test = RestoredToneTest(air, new DateTime(2022, 5, 6, 10, 55, 0));

            var point = test.Points.Single();
            Assert.AreEqual(25.0, point.Intensity.Level);
            Assert.AreEqual(IxbeVel.Audiometry.Interface.Intensity.IntensityUnit.HlRelative, point.Intensity.Unit);
        }

        /// <summary>
        /// A word recognition score of the session (72 % at 40 dB) reaches the report's speech store
        /// as a word recognition test with its point.
        /// </summary>
        [Test]
        public void AWordRecognitionScoreOfTheSessionReachesTheReportsSpeechStore()
        {
            var measured = new DateTime(2022, 5, 6, 11, 0, 0);
            var deviceInfo = new DeviceInfo("Demo", "0", measured);
            var speech = new SpeechMeasurementAll(deviceInfo);
            var measurement = new SpeechMeasurement();
            measurement.MeasCond.SpeechMeasurementType = SpeechMeasurementType.WordRecognitionScore;
            measurement.Curve.Add(new BriteMex.Plugin.Aud.SpeechPoint(400, -32767, 7200, 18, TPointStatus.ps_Unknown, default(AmbientNoiseStatus)));
            speech.SpeechMeasurements.Add(measurement);
            var actionData = new ActionData(new ActionId(DataType.Audiogram, measured), measured, 200, 3, 9651, 1, measured, string.Empty);
            var action = Published(actionData, new AudioMeasurement(actionData, deviceInfo, new ToneAudiogramSortedList(), speech));

            using (var session = new ModuleSession("IxbeVel.Audiometry.ExternalReportingDataProvider.dll", "ValdaVan.Modules.Common.EnvironmentServices.dll"))
            {
                var consumers = session.Container.Resolve<IExternalDataConsumers>();
                consumers.RequestDataUpdate += (sender, e) => consumers.UpdateData(new IPublishedAction[] { action });

                IxbeVel.Audiometry.SpeechModel.Interface.Speech restored = null;
                session.Container.Resolve<IMessenger>().Register<DataUpdatedInDataStorageCommand<IxbeVel.Audiometry.SpeechModel.Interface.SpeechId, DateTime, IxbeVel.Audiometry.SpeechModel.Interface.Speech>>(this, c => restored = c.DataSet);
                var storage = session.Container.Resolve<IxbeVel.Audiometry.TorviLin.Interface.ISpeechDataStorage>();
                storage.Restore(storage.GetDescriptors().Single().Value);

                var test = restored.Tests.Single();
                Assert.AreEqual(IxbeVel.Audiometry.SpeechModel.Interface.SpeechTestType.WordRecognitionScore, test.Conditions.SpeechTestType);
                var point = test.Points.Single();
                Assert.AreEqual(new[] { 40.0, 72.0 }, new[] { point.Intensity.Level, point.ScorePct });
            }
        }
    }
}
