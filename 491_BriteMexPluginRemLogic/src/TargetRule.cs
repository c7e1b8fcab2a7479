using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using BriteMex.Diagnostics;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Plugin.Rem.Data;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using static BriteMex.Plugin.Rem.Data.Storage;

namespace BriteMex.Plugin.Rem.Logic
{
    /// <summary>
    /// Base of the REM target rules (NAL-NL1/2, DSL v4/v5, manual, custom), written from the rules
    /// that derive from it and from the TargetRules service: it loads the rule's native libraries,
    /// turns audiograms into the rules' 11-point arrays (cB, -32767 where undefined) and clears the
    /// target curves of a record.
    /// </summary>
    public abstract class TargetRule : IDisposable
    {
        public enum CalculationType { Targets, MPO, PredictedUCL }

        /// <summary>Version of the rule's native library (read by each rule's constructor).</summary>
        protected static LibraryVersion libraryVersion;

        const int Undefined = -32767;
        static readonly int[] frequencies11 = { 125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000 };

        readonly string name;
        readonly List<IntPtr> modules = new List<IntPtr>();
        protected readonly Storage storage;

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern IntPtr LoadLibraryA(string lpLibFileName);

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern int FreeLibrary(IntPtr hLibModule);

        /// <summary>
        /// Loads the rule's libraries from the program folder, so that the rule's DllImports bind to
        /// them; a library that does not load is logged, and its calls throw later.
        /// </summary>
        protected TargetRule(string name, string[] libraries, Storage storage)
        {
            this.name = name;
            this.storage = storage;
            foreach (string library in libraries ?? new string[0])
            {
                try
                {
                    IntPtr module = LoadLibraryA(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, library));
                    if (module == IntPtr.Zero)
                        OdsTrace.Instance.WriteError(string.Format("{0}: {1} not loaded", name, library));
                    else
                        modules.Add(module);
                }
                catch (Exception e)
                {
                    OdsTrace.Instance.WriteError(string.Format("{0}: {1} not loaded:\n{2}", name, library, e));
                }
            }
        }

        public string Name { get { return name; } }

        public abstract string Apply(Dictionary<Ear, int> level_dB_, IAudiogramCurveSetPair audiogramData, RecordEntry leftRecord, RecordEntry rightRecord,
            Dictionary<Ear, Curve> appliedReugCurves, Dictionary<Ear, Curve> appliedRecdCurves, CalculationType calculationType,
            ref ToneAudiogramCurve predictedUclLeft, ref ToneAudiogramCurve predictedUclRight, int curveId, FittingDetailsSettings fittingDetails,
            Dictionary<Ear, Curve> signalSpectrums, EarStates measurementEar, ILoudnessScalingDataSetPair loudnessScalingData);

        public abstract string GetName();
        public abstract TargetRulesCapability GetCapabilities();
        public abstract Curve GetMle(FittingDetailsSettings fittingDetails);
        public abstract Curve GetPredictedReug(FittingDetailsSettings fittingDetails);
        public abstract Curve GetPredictedRecd(FittingDetailsSettings fittingDetails, RecdPurpose recdPurpose);

        /// <summary>Rules without an adult-equivalent conversion answer the audiogram itself.</summary>
        public virtual int[] GetAdultEquivalentAudiogram(int[] audiogram, FittingDetailsSettings fittingDetails, Curve reug, Curve recd)
        {
            return audiogram;
        }

        public virtual void DebugSaveState() { }

        public virtual void Dispose()
        {
            foreach (IntPtr module in modules)
                FreeLibrary(module);
            modules.Clear();
        }

        /// <summary>
        /// Copies the audiogram into the 11 audiometric points (cB) and fills the points between two
        /// measured ones linearly over log frequency; points outside the measured range stay -32767.
        /// No-response points count as measured only for a UCL curve. Answers whether any point was measured.
        /// </summary>
        public static bool InterpolateHtl2Array11(IToneAudiogramCurve curve, int[] array11, bool ucl)
        {
            if (!CopyHtl2Array11(curve, array11, ucl))
                return false;
            int last = -1;
            for (int i = 0; i < array11.Length; i++)
            {
                if (array11[i] == Undefined)
                    continue;
                for (int j = last + 1; last >= 0 && j < i; j++)
                {
                    double x = Math.Log(frequencies11[j] / (double)frequencies11[last]) / Math.Log(frequencies11[i] / (double)frequencies11[last]);
                    array11[j] = (int)Math.Round(array11[last] + x * (array11[i] - array11[last]));
                }
                last = i;
            }
            return true;
        }

        /// <summary>Copies the audiogram points that lie on the 11 audiometric frequencies (cB), the rest -32767.</summary>
        public static UclExistence AudiogramToArray11(IToneAudiogramCurve curve, int[] array11, bool ucl)
        {
            return CopyHtl2Array11(curve, array11, ucl) ? UclExistence.UclExist : UclExistence.NoUcl;
        }

        public static bool CopyHtl2Array11(IToneAudiogramCurve curve, int[] array11, bool ucl = false)
        {
            bool any = false;
            for (int i = 0; i < array11.Length; i++)
            {
                ITonePoint point = curve == null || i >= frequencies11.Length ? null : curve.GetTonePoint(frequencies11[i]);
                if (point != null && (ucl || !point.NoResponse))
                {
                    array11[i] = point.Level;
                    any = true;
                }
                else
                    array11[i] = Undefined;
            }
            return any;
        }

        /// <summary>Sets every target curve of the record undefined.</summary>
        public static void ClearTargets(RecordEntry record)
        {
            foreach (StorageCurveType curveType in new[] { StorageCurveType.Target_SPL, StorageCurveType.Target_GAIN, StorageCurveType.Target_REIG, StorageCurveType.UnaidedStimTarget })
                record.Measurement[curveType].Clear(Undefined);
        }
    }

    public enum UclExistence { NoUcl, UclExist }


    /// <summary>One 9-point data record of the DSL v4.2 library (dsl32v4.dll), in dB.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public class DSLDataRec
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
        public short[] Values = new short[9];
    }
}
