/*
 * Tests NorsaVel's BinarySerializerBase and Clone helpers against small model types declared here.
 * Compression attributes switch compression per type, and ConstantString fixes a string's stored
 * length. RoundTrip writes an object to a MemoryStream, rewinds it and reads it back as the same
 * type. A stream written for the derived TestSessionExtended can also be read as its base
 * TestSession, so the base part comes first in the stream. The other tests cover types the
 * serializer refuses, copies made by DeepClone and CopyElements, and a log archive that fails when
 * a listed file is missing.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml.Serialization;
using NorsaVel.BinarySerializer;
using NorsaVel.DeepClone;
using NUnit.Framework;

namespace NorsaVel.Tests
{
    /// <summary>
    /// Backed by short; the round trip must return Right unchanged.
    /// </summary>
    public enum TestEar : short { Left, Right }

    public class TestPoint
    {
        public double Frequency { get; set; }
        public short Level { get; set; }
    }

    /// <summary>A session as the BriteMex.Data formats declare them: the plain part.</summary>
    [Compression(Compression.No)]
    public class TestSession
    {
        public int Version { get; set; }
        /// <summary>
        /// Stored with a fixed size of 8 characters: "AC440-EXTENDED" comes back as "AC440-EX", and
        /// the shorter "AC440" comes back as "AC440".
        /// </summary>
        [ConstantString(8)]
        public string Device { get; set; }
        public string Examiner { get; set; }
        public DateTime Date { get; set; }
        public TestEar Ear { get; set; }
        public Guid Id { get; set; }
        /// <summary>
        /// Starts as an empty list, so Session can fill it with FromArray without a null check.
        /// </summary>
        public VarList<TestPoint> Points { get; set; } = new VarList<TestPoint>();
        /// <summary>
        /// The binary round trip leaves this property null, and CopyElements copies it only when
        /// its last argument is true.
        /// </summary>
        [XmlIgnore]
        public string Note { get; set; }
    }

    /// <summary>A later version that appends a compressed extension.</summary>
    [Compression(Compression.GZip)]
    public class TestSessionExtended : TestSession
    {
        public string Comment { get; set; }
        /// <summary>
        /// The extension's properties are written after the base part and gzip-compressed, yet a
        /// reader of the base type still gets every base value.
        /// </summary>
        public VarList<TestPoint> Masking { get; set; } = new VarList<TestPoint>();
    }

    public class UntypedRecord
    {
        /// <summary>
        /// The serializer refuses a property declared as object and throws ArgumentException when
        /// Serialize is called.
        /// </summary>
        public object Value { get; set; }
    }

    public class Listed
    {
        public string Name { get; set; }
        /// <summary>
        /// A plain List, not a VarList; the DeepClone tests use it, including the case where it is
        /// set to null.
        /// </summary>
        public List<TestPoint> Points { get; set; } = new List<TestPoint>();
        public TestPoint Best { get; set; }
    }

    [Compression(Compression.No)]
    public class TestPlainPart
    {
        public int Value { get; set; }
    }

    [Compression(Compression.Yes)]
    public class TestZippedPart
    {
        public int Value { get; set; }
    }

    /// <summary>A compressed record whose parts switch compression off and on again.</summary>
    [Compression(Compression.Yes)]
    public class TestMixedRecord
    {
        public int First { get; set; }
        public TestPlainPart Plain { get; set; } = new TestPlainPart();
        public TestZippedPart Zipped { get; set; } = new TestZippedPart();
        public TestPlainPart PlainAgain { get; set; } = new TestPlainPart();
        public int Last { get; set; }
    }

    /// <summary>
    /// A struct with properties, stored as a value inside TestCalibration rather than as a
    /// reference.
    /// </summary>
    public struct TestRange
    {
        public double Low { get; set; }
        public double High { get; set; }
    }

    public class TestCalibration
    {
        public decimal Gain { get; set; }
        public TestRange Range { get; set; }
        /// <summary>
        /// Created with two empty slots, so the test only fills them.
        /// </summary>
        public string[] Transducers { get; set; } = new string[2];
    }

    public class TestNotes
    {
        public List<string> Lines { get; set; } = new List<string>();
    }

    [TestFixture]
    public class SerializationTests
    {
        /// <summary>
        /// Note is filled so the tests can show it is dropped. Id is a new random GUID, so checks
        /// compare it with the source's Id rather than with a constant.
        /// </summary>
        static TestSessionExtended Session()
        {
            var s = new TestSessionExtended
            {
                Version = 7, Device = "AC440", Examiner = "Dr. Ørsted", Date = new DateTime(2020, 5, 17, 10, 30, 0),
                Ear = TestEar.Right, Id = Guid.NewGuid(), Note = "not stored", Comment = "masked at 1 kHz"
            };
            s.Points.FromArray(new[] { new TestPoint { Frequency = 500, Level = 20 }, new TestPoint { Frequency = 1000, Level = 35 } });
            s.Masking.FromArray(new[] { new TestPoint { Frequency = 1000, Level = 60 } });
            return s;
        }

        static object RoundTrip(object o, Type type)
        {
            // As the data formats do it (e.g. BriteMex.Data.Impedance100 Helper.DeepCopyStructure).
            var serializer = new BinarySerializerBase();
            var stream = new MemoryStream();
            serializer.Serialize(stream, o, type);
            // Serialize leaves the stream at its end, so without the rewind Deserialize would
            // start reading past the data.
            stream.Seek(0, SeekOrigin.Begin);
            return serializer.Deserialize(stream, type);
        }

        [Test]
        public void BinarySerializerRoundTripsASessionWithACompressedExtension()
        {
            var s = Session();
            var back = (TestSessionExtended)RoundTrip(s, typeof(TestSessionExtended));

            Assert.AreEqual(7, back.Version);
            Assert.AreEqual("AC440", back.Device);
            Assert.AreEqual("Dr. Ørsted", back.Examiner);
            Assert.AreEqual(s.Date, back.Date);
            Assert.AreEqual(TestEar.Right, back.Ear);
            Assert.AreEqual(s.Id, back.Id);
            Assert.AreEqual(2, back.Points.Count);
            Assert.AreEqual(1000, back.Points[1].Frequency);
            Assert.AreEqual(35, back.Points[1].Level);
            Assert.AreEqual("masked at 1 kHz", back.Comment);
            Assert.AreEqual(60, back.Masking[0].Level);
            Assert.IsNull(back.Note);
        }

        [Test]
        public void TheBasePartStaysReadableByTheOlderVersion()
        {
            var stream = new MemoryStream();
            // The object is written as the extended type and read below as the base type from the
            // same bytes.
            new BinarySerializerBase().Serialize(stream, Session(), typeof(TestSessionExtended));
            stream.Seek(0, SeekOrigin.Begin);

            var old = (TestSession)new BinarySerializerBase().Deserialize(stream, typeof(TestSession));

            Assert.AreEqual("Dr. Ørsted", old.Examiner);
            Assert.AreEqual(2, old.Points.Count);
        }

        [Test]
        public void AConstantStringIsCutToItsSize()
        {
            var s = Session();
            s.Device = "AC440-EXTENDED";
            var back = (TestSessionExtended)RoundTrip(s, typeof(TestSessionExtended));
            Assert.AreEqual("AC440-EX", back.Device);
        }

        [Test]
        public void APropertyOfTypeObjectCannotBeSerialized()
        {
            Assert.Throws<ArgumentException>(() =>
                new BinarySerializerBase().Serialize(new MemoryStream(), new UntypedRecord { Value = 3 }, typeof(UntypedRecord)));
        }

        [Test]
        public void ARecordWhoseCompressionGoesOffAndOnAgainRoundTrips()
        {
            var record = new TestMixedRecord { First = 1, Last = 5 };
            record.Plain.Value = 2;
            record.Zipped.Value = 3;
            record.PlainAgain.Value = 4;

            var back = (TestMixedRecord)RoundTrip(record, typeof(TestMixedRecord));

            Assert.AreEqual(new[] { 1, 2, 3, 4, 5 }, new[] { back.First, back.Plain.Value, back.Zipped.Value, back.PlainAgain.Value, back.Last });
        }

        [Test]
        public void DecimalStructAndStringArrayPropertiesRoundTrip()
        {
            var calibration = new TestCalibration { Gain = 12.5m, Range = new TestRange { Low = -10, High = 120 } };
            calibration.Transducers[0] = "TDH39";
            calibration.Transducers[1] = "B71";

            var back = (TestCalibration)RoundTrip(calibration, typeof(TestCalibration));

            Assert.AreEqual(12.5m, back.Gain);
            Assert.AreEqual(-10, back.Range.Low);
            Assert.AreEqual(120, back.Range.High);
            Assert.AreEqual(new[] { "TDH39", "B71" }, back.Transducers);
        }

        [Test]
        public void AddingToAVarListReturnsTheItemsIndex()
        {
            // Typed as the non-generic IList so that Add returns the new item's index: 0 for the
            // first item, then 1.
            System.Collections.IList points = new VarList<TestPoint>();

            Assert.AreEqual(0, points.Add(new TestPoint()));
            Assert.AreEqual(1, points.Add(new TestPoint()));
        }

        [Test]
        public void DeepCloneCopiesStringListsAndNullLists()
        {
            var notes = new TestNotes();
            notes.Lines.Add("left ear first");
            var clone = (TestNotes)Clone.DeepClone(notes);
            Assert.AreEqual(new[] { "left ear first" }, clone.Lines);

            // A null list stays null in the clone and is not replaced by an empty one.
            var listed = (Listed)Clone.DeepClone(new Listed { Name = "empty", Points = null });
            Assert.IsNull(listed.Points);
        }

        [Test]
        public void DeepCloneCopiesAListOfNumbers()
        {
            // An explicit conversion turns the double array into a VarList.
            var levels = (VarList<double>)new[] { 20.0, 35.0 };

            var clone = (VarList<double>)Clone.DeepClone(levels);

            Assert.AreEqual(new[] { 20.0, 35.0 }, clone.ToArray());
        }

        [Test]
        public void DeepCloneCopiesListsAndNestedObjects()
        {
            var source = new Listed { Name = "curve", Best = new TestPoint { Frequency = 2000, Level = 10 } };
            source.Points.Add(new TestPoint { Frequency = 250, Level = 15 });

            var clone = (Listed)Clone.DeepClone(source);
            // The source is changed after cloning; the clone keeps levels 15 and 10, which shows
            // that the list items and Best were copied and not shared.
            source.Points[0].Level = 99;
            source.Best.Level = 99;

            Assert.AreEqual("curve", clone.Name);
            Assert.AreEqual(1, clone.Points.Count);
            Assert.AreEqual(15, clone.Points[0].Level);
            Assert.AreEqual(10, clone.Best.Level);
        }

        [Test]
        public void CopyElementsSkipsXmlIgnoredPropertiesUnlessAsked()
        {
            var source = Session();
            var target = new TestSession();
            // Only the properties of TestSession are copied from the extended source, and the
            // XmlIgnore property Note is skipped.
            Clone.CopyElements(target, source, typeof(TestSession));
            Assert.AreEqual("Dr. Ørsted", target.Examiner);
            Assert.IsNull(target.Note);

            // With the fourth argument set to true, properties marked XmlIgnore are copied too.
            Clone.CopyElements(target, source, typeof(TestSession), true);
            Assert.AreEqual("not stored", target.Note);
        }

        /// <summary>
        /// A listed file that cannot be read (here one that is not there) fails the packing, and the caller (the
        /// settings export of 401 ConfigExport shows the error) learns of it instead of getting an archive without it.
        /// </summary>
        [Test]
        public void AFileThatCannotBeAddedFailsThePackingInsteadOfBeingLeftOut()
        {
            // A fresh random folder under the temp path keeps test runs apart; the finally block
            // removes it even when the assertion fails.
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            try
            {
                File.WriteAllText(Path.Combine(folder, "Kernel.log"), "started");
                // Kernel.log exists but Aud.log does not, so creating the archive throws
                // FileNotFoundException.
                Assert.Throws<FileNotFoundException>(() => CompressPackage.CreateLogZipFile(folder, Path.Combine(folder, "Logs.zip"), new[] { "Kernel.log", "Aud.log" }));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
