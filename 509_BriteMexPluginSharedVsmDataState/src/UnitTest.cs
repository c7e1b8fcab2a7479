/*
 * NUnit tests for the curve classes, each building its objects directly. They cover single curves,
 * average/peak pairs, live curves with a falling peak, left/right live data, legend creation, and
 * saving and removing recorded speech mapping curves through VsmData. The InitCurve helpers fill a
 * curve with the ramp index plus offset, so every expected level below is index plus offset. Tests
 * that save or create legends sleep 1.1 seconds between calls so each result gets a different
 * timestamp.
 */
using System;
using System.Drawing;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Plugin.Shared.Vsm.Types;
using NUnit.Framework;

namespace BriteMex.Plugin.Shared.Vsm.Data.StateStore
{
    [TestFixture]
    public class UnitTest
    {
        [Test]
        public void TestFftcurve()
        {
            FftCurve curve = new FftCurve();
            IFftCurve cRef = curve;
            Assert.IsNotNull(cRef);
            // A fresh curve has level 0 and first-point frequency 100, and it counts as invalid
            // until a value is written.
            Assert.AreEqual(0, cRef[0].Level);
            Assert.AreEqual(100, cRef[0].Frequency);
            Assert.AreEqual(false, curve.Valid);
            // Writes level i at index i, which is what makes the curve valid.
            InitCurve(curve, 0);
            Assert.AreEqual(true, curve.Valid);
            
            FftCurve cloned = (FftCurve) curve.Clone();
            IFftCurve cl = cloned;
            for (int i = 0; i < cl.Length; i++)
            {
               Assert.AreEqual(i, cl[i].Level);
            }
            // After the original is cleared, the clone stays valid, which shows the clone holds
            // its own points.
            curve.ClearCurve();
            Assert.IsFalse(curve.Valid);
            Assert.IsTrue(cloned.Valid);
            // The clone's index 0 was level 0, the same as the cleared original, so it is set to
            // 1. This lets the loop require a difference at every index: at 0 the levels are 0 and
            // 1, and at index 5 they are 0 and 5.
            cloned[0] = 1;
            for (int i = 0; i < cRef.Length; i++)
            {
                Assert.AreEqual(0, cRef[i].Level);
                Assert.IsFalse(cRef[i].Level == cl[i].Level);
            }
        }

        [Test]
        public void TestFftCurves()
        {
            FftCurves curves = new FftCurves();
            IFftCurves refc = curves;
            Assert.IsNotNull(refc);

            IFftCurve avref = refc.AverageCurve;
            Assert.IsNotNull(avref);
            IFftCurve peakref = refc.PeakCurve;
            Assert.IsNotNull(peakref);

            // The average and peak curves have equal length, because InitCurve uses each curve's
            // own Length.
            Assert.AreEqual(avref.Length, peakref.Length);
            Assert.AreEqual(false, refc.Valid);

            InitCurve((FftCurve)avref, 1);
            // Valid is already true after only the average curve has been filled.
            Assert.AreEqual(true, refc.Valid);
            InitCurve((FftCurve)peakref, 2);

            // A new FftCurves reports MeasuredTone until CurveType is set.
            Assert.AreEqual(FftCurveType.MeasuredTone, refc.CurveType);
            curves.CurveType = FftCurveType.MeasuredNoise;
            Assert.AreEqual(FftCurveType.MeasuredNoise, refc.CurveType);
            
            // Ramp values: average index 1 is 1 + 1 = 2, and peak index 2 is 2 + 2 = 4.
            Assert.AreEqual(2, avref[1].Level);
            Assert.AreEqual(4, peakref[2].Level);

            //Clone
            IFftCurves cloned = (FftCurves) curves.Clone();
            curves.ClearCurves();
            
            // avref and peakref still refer to the original's curves, which ClearCurves zeroed in
            // place. The clone kept its levels and its MeasuredNoise type.
            Assert.AreEqual(0, avref[1].Level);
            Assert.AreEqual(0, peakref[2].Level);
            Assert.AreEqual(false, refc.Valid);
            Assert.AreEqual(FftCurveType.MeasuredNoise, cloned.CurveType);
            Assert.AreEqual(2, cloned.AverageCurve[1].Level);
            Assert.AreEqual(4, cloned.PeakCurve[2].Level);
        }

        [Test]
        public void TestLiveFftCurves()
        {
            EarStates ear = EarStates.Left;
            LiveFftCurves curves = new LiveFftCurves(ear);
            LiveFftCurves refc = curves;
            Assert.IsNotNull(refc);
            
            IFftCurve fallingPeakCurveRef = ((ILiveFftCurves) refc).FallingPeakCurve;
            Assert.IsNotNull(fallingPeakCurveRef);

            IFftCurve avref = ((IFftCurves) refc).AverageCurve;
            Assert.IsNotNull(avref);
            IFftCurve peakref = ((IFftCurves) refc).PeakCurve;
            Assert.IsNotNull(avref);

            FftCurve avrefc = (FftCurve)avref;
            // Writing one point, even at level 0, marks the average curve valid and so the whole
            // LiveFftCurves.
            avrefc[0] = 0;
            Assert.IsTrue(refc.Valid);

            //Test ClearCurves
            curves.ClearCurves();
            // ClearCurves also zeroes the falling peak curve and makes the whole object invalid.
            Assert.AreEqual(0, fallingPeakCurveRef[0].Level );
            Assert.IsFalse(refc.Valid);
            
            //InitFallingCurve
            InitCurve((FftCurve)fallingPeakCurveRef, 4);
            // The falling peak curve alone is enough to make the object valid.
            Assert.IsTrue(refc.Valid);
            //InitAverageCurve
            InitCurve(avrefc, 3);
            // Index 10 gives 10 + 3 = 13 for the average and 10 + 4 = 14 for the falling peak.
            Assert.AreEqual(13 ,avref[10].Level);
            Assert.AreEqual(14, fallingPeakCurveRef[10].Level );

            InitCurve((FftCurve)peakref, 20);
            // Index 10 gives 10 + 20 = 30, higher than the average's 13.
            Assert.AreEqual(30, peakref[10].Level );


            ((ILiveFftCurves) refc).ResetPeakHold();
            // ResetPeakHold, called just above through ILiveFftCurves, brings the peak at index 10
            // into line with the average: 13, no longer 30.
            Assert.AreEqual(avref[10].Level, peakref[10].Level);

            //test Clone
            ILiveFftCurves cloned = (LiveFftCurves) curves.Clone();
            curves.ClearCurves();

            Assert.AreEqual(0, avref[10].Level);
            Assert.AreEqual(0, fallingPeakCurveRef[10].Level);
            // The clone keeps the levels from before the original was cleared, and stays valid.
            Assert.AreEqual(13, cloned.AverageCurve[10].Level );
            Assert.AreEqual(14, cloned.FallingPeakCurve[10].Level );
            Assert.IsTrue(cloned.Valid);
        }

        [Test]
        public void TestLiveFftData()
        {
            LiveFftData data = new LiveFftData();
            ILiveFftData ref2c = data;

            Assert.IsNotNull(ref2c);

            ILiveFftCurves refer = ref2c[EarStates.Right];
            Assert.IsNotNull(refer);
            // The interface indexer and the class indexer return the very same object for each
            // ear.
            Assert.AreSame(data[EarStates.Right], refer);

            ILiveFftCurves Lrefl = ref2c[EarStates.Left];
            Assert.IsNotNull(Lrefl);
            Assert.AreSame(data[EarStates.Left], Lrefl);

            ((FftCurve) ref2c[EarStates.Left].FallingPeakCurve)[100] = 100;
            Assert.AreEqual(100, ref2c[EarStates.Left].FallingPeakCurve[100].Level);
            ((FftCurve) ref2c[EarStates.Right].PeakCurve)[99] = 99;
            
            // Writing the right ear's peak curve leaves the left ear's falling peak unchanged.
            Assert.AreEqual(100, ref2c[EarStates.Left].FallingPeakCurve[100].Level); 
            Assert.AreEqual(99, refer.PeakCurve[99].Level); 

            // ClearCurves clears both ears. The left peak at index 99 was never written and reads
            // 0.
            data.ClearCurves();
            Assert.AreEqual(0, refer.PeakCurve[99].Level);
            Assert.AreEqual(0, Lrefl.PeakCurve[99].Level); 
        }
        // Speech Mapping
        [Test]
        public void TestCurveLegend()
        {
            // Uses 12 and the test CurveColors, which reports 12 colours. The sleeps put more than
            // a second between the three GetLegend calls.
            CurveLegendHandler handler = new CurveLegendHandler(12, new CurveColors());
            handler.ResetLegendCreator();
            handler.GetLegend(DateTime.Now, "no 1");
            System.Threading.Thread.Sleep(1100);
            handler.GetLegend(DateTime.Now, "no 2");
            System.Threading.Thread.Sleep(1100);
            CurveLegend legend = handler.GetLegend(DateTime.Now, "no 3");
            System.Threading.Thread.Sleep(1100);
            DateTime stamp = DateTime.Now;
            Assert.IsNotNull(legend);
        }

        /// <summary>
        /// Set by the handler below. The test resets it to false before the save it checks.
        /// </summary>
        bool EventReceivedRecordedSpeechMappingDataChanged;
        void vsmData_RecordedSpeechMappingDataChanged(object sender, EventArgs e)
        {
            EventReceivedRecordedSpeechMappingDataChanged = true;
        }

        bool EventReceivedRecordedOcclusionDataChanged;
        private void RecordedOcclusionDataChangedHandler(Object sender, EventArgs e) 
        {
            EventReceivedRecordedOcclusionDataChanged = true;
        }

        [Test]
        public void TestVsmData()
        {
            LiveDataSet liveDataSet = new LiveDataSet();
            liveDataSet.AverageCurveLeft = new FftCurve();
            liveDataSet.AverageCurveRight = new FftCurve();

            VsmData vsmData = new VsmData(new CurveColors());
            ISetLiveFftData setLiveFftData = vsmData;
            // Read once through IVsmData. Its Count then follows every save and removal made on
            // vsmData.
            IRecordedFftData recordedSpeechMappingData = ((IVsmData) vsmData)[MeasurementType.SpeechMapping];
            vsmData.RecordedSpeechMappingDataChanged += new RecordedSpeechMappingDataChangedEventHandler(vsmData_RecordedSpeechMappingDataChanged);

            FftCurve legendCurve = new FftCurve();
            liveDataSet.CurveType = FftCurveType.MeasuredTone;
            liveDataSet.AverageCurveLeft = InitCurve(0);
            liveDataSet.AverageCurveRight = InitCurve(0);
            liveDataSet.ValidEars = EarStates.LeftRight;
            // Both ears are marked valid, so each save below can take the left ear, the right ear
            // or both.
            setLiveFftData.UpdateLiveData(liveDataSet);
            EventReceivedRecordedSpeechMappingDataChanged = false;
            // The first save, left ear only, raises RecordedSpeechMappingDataChanged and stores
            // one set. It returns false, as do saves two to six.
            bool saved = vsmData.SaveLiveData(MeasurementType.SpeechMapping, EarStates.Left, "save1", false);
            Assert.IsTrue(EventReceivedRecordedSpeechMappingDataChanged);
            Assert.AreEqual(1, recordedSpeechMappingData.Count);
            Assert.IsFalse(saved);
            // Keeps saves more than a second apart so each set gets its own legend timestamp.
            // RemoveCurve later finds sets by that timestamp.
            System.Threading.Thread.Sleep(1100);
            liveDataSet.AverageCurveLeft = InitCurve(1);
            liveDataSet.AverageCurveRight = InitCurve(1);
            setLiveFftData.UpdateLiveData(liveDataSet);
            saved = vsmData.SaveLiveData(MeasurementType.SpeechMapping, EarStates.LeftRight, "save2", false);
            Assert.AreEqual(2, recordedSpeechMappingData.Count);
            Assert.IsFalse(saved);
            System.Threading.Thread.Sleep(1100);
            liveDataSet.AverageCurveLeft = InitCurve(2);
            liveDataSet.AverageCurveRight = InitCurve(2);
            setLiveFftData.UpdateLiveData(liveDataSet);
            saved = vsmData.SaveLiveData(MeasurementType.SpeechMapping, EarStates.LeftRight, "save3", false);
            Assert.AreEqual(3, recordedSpeechMappingData.Count);
            Assert.IsFalse(saved);
            System.Threading.Thread.Sleep(1100);
            liveDataSet.AverageCurveLeft = InitCurve(3);
            liveDataSet.AverageCurveRight = InitCurve(3);
            setLiveFftData.UpdateLiveData(liveDataSet);
            saved = vsmData.SaveLiveData(MeasurementType.SpeechMapping, EarStates.LeftRight, "save4", false);
            Assert.AreEqual(4, recordedSpeechMappingData.Count);
            Assert.IsFalse(saved);
            System.Threading.Thread.Sleep(1100);
            liveDataSet.AverageCurveLeft = InitCurve(4);
            liveDataSet.AverageCurveRight = InitCurve(4);
            setLiveFftData.UpdateLiveData(liveDataSet);
            // The fifth save stores the right ear only. Later, this set has no left curves.
            saved = vsmData.SaveLiveData(MeasurementType.SpeechMapping, EarStates.Right, "save5", false);
            Assert.AreEqual(5, recordedSpeechMappingData.Count);
            Assert.IsFalse(saved);
            System.Threading.Thread.Sleep(1100);
            liveDataSet.AverageCurveLeft = InitCurve(5);
            liveDataSet.AverageCurveRight = InitCurve(5);
            setLiveFftData.UpdateLiveData(liveDataSet);
            vsmData.SaveLiveData(MeasurementType.SpeechMapping, EarStates.LeftRight, "save6", false);
            Assert.AreEqual(6, recordedSpeechMappingData.Count);
            System.Threading.Thread.Sleep(1100);
            liveDataSet.AverageCurveLeft = InitCurve(6);
            liveDataSet.AverageCurveRight = InitCurve(6);
            setLiveFftData.UpdateLiveData(liveDataSet);
            saved = vsmData.SaveLiveData(MeasurementType.SpeechMapping, EarStates.Left, "save7", false);
            Assert.AreEqual(7, recordedSpeechMappingData.Count);
            // At the seventh save the count reaches 7 and SaveLiveData returns true for the first
            // time.
            Assert.IsTrue(saved);
            System.Threading.Thread.Sleep(1100);
            liveDataSet.AverageCurveLeft = InitCurve(7);
            liveDataSet.AverageCurveRight = InitCurve(7);
            setLiveFftData.UpdateLiveData(liveDataSet);
            saved = vsmData.SaveLiveData(MeasurementType.SpeechMapping, EarStates.LeftRight, "save8", false);
            Assert.IsTrue(saved);
            System.Threading.Thread.Sleep(1100);
            // The eighth save also returns true, but the count stays at 7.
            Assert.AreEqual(7, recordedSpeechMappingData.Count);
            // Index 2 holds the set from the sixth save: index 0 is the newest, the eighth save
            // with offset 7, and index 1 is the seventh. So the left average at index 0 is 5, and
            // at index 1 it is 1 + 5 = 6.
            IFftCurveSet curveSet2 = recordedSpeechMappingData[2];
            IFftCurves curves = curveSet2[EarStates.Left];
            Assert.IsNotNull(curves);
            Assert.IsTrue(curves.Valid);
            IFftCurve average = curves.AverageCurve;
            // An FftCurve has 161 points.
            Assert.AreEqual(161, average.Length);
            Assert.AreEqual(5, average[0].Level);
            Assert.AreEqual(6, average[1].Level);
            DateTime timestamp = curveSet2.Legend.Timestamp;
            // Removing both ears of the sixth save drops the set, so the fifth save moves to index
            // 2.
            vsmData.RemoveCurve(MeasurementType.SpeechMapping, timestamp, EarStates.LeftRight);
            Assert.AreEqual(6, recordedSpeechMappingData.Count);
            IFftCurveSet curveSet5 = recordedSpeechMappingData[2];
            // The fifth save was right ear only, so its left entry is null and its right average
            // at index 0 is 4.
            Assert.IsNull(curveSet5[EarStates.Left]);
            curves = curveSet5[EarStates.Right]; 
            Assert.IsNotNull(curves);
            Assert.IsTrue(curves.Valid);
            average = curves.AverageCurve;
            Assert.AreEqual(4, average[0].Level);
            timestamp = curveSet5.Legend.Timestamp;
            vsmData.RemoveCurve(MeasurementType.SpeechMapping, timestamp, EarStates.LeftRight);
            Assert.AreEqual(5, recordedSpeechMappingData.Count);
            IFftCurveSet curveSet7 = recordedSpeechMappingData[0];
            curves = curveSet7[EarStates.Right];
            Assert.IsNotNull(curves);
            Assert.IsTrue(curves.Valid);
            average = curves.AverageCurve;
            Assert.AreEqual(7, average[0].Level);
            timestamp = curveSet7.Legend.Timestamp;
            // Removing only the left ear of the newest set keeps the set, because its right ear
            // remains. Removing the right ear as well drops it, and the count goes from 5 to 4.
            vsmData.RemoveCurve(MeasurementType.SpeechMapping, timestamp, EarStates.Left);
            Assert.AreEqual(5, recordedSpeechMappingData.Count);
            vsmData.RemoveCurve(MeasurementType.SpeechMapping, timestamp, EarStates.Right);
            Assert.AreEqual(4, recordedSpeechMappingData.Count);
        }

        /// <summary>
        /// Builds a new 161-point curve holding the ramp index plus Offset; for example, Offset 3
        /// gives level 13 at index 10.
        /// </summary>
        private static IFftCurve InitCurve(int Offset)
        {
            FftCurve curve = new FftCurve();
            for (int i = 0; i < curve.Length; i++)
            {
                curve[i] = i + Offset;
            }
            return curve;
        }

        /// <summary>
        /// Overwrites an existing curve in place with the same ramp, so references held elsewhere
        /// see the new levels.
        /// </summary>
        private static void InitCurve(FftCurve curve, int Offset)
        {
            for (int i = 0; i < curve.Length; i++)
            {
                curve[i] = i + Offset;
            }
        }

        /// <summary>
        /// Curves count as equal only with the same length and matching level and frequency at
        /// every index. The first difference returns false.
        /// </summary>
        private static bool CurvesEqual(IFftCurve CurveRef, IFftCurve Curve)
        {
            if (CurveRef.Length != Curve.Length)
            {
                return false;
            }
            for (int i = 0; i < Curve.Length; i++)
            {
                if (CurveRef[i].Level != Curve[i].Level)
                {
                    return false;
                }
                if (CurveRef[i].Frequency != Curve[i].Frequency)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Test colour table reporting 12 entries, matching the 12 passed to CurveLegendHandler,
        /// and giving red for every index.
        /// </summary>
        internal class CurveColors : ICurveColors
        {
            int ICurveColors.length
            {
                get
                {
                    return 12;
                }
            }

            Color ICurveColors.this[int index]
            {
                get
                {
                    return Color.Red;
                }
            }
        }
    }
}
