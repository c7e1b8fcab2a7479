/*
 * Exercises how Storage saves and clears measurement records under IDToOverwrite. In StorageTest,
 * saving with ID 4 and EarStates.LeftNormal produces one entry under key 4 for each ear. Clearing
 * with RightNormal then empties only the right ear, and a second save with the same ID leaves one
 * entry per ear again. ForgetToSetID expects SaveMeasurement to throw an Exception when no ID has
 * been set.
 */
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Modules.FftCurve.Interface.CurveType;
using BriteMex.Plugin.Rem.Data.Configuration;
using static BriteMex.Plugin.Rem.Data.Storage;
using BriteMex.Plugin.Rem.DataTypes;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Plugin.Shared.Vsm.Types;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using BriteMex.Data.Common;
using BriteMex.Data.RemHit;
using System;
using System.Linq;

namespace BriteMex.Plugin.Rem.Data.StateStore
{
    /// <summary>
    ///This is a test class for StorageTest and is intended
    ///to contain all StorageTest Unit Tests
    ///</summary>
    [TestClass()]
    public class StorageUnitTest
    {
        /// <summary>
        ///A test for IDToOverWrite
        ///</summary>
        [TestMethod()]
        public void StorageTest()
        {
            Assert.IsNotNull(new Configuration.Configuration(), "Configuration reference");

            Storage storage = new Storage();
            Assert.IsNotNull(storage, "Storage reference");

            // The ID must be set before every save; ForgetToSetID shows that a save without it
            // throws.
            storage.IDToOverwrite = 4;
            // Although only LeftNormal is passed, the assertions below expect an entry for both
            // ears.
            storage.SaveMeasurement(TestType.p65Poc50Dps, EarStates.LeftNormal);
            Assert.AreEqual(1, storage[Ear.Left].Record[TestType.p65Poc50Dps].Count, "Record count[Left]: First save");
            Assert.IsNotNull(storage[Ear.Left].Record[TestType.p65Poc50Dps].GetValueOrNull(4), "RecordEntry exists [Left]: First save");

            Assert.AreEqual(1, storage[Ear.Right].Record[TestType.p65Poc50Dps].Count, "Record count[Right]: First save");
            Assert.IsNotNull(storage[Ear.Right].Record[TestType.p65Poc50Dps].GetValueOrNull(4), "RecordEntry exists [Right]: First save");
 
            // Clears only the ear named by the state, and the left entry under key 4 stays.
            storage.ClearMeasurementRecord(EarStates.RightNormal, TestType.p65Poc50Dps, true);
            Assert.AreEqual(1, storage[Ear.Left].Record[TestType.p65Poc50Dps].Count, "Record count[Left]: After clear");
            Assert.IsNotNull(storage[Ear.Left].Record[TestType.p65Poc50Dps].GetValueOrNull(4), "RecordEntry exists [Left]: First save");

            Assert.AreEqual(0, storage[Ear.Right].Record[TestType.p65Poc50Dps].Count, "Record count[Right]: After clear");

            // The ID is set again before the second save. Saving with the same key gives one entry
            // per ear, not two on the left.
            storage.IDToOverwrite = 4;
            storage.SaveMeasurement(TestType.p65Poc50Dps, EarStates.LeftNormal);
            Assert.AreEqual(1, storage[Ear.Left].Record[TestType.p65Poc50Dps].Count, "Record count[Left]: Second save");
            Assert.IsNotNull(storage[Ear.Left].Record[TestType.p65Poc50Dps].GetValueOrNull(4), "RecordEntry exists [Left]: First save");

            Assert.AreEqual(1, storage[Ear.Right].Record[TestType.p65Poc50Dps].Count, "Record count[Right]: Second save");
            Assert.IsNotNull(storage[Ear.Right].Record[TestType.p65Poc50Dps].GetValueOrNull(4), "RecordEntry exists [Right]: First save");

        }

        /// <summary>
        /// Passes only if SaveMeasurement throws, and ExpectedException with typeof(Exception)
        /// accepts that exact type, not derived types.
        /// </summary>
        [TestMethod()]
        [ExpectedException((typeof(Exception)))]
        public void ForgetToSetID()
        {
            Assert.IsNotNull(new Configuration.Configuration(), "Configuration reference");

            Storage storage = new Storage();
            Assert.IsNotNull(storage, "Storage reference");
            storage.SaveMeasurement(TestType.p65Poc50Dps, EarStates.LeftNormal);
        
        }


    }


}
