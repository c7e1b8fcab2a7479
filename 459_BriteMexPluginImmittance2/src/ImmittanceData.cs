/*
 * Holds the results of one measurement as three lists: tympanometry, reflex and ETFP tests. It
 * also stores an origin, a measurement id and a measurement date. The full constructor clones each
 * incoming test, and the shorter constructors delegate to it with empty lists. GetDataFor filters
 * all three lists to one ear, and CloneTyped and Initialize copy the lists between instances. The
 * GetData type lookup and DebugString support the plugin interface and debugging.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using IxbeVel.Immittance.DataModel.Interface.ETFP;
using IxbeVel.Immittance.DataModel.Interface.Reflex;
using IxbeVel.Immittance.DataModel.Interface.Tymp;
using IxbeVel.Immittance.Interface;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Immittance2.Configuration;
using BriteMex.Plugin.Immittance2.SettingsAdapters;

namespace BriteMex.Plugin.Immittance2
{
    [DebuggerDisplay("{DebugString}")]
    public sealed class ImmittanceData : IPluginMeasurementData, ICloneable, IInitializable
    {
        #region Creation and Destruction

        /// <summary>
        /// With no argument, current is default(DateTime), so both the measurement id and the date
        /// are DateTime.MinValue.
        /// </summary>
        public ImmittanceData(DateTime current = new DateTime())
            : this(new List<ITympTest>(), new List<IReflexTest>(), new List<IETFPTest>(), DataOrigin.FromBTDevice, current, current)
        { }

        /// <summary>
        /// The arguments are forwarded in the order the full constructor expects: date first, then
        /// id.
        /// </summary>
        public ImmittanceData(DateTime measurementId, DateTime? dateOfMeasurement)
            : this(new List<ITympTest>(), new List<IReflexTest>(), new List<IETFPTest>(), DataOrigin.FromBTDevice, dateOfMeasurement, measurementId)        
        { }

        public ImmittanceData(IEnumerable<ITympTest> tympTests, IEnumerable<IReflexTest> reflexTests, IEnumerable<IETFPTest> etfpTests, DataOrigin origin, DateTime? dateOfMeasurement, DateTime measurementId = new DateTime())
        {
            // The id must be set before the next line, because the date falls back to
            // MeasurementId when it is null or default(DateTime).
            _measurementId = measurementId;
            DateOfMeasurement = (dateOfMeasurement != null && dateOfMeasurement.Value != new DateTime())
                ? dateOfMeasurement.Value : MeasurementId;
            TympTests = new List<ITympTest>();
            ReflexTests = new List<IReflexTest>();            
            ETFPTests = new List<IETFPTest>();
            Origin = origin;

            // Each test is added through TypedClone, so the new instance does not share test
            // objects with the sequences passed in.
            foreach (var tympTest in tympTests)
                TympTests.Add(tympTest.TypedClone());
            foreach (var reflexTest in reflexTests)
                ReflexTests.Add(reflexTest.TypedClone());
            foreach (var etfpTest in etfpTests)
                ETFPTests.Add(etfpTest.TypedClone());
        }

        public ImmittanceData GetDataFor(Ear ear)
        {
            // Reflex tests are filtered by the ear that receives the stimulus, not by their own
            // Ear. The results are cloned again by the constructor.
            return new ImmittanceData(TympTests.Where(t => t.Ear == ear), ReflexTests.Where(t => GetStimulusEar(t) == ear),  ETFPTests.Where(t => t.Ear == ear), Origin, DateOfMeasurement, MeasurementId);
        }

        private static Ear GetStimulusEar(IReflexTest test)
        {
           // For two-channel stimulus output, the stimulus ear is the one EnumUtil.GetOtherEar
           // returns for test.Ear. For any other output, it is test.Ear itself.
           return  test.StimulusOutput != IxbeVel.Immittance.Interface.Reflex.StimulusOutput.TwoChannel ? test.Ear : EnumUtil.GetOtherEar(test.Ear);
        }

        #endregion Creation and Destruction

        #region Properties

        public DataOrigin Origin { get; set; }

        public List<ITympTest> TympTests { get; set; }
        public List<IReflexTest> ReflexTests { get; set; }
        public List<IETFPTest> ETFPTests { get; set; }

        /// <summary>
        ///  Actual Date of Measurment 
        /// </summary>
        public DateTime DateOfMeasurement { get; set; }

        #endregion


        #region PublicFunctions

        /// <summary>
        /// Returns the Data with the given type
        /// Returns non if requested type is not available.
        /// </summary>
        public DATA GetData<DATA>() where DATA : class
        {
            // The match is on the exact requested type. Only IList<ITympTest>, IList<IReflexTest>
            // or IList<IETFPTest> return a list; List<ITympTest> or IEnumerable<ITympTest> fall
            // through to null.
            var requestedDataType = typeof (DATA);
            if (requestedDataType == typeof(IList<ITympTest>))
                return TympTests as DATA;
            if (requestedDataType == typeof(IList<IReflexTest>))
                return ReflexTests as DATA;
            if (requestedDataType == typeof(IList<IETFPTest>))
                return ETFPTests as DATA;
            return null;
        }


        public ImmittanceData CloneTyped()
        {
            // The single-argument constructor sets both id and date to MeasurementId, and the
            // initializer then overwrites Origin and DateOfMeasurement with this instance's
            // values.
            var clone = new ImmittanceData(MeasurementId)
            {
                Origin = Origin,
                DateOfMeasurement = DateOfMeasurement
            };
            // The clone gets new lists that hold the same test objects. Adding or removing tests
            // on the clone leaves this instance's lists untouched, but changing a test object is
            // visible to both.
            clone.TympTests = new List<ITympTest>();
            foreach (var tympTest in TympTests)
                clone.TympTests.Add(tympTest);
            clone.ReflexTests = new List<IReflexTest>();
            foreach (var reflexTest in ReflexTests)
                clone.ReflexTests.Add(reflexTest);
            clone.ETFPTests = new List<IETFPTest>();
            foreach (var etfpTest in ETFPTests)
                clone.ETFPTests.Add(etfpTest);
            return clone;
        }

        public object Clone()
        {
            return CloneTyped();
        }

        /// <summary>
        /// For initialization from instrument settings or when updating adapter.
        /// </summary>
        public void Initialize(object srcObject, bool ignoreXmlIgnore)
        {
            // The source must be an ImmittanceData; any other type throws InvalidCastException,
            // and null throws NullReferenceException at Clone. Cloning first keeps this instance
            // from sharing list objects with the source.
            ImmittanceData ts = (ImmittanceData)((ImmittanceData)srcObject).Clone();
            TympTests = ts.TympTests;
            ReflexTests = ts.ReflexTests;
            ETFPTests = ts.ETFPTests;
            // MeasurementId is not copied, so this instance keeps its own id after initialization.
            DateOfMeasurement = ts.DateOfMeasurement;
            Origin = ts.Origin;
        }        

        #endregion PublicFunctions

        #region IPluginMeasurementData Members

        public DateTime MeasurementId
        {
            get { return _measurementId; }
            set { _measurementId = value; }
        }
        #endregion

        #region Fields
        private DateTime _measurementId;
        #endregion Fields

        #region DebuggerString
        public string DebugString
        {
            get
            {
                var sb = new StringBuilder();
                sb.Append("[TimeStamp: ");
                // The seven fraction digits show the full DateTime tick resolution, so ids that
                // differ only by ticks can be told apart.
                sb.Append(MeasurementId.ToString("yyyy-MM-dd HH:mm:ss.fffffff"));
                sb.Append(". Tymps: ");
                // A null list is shown as NULL instead of throwing, so the debugger display still
                // works on partly set instances.
                string tymps = TympTests == null ? "NULL" : TympTests.Count.ToString(CultureInfo.InvariantCulture);
                sb.Append(tymps);
                sb.Append(". Reflexes: ");
                string reflexes = ReflexTests == null ? "NULL" : ReflexTests.Count.ToString(CultureInfo.InvariantCulture);
                sb.Append(reflexes);
                sb.Append(".]");
                return sb.ToString();
            }
        }

        public override string ToString()
        {
            return DebugString;
        }
        #endregion
    }
}
