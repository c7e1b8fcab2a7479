/*
 * Builds REM records the way the REM service does, converts them to Noah form, and checks that the
 * measured curves, presented levels, record IDs and fittings come back after the kernel's
 * serializer writes and reads them. Measure fills one ear's live entry with known curves through a
 * fixed pattern and saves it under a chosen ID. The first test saves four such measurements on one
 * Storage and compares them curve by curve after the round trip. SessionWithARear and
 * FittingOfTheRearReadFromASessionFile build Noah sessions by hand, to test how fitting blobs and
 * IDs are opened. The other tests cover the clipboard copy and the write-protection query that
 * happens before a new right-ear action.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using BriteMex.Data.RemHit.Rem200_1;
using BriteMex.Kernel.Logic.ActionSerializer;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Modules.FftCurve.Interface.CurveType;
using BriteMex.Plugin;
using BriteMex.Plugin.Rem;
using BriteMex.Plugin.Rem.Data;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.Logic.DeviceManager;
using BriteMex.Plugin.Rem.Logic.ServiceInterface;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using IxbeVel.MeasurementMetaData.Interface;
using NorsaVel.NoahDataTypeCodes;
using NUnit.Framework;
using Gender = IxbeVel.MeasurementMetaData.Interface.Gender;

namespace Rem.Tests
{
    /// <summary>
    /// Job 2: a REUR and a REAR per ear measured as the service's Measure runs the device manager
    /// (481; the stand-in unit sends no spectra and REM connects only with its device licence, so
    /// the measured SPL, gain and insertion gain are put in the live entry, where 481 leaves its results),
    /// saved as the service's save command does (IDToOverwrite, Storage.SaveMeasurement), handed
    /// to Noah form (075), written to and read from a session file by the kernel's serializer
    /// (399) and opened again (075 FromNoah).
    /// </summary>
    [TestFixture]
    public class RemSessionTests
    {
        /// <summary>
        /// Used as the measurement, action and file time everywhere, so every action and file
        /// carries the same fixed time.
        /// </summary>
        static readonly DateTime Measured = new DateTime(2026, 12, 14, 9, 30, 0);

        /// <summary>
        /// offset_cB moves each curve by a known amount, so the four saved measurements differ and
        /// a mixed-up ear or test fails the comparison.
        /// </summary>
        static void Measure(Storage storage, DeviceManager deviceManager, Ear ear, TestType test, int id, int offset_cB)
        {
            // The service's Measure sets up the live entry of both ears in the modality's grid.
            storage.InitLiveStorage(CurveTypes.Resolution.R21, CurveTypes.Resolution.R161);
            // The measurement is started and stopped at once. The curves are written only
            // afterwards, so the values that get saved are the ones set in the loop below.
            deviceManager.StartMeasurementFFT(new FftParameters(), SpectrumType.LTASS, CurveTypes.Resolution.R21, false, new AppliedReurType(TAppliedReur.Unaided),
                null, true, true, MeasurementMode.FFT, 650, false, MeasurementFrequencies.ANSI, 10, EarStates.None, DeviceGainSetting.Normal);
            deviceManager.StopMeasurement();
            // Curve 0 of the Live test is the live entry that SaveMeasurement copies from.
            var live = storage[ear].Record[TestType.Live][0];
            foreach (CurveTypes.R21 point in Enum.GetValues(typeof(CurveTypes.R21)))
            {
                // Each R21 point gets a value derived from its index. For example, point 3 with
                // offset 100 gives Recd161 600+100+30 = 730, Rear161 100+15 = 115 and, on a REAR,
                // Reig161 103.
                live.Measurement[StorageCurveType.Recd161].cB[point] = 600 + offset_cB + 10 * (int)point;
                live.Measurement[StorageCurveType.Rear161].cB[point] = offset_cB + 5 * (int)point;
                // Only REAR measurements get an insertion gain. The comparison after the round
                // trip checks Reig161 on the REAR alone.
                if (test == TestType.Rear)
                    live.Measurement[StorageCurveType.Reig161].cB[point] = offset_cB + (int)point;
            }
            live.PresentedLevel = 650;
            // The ID the saved entry is stored under, which is later used to look it up in the
            // opened record.
            storage.IDToOverwrite = id;
            storage.SaveMeasurement(test, ear == Ear.Left ? EarStates.LeftEar : EarStates.RightEar);
        }

        [Test]
        public void ReurAndRearOfBothEarsAreSavedAsASessionFileAndOpenedWithTheSameCurves()
        {
            // One Storage holds both ears, and all four Measure calls below save into it.
            var storage = new Storage();
            var configuration = new Configuration();
            var persisted = configuration.PersistedConfiguration;
            var runtimeState = new RuntimeState(configuration, null, null, null, () => { });
            // The device manager reads the calibrations from the persisted configuration and the
            // live storage from this Storage.
            var deviceManager = new DeviceManager(new MeasurementParameters(storage, persisted.TubeCalibration, persisted.RoomCalibration.RoomCalibration161Left,
                persisted.RoomCalibration.RoomCalibration161Right, 1000, runtimeState, new Curve(CurveTypes.Resolution.R21)), null, new ProbeTubeCalibrationNormativeArea());
            Measure(storage, deviceManager, Ear.Left, TestType.Reur, 0, 0);
            Measure(storage, deviceManager, Ear.Left, TestType.Rear, 0, 100);
            Measure(storage, deviceManager, Ear.Right, TestType.Reur, 0, 30);
            // The right ear's REAR is saved with ID 2 rather than 0. The lookup by before.ID after
            // opening therefore checks that a non-zero ID survives the round trip.
            Measure(storage, deviceManager, Ear.Right, TestType.Rear, 2, 150);
            // The runtime state is disposed once measuring is done, before the records are
            // converted.
            runtimeState.Dispose();

            // Each ear's record becomes its own Noah action, with REMLeft or REMRight as its data
            // type.
            var saved = new[] { Ear.Left, Ear.Right }.Select(ear => RemConverters.ToNoah(new BriteMex.Plugin.Rem.Data.StateStore.Action(
                new ActionData(new ActionId(ear == Ear.Left ? DataType.REMLeft : DataType.REMRight, Measured), Measured, 200, 8, 9651, 0, Measured, ""),
                storage[ear].Record))).ToArray();
            NoahAction[] read;
            using (var file = new MemoryStream())
            {
                ActionListSerializer.Serialize(saved, new Actors("AB", new Client("17", "Doe", "Jane", "1970-01-01", Gender.Female)), Measured, file);
                var document = new XmlDocument();
                // The stream is rewound after Serialize so the XML can be loaded, and rewound
                // again at 411, because Deserialize reads both the stream and the document's text.
                file.Position = 0;
                document.Load(file);
                file.Position = 0;
                Actors actors;
                DateTime created;
                ActionListSerializer.Deserialize(file, document.OuterXml, out actors, out created, out read);
            }

            foreach (Ear ear in new[] { Ear.Left, Ear.Right })
            {
                var type = ear == Ear.Left ? DataType.REMLeft : DataType.REMRight;
                // Exactly one action per ear must come back. It is turned back into a plugin
                // action and then into a record keyed by test type and ID.
                var opened = Storage.Record.FromPluginMeasurementData(RemConverters.FromNoah(read.Single(a => a.ActionData.ActionId.DataType == type)).MeasurementData);
                foreach (TestType test in new[] { TestType.Reur, TestType.Rear })
                {
                    // Each ear saved exactly one REUR and one REAR, so Single fails if saving
                    // added or merged entries.
                    var before = storage[ear].Record[test].Values.Single();
                    var after = opened[test][before.ID];
                    foreach (var curve in new[] { StorageCurveType.Recd161, StorageCurveType.Rear161 })
                        Assert.AreEqual(before.Measurement[curve].cB.FftPoints, after.Measurement[curve].cB.FftPoints, "{0} {1} {2}", ear, test, curve);
                    // 650 is the PresentedLevel that Measure set on the live entry. The reopened
                    // entry must still carry it.
                    Assert.AreEqual(650, after.PresentedLevel);
                }
                var rear = storage[ear].Record[TestType.Rear].Values.Single();
                Assert.AreEqual(rear.Measurement[StorageCurveType.Reig161].cB.FftPoints, opened[TestType.Rear][rear.ID].Measurement[StorageCurveType.Reig161].cB.FftPoints, "{0} REIG", ear);
            }
        }

        // The REAR screen's copy to the clipboard: a measured SPL stored at 161 points shows in
        // each frequency cell its own third-octave band's level; the louder 800 Hz band stays
        // in the 800 Hz cell.
        [Test, Apartment(ApartmentState.STA)]
        public void CopiedRearShowsEachBandsLevelInItsOwnFrequencyCell()
        {
            // the kernel's notifications (the session's actions, ...) answered with nothing
            var service = new RemServiceInterface(null, null, (sender, e) => { }, null, null, null, null);
            // Makes the clipboard copy use the REAR modality's curves.
            service.RuntimeState.CurrentTestModality = BriteMex.Plugin.Rem.Types.TestModality.Rear;
            var rear = new Storage.RecordEntry(0, CurveTypes.Resolution.R161, CurveTypes.Resolution.R161, Measured);
            int[] spl = rear.Measurement[StorageCurveType.ProbeMic].cB.FftPoints;
            for (int i = 0; i < spl.Length; i++)
                spl[i] = 600;
            // Sets eight points, from four below the 800 Hz point to three above it, to 700 cB.
            // Every other point stays at 600.
            for (int i = (int)CurveTypes.R161.f_800_Hz - 4; i < (int)CurveTypes.R161.f_800_Hz + 4; i++)
                spl[i] = 700;
            // The entry is placed at key 0 of the left ear's REAR, which matches the ear and curve
            // index given to CopyCurvesToClipboard.
            service.Storage[Ear.Left].Record[TestType.Rear][0] = rear;

            // the KEMAR REUG chosen (the predicting rules' libraries are not here)
            var fittingDetails = service.Configuration.RemMeasurementSettings.FittingDetails;
            // The applied REUR is restored in finally, whether or not the copy throws.
            AppliedReurType before = fittingDetails.AppliedReur;
            fittingDetails.AppliedReur = new AppliedReurType(TAppliedReur.Kemar21);
            try
            {
                service.CopyCurvesToClipboard(EarStates.Left, new[] { 0 });
            }
            finally
            {
                fittingDetails.AppliedReur = before;
            }

            // The clipboard needs an STA thread, which is why the test runs in an STA apartment.
            // Cells are found by the header line's column names, so the test does not depend on
            // column order.
            var lines = Clipboard.GetText().Split(new[] { "\r\n" }, StringSplitOptions.None);
            var columns = lines.First(line => line.StartsWith("Title")).Split('\t').ToList();
            var row = lines.First(line => line.StartsWith("ProbeMicSPL\t")).Split('\t');
            // The 800 Hz cell reads 10 above the 1000 Hz cell. This mirrors the 100 cB gap between
            // the 700 and 600 set above, so the louder band has not spread into its neighbour's
            // cell.
            Assert.AreEqual("79", row[columns.IndexOf("800 Hz")]);
            Assert.AreEqual("69", row[columns.IndexOf("1000 Hz")]);
        }

        // A new REM action for the right ear: before it replaces the ear's not yet saved action,
        // the kernel is asked whether that action is write protected, by the right ear's REM code.
        [Test]
        public void ANewRightEarActionAsksTheKernelAboutTheRightEarsAction()
        {
            // Records the data type of every GetActionInfoNotification the kernel receives. All
            // other notifications are ignored.
            var asked = new System.Collections.Generic.List<DataType>();
            var service = new RemServiceInterface(null, null, (sender, e) =>
            {
                var info = e.Notification as GetActionInfoNotification;
                if (info != null)
                    asked.Add(info.ActionData.ActionId.DataType);
            }, null, null, null, null);
            Assert.IsNotNull(service.Storage);

            service.CreateNewAction(DataType.REMRight, NewActionDataHandling.KeepAll, false);

            // Exactly one question, about REMRight: a second question, or one about the left ear,
            // fails the test.
            CollectionAssert.AreEqual(new[] { DataType.REMRight }, asked);
        }

        /// <summary>
        /// A REM session holding one measured REAR.
        /// </summary>
        static BriteMex.Data.RemHit.Rem200_8.RemSession SessionWithARear()
        {
            // The first REAR gets one frequency point, 1000 Hz with output 900, at signal level
            // 650, without the RE coupler. Its timestamp is set in RearExtension[0].
            var session = new BriteMex.Data.RemHit.Rem200_8.RemSession();
            var rear = session.REAR[0];
            rear.MeasCond.ManufCode = BriteMex.Data.Common.TManufCode.mfc_GNJaltatec;
            rear.MeasCond.Measurement = BriteMex.Data.RemHit.RemHit200.TMeasurement.meas_AidedResp;
            rear.MeasCond.SignalLevel = 650;
            rear.MeasCond.UseRECoupler = BriteMex.Data.RemHit.RemHit200.TNoahBool.False;
            rear.FreqCrv[0].Freq = 1000;
            rear.FreqCrv[0].Output = 900;
            session.RearExtension[0].Timestamp.DateAndTime = Measured;
            return session;
        }

        [Test]
        public void SessionWithAFittingBlobBesideAMissingRearIsOpened()
        {
            var session = SessionWithARear();
            // The fitting of the first REAR, and one left at index 1, whose REAR is not in the session.
            session.FittingRuleSettings[0] = new BriteMex.Data.RemHit.Rem200_2.TBlob200 { Object = new BriteMex.Plugin.Rem.Data.FittingDetails_200_5.FittingDetailsNalNl2() };
            // Slot 1 holds a fitting blob but the session has no REAR at index 1. Opening must
            // skip it without failing.
            session.FittingRuleSettings[1] = new BriteMex.Data.RemHit.Rem200_2.TBlob200 { Object = new BriteMex.Plugin.Rem.Data.FittingDetails_200_5.FittingDetailsNalNl2() };

            var action = RemConverters.FromNoah(new NoahAction(new ActionData(new ActionId(DataType.REMLeft, Measured), Measured, 200, 7, 9651, 0, Measured, ""), session));
            var opened = Storage.Record.FromPluginMeasurementData(action.MeasurementData);

            // Only the REAR at ID 0 is opened, and it keeps the fitting from slot 0.
            Assert.AreEqual(new[] { 0 }, opened[TestType.Rear].Keys.ToArray());
            Assert.IsInstanceOf<BriteMex.Plugin.Rem.Data.FittingDetails_200_5.FittingDetailsNalNl2>(opened[TestType.Rear][0].FittingDetails);
        }

        /// <summary>
        /// A session file with a REAR and its NAL-NL2 fitting, written and read by the kernel's
        /// serializer, where change may alter the file's XML before it is read.
        /// </summary>
        static object FittingOfTheRearReadFromASessionFile(Action<XmlDocument> change)
        {
            // The serialize, change, save and deserialize sequence is in this order so that the
            // change is the only thing that differs from an untouched file.
            var session = SessionWithARear();
            // The file keeps the fitting with the REAR's target.
            session.SplTargets[0][0].TargetFreq = 1000;
            session.SplTargets[0][0].TargetGain = 700;
            var nalNl2 = new BriteMex.Plugin.Rem.Data.FittingDetails_200_5.FittingDetailsNalNl2();
            nalNl2.NalNl2BoneConduction = true;
            session.FittingRuleSettings[0] = new BriteMex.Data.RemHit.Rem200_2.TBlob200 { Object = nalNl2 };
            var saved = new NoahAction(new ActionData(new ActionId(DataType.REMLeft, Measured), Measured, 200, 8, 9651, 0, Measured, ""), session);

            var document = new XmlDocument();
            using (var file = new MemoryStream())
            {
                ActionListSerializer.Serialize(new[] { saved }, new Actors("AB", new Client("17", "Doe", "Jane", "1970-01-01", Gender.Female)), Measured, file);
                file.Position = 0;
                document.Load(file);
            }
            change(document);
            NoahAction[] read;
            using (var file = new MemoryStream())
            {
                // The changed document is written to a new stream, so the stream and OuterXml
                // passed to Deserialize both carry the change.
                document.Save(file);
                file.Position = 0;
                Actors actors;
                DateTime created;
                ActionListSerializer.Deserialize(file, document.OuterXml, out actors, out created, out read);
            }
            var opened = Storage.Record.FromPluginMeasurementData(RemConverters.FromNoah(read.Single()).MeasurementData);
            // The REAR itself must open even when its fitting blob has been changed.
            Assert.AreEqual(new[] { 0 }, opened[TestType.Rear].Keys.ToArray());
            return opened[TestType.Rear][0].FittingDetails;
        }

        [Test]
        public void TheFittingOfARearIsReadFromASessionFileButNoTypeThatIsNoFittingDetail()
        {
            var fitting = FittingOfTheRearReadFromASessionFile(document => { });

            Assert.IsInstanceOf<BriteMex.Plugin.Rem.Data.FittingDetails_200_5.FittingDetailsNalNl2>(fitting);
            Assert.IsTrue(((BriteMex.Plugin.Rem.Data.FittingDetails_200_5.FittingDetailsNalNl2)fitting).NalNl2BoneConduction);

            fitting = FittingOfTheRearReadFromASessionFile(document =>
            {
                // Exactly one element with a Type attribute names FittingDetailsNalNl2: the
                // fitting blob of REAR 0.
                var blob = document.SelectNodes("//*[@Type]").Cast<XmlElement>().Single(x => x.GetAttribute("Type").Contains("FittingDetailsNalNl2"));
                // Replaces the blob with a System.String of the same name. That type can be read,
                // but it is not a fitting detail.
                blob.SetAttribute("Type", typeof(string).AssemblyQualifiedName);
                blob.InnerXml = "<string xmlns=\"\">NAL-NL2</string>";
            });

            // A blob whose type is not a fitting detail is opened as no fitting at all, rather
            // than as the string.
            Assert.IsNull(fitting);
        }

        [Test]
        public void Format200SessionKeepsEachRearAtItsOwnIdWhenOpened()
        {
            // In the format 200 session, REAR slot 0 is measured at 650 and slot 1 at 800, so the
            // two entries can be told apart after opening.
            var session = new BriteMex.Data.RemHit.Rem200.RemSession();
            foreach (var level in new short[] { 650, 800 })
            {
                var rear = session.REAR[level == 650 ? 0 : 1];
                rear.MeasCond.ManufCode = BriteMex.Data.Common.TManufCode.mfc_GNJaltatec;
                rear.MeasCond.Measurement = BriteMex.Data.RemHit.RemHit200.TMeasurement.meas_AidedResp;
                rear.MeasCond.SignalLevel = level;
                rear.MeasCond.UseRECoupler = BriteMex.Data.RemHit.RemHit200.TNoahBool.False;
                rear.FreqCrv[0].Freq = 1000;
                rear.FreqCrv[0].Output = 900;
            }

            var action = RemConverters.FromNoah(new NoahAction(new ActionData(new ActionId(DataType.REMLeft, Measured), Measured, 200, 0, 9651, 0, Measured, ""), session));
            var opened = Storage.Record.FromPluginMeasurementData(action.MeasurementData);

            // Saving puts each REAR into the session slot its ID names.
            Assert.AreEqual(new[] { 0, 1 }, opened[TestType.Rear].Values.Select(entry => entry.ID).ToArray());
            // Slot 0 still carries 650 after opening, so the entries were not reordered.
            Assert.AreEqual(650, opened[TestType.Rear][0].PresentedLevel);
        }
    }
}
