/*
 * Computes NAL-NL1 fitting targets for real-ear measurement records by calling the native
 * NALNL1.DLL through P/Invoke. Apply works per ear. It fills 11-point dB audiograms and maps
 * applied REUG and RECD curves onto 9- and 19-point grids with MapCurve. It then loads measured or
 * predicted REUG and RECD into the library with the Set calls and shifts thresholds to adult
 * equivalents. Finally it reduces them to 9 points and requests gains, I/O curves or MPO, which
 * StoreNalCurves writes back as 161-point curves. The Set calls run before the gain calls, which
 * take no REUG or RECD arrays of their own.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using NorsaVel.GenericXmlSerializer;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Rem.Data;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.DataTypes;

namespace BriteMex.Plugin.Rem.Logic
{
    /// <summary>
    /// Registers with the base TargetRule under the name NAL-NL-1 and answers its capability,
    /// prediction and target requests. Between calls an instance keeps only the birthDate field.
    /// The version sits in libraryVersion, which the static GetTargetVersionNumber reads, so it is
    /// static. Every instance therefore reports the version written by the most recent constructor.
    /// </summary>
    public class NALNL1TargetRule : TargetRule
    {
        private const string rspMissingAc = "NalMissingAc";
        private const string rspMissingBc = "NalMissingBc";
        private const string rspMissingRECD = "NalMissingRecd";
        private const string rspMissingREDD = "NalMissingRedd";
        private const string rspMissingREUG = "NalMissingReug";
        private const string rspUnsupportedMold = "NalUnsupportedMold";
        private const string rspNalError = "NalNalError";

        private const uint MaxCompressionChannels = 4;
        /// <summary>
        /// Marks an undefined dB value in the audiogram arrays. FinalACArray11Fitting turns -32767
        /// into this value. AudAddD9, AudSubD9, ToCb and CastToDb pass it through unchanged, so an
        /// undefined threshold stays 999 across every cB/dB round trip in Apply.
        /// </summary>
        public const int NalUndefined = 999;
        /// <summary>
        /// Point counts of the library's two frequency grids: 9 audiometric points, and 19 points
        /// named Hz125 to Hz8000 in NalNl1CurvePoints.FrequencyHl19. Loops over these constants
        /// stop at the count even when an array is longer.
        /// </summary>
        private const UInt32 NalCurveLength9 = 9;
        private const UInt32 NalCurveLength19 = 19;
        /// <summary>
        /// Sizes the 11-point audiogram arrays. Index 0 and index 3 of that layout have no slot on
        /// the 9-point grid, which is why I9FromAud, AudAddD9 and AudSubD9 skip both of them.
        /// </summary>
        private const UInt32 NalCurveLength11 = 11;

        /// <summary>
        /// Packed yyyymmdd birth date, written by every GetBirthDate call. Apply reads it in
        /// GetREURindiv right after a SetREURindiv9 call whose arguments invoked GetBirthDate. The
        /// field must be refreshed before that read, or the 19-point REUG would be fetched with an
        /// older date.
        /// </summary>
        private UInt32 birthDate;

        [DllImport("NALNL1.DLL", CharSet = CharSet.Ansi)]
        private static extern int CrossOverFrequencies(
            [MarshalAs(UnmanagedType.LPArray)] double[] xf_Hz_,
            int channels,
            [MarshalAs(UnmanagedType.LPArray)] int[] airCond9_cB_,
            [MarshalAs(UnmanagedType.LPArray)] int[] boneCond9_cB_,
            [MarshalAs(UnmanagedType.LPArray)] int[] cmpChannel_);

        [DllImport("NALNL1.DLL", CharSet = CharSet.Ansi)]
        private static extern int CenterFrequencies(
            [MarshalAs(UnmanagedType.LPArray)] double[] center_Id_,
            [MarshalAs(UnmanagedType.LPArray)] double[] xf_Hz_,
            int channels);

        /// <summary>
        /// Reads the library's major and minor version numbers into the two ref arguments. The
        /// constructor calls it first, so a DLL that cannot be loaded surfaces there as an
        /// exception rather than in a later target call.
        /// </summary>
        [DllImport("NALNL1.dll", CharSet = CharSet.Ansi)]
        internal static extern int dllVersion(ref int Major, ref int Minor);

        /// <summary>
        /// Fills cmpThres_dB_ for the chosen bandwidth and selection. Apply passes BandWidth cast
        /// to int (Broad 0, Narrow 1) and targetCond (0, 1 or 2) as selection. It also passes
        /// calcCh_ with all 19 entries set to 1.
        /// </summary>
        [DllImport("NALNL1.DLL", CharSet = CharSet.Ansi)]
        private static extern int CompressionThreshold(
            [MarshalAs(UnmanagedType.LPArray)] double[] cmpThres_dB_,
            int bandWidth,
            int selection,
            int wideBandCt,
            NalNl1HearingAidType mold,
            NalNl1Orientation orientation,
            int referencePosition,
            [MarshalAs(UnmanagedType.LPArray)] byte[] calcCh_);

        [DllImport("NALNL1.DLL")]
        private static extern int CompressionRatio(
            [MarshalAs(UnmanagedType.LPArray)] double[] cmpRatio_dB_,
            int channels,  // 0-8
            [MarshalAs(UnmanagedType.LPArray)] double[] xf_Hz_,   // 0-8
            [MarshalAs(UnmanagedType.LPArray)] int[] center_Id_,  // 0-8
            [MarshalAs(UnmanagedType.LPArray)] int[] airCond9_cB_,          // 0-8
            [MarshalAs(UnmanagedType.LPArray)] int[] boneCond9_cB_,         // 0-8
            NalNl1Orientation orientation,
            int referencePosition,
            NalNl1Limiting limiting,
            [MarshalAs(UnmanagedType.LPArray)] int[] airCondOpp9_cB_,
            int numberOfAidsLess1);

        [DllImport("NALNL1.DLL")]
        private static extern int GainAt(
            [MarshalAs(UnmanagedType.LPArray)] double[] gain_dB_, // channels
            int level, // 0 - 100   40 - 90
            int channels, // 0- 8      1 - 8
            int bandWidth, // 0/1    0-1
            int selection, // 0/1/2     0-2
            [MarshalAs(UnmanagedType.LPArray)] int[] center_Id_, // center index       0 - 8
            [MarshalAs(UnmanagedType.LPArray)] int[] airCond9_cB_,
            [MarshalAs(UnmanagedType.LPArray)] int[] boneCond9_cB_,
            NalNl1Orientation orientation,
            int referencePosition,
            NalNl1Limiting limiting,
            int targetType,
            NalNl1HearingAidType mold,
            [MarshalAs(UnmanagedType.LPArray)] int[] airCondOpp9_cB_,
            int numberOfAidsLess1,
            NalNl1Tubing tubing,
            NalNl1VentingType venting,
            int RecdMeasType);

        /// <summary>
        /// Writes 19 real-ear insertion gains into reir19_dB_ from the 9-point AC, BC and
        /// opposite-ear AC arrays. Apply uses it for broadband targets in Assessment mode and
        /// passes NalNl1Amplification as numberOfAidsLess1.
        /// </summary>
        [DllImport("NALNL1.DLL")]
        private static extern int RealEarInsertionGain(
            [MarshalAs(UnmanagedType.LPArray)] double[] reir19_dB_,
            [MarshalAs(UnmanagedType.LPArray)] int[] airCond9_cB_,
            [MarshalAs(UnmanagedType.LPArray)] int[] boneCond9_cB_,
            int level,              // 0-100
            NalNl1Limiting limiting,
            int channels,          // 0 - 8
            NalNl1Orientation orientation,
            int referencePosition,
            [MarshalAs(UnmanagedType.LPArray)] int[] airCondOpp9_cB_,
            int numberOfAidsLess1); // 0-1

        /// <summary>
        /// Writes 19 real-ear aided gains. Apply calls it for broadband Assessment with useLevel
        /// false and 0 as the last argument, then may apply the insertion-loss shift to its output.
        /// </summary>
        [DllImport("NALNL1.DLL")]
        private static extern int RealEarAidedGain(
            [MarshalAs(UnmanagedType.LPArray)] double[] Reag_dB_,
            [MarshalAs(UnmanagedType.LPArray)] int[] airCond9_cB_,
            [MarshalAs(UnmanagedType.LPArray)] int[] boneCond9_cB_,
            int level,
            NalNl1Orientation orientation,
            int referencePosition,
            NalNl1Limiting limiting,
            int channels,
            [MarshalAs(UnmanagedType.LPArray)] int[] airCondOpp9_cB_,
            int numberOfAidsLess1,
            bool useLevel,
            int zero);

        [DllImport("NALNL1.DLL")]
        private static extern int Discrim(
            int level,
            [MarshalAs(UnmanagedType.LPArray)] int[] airCond9_cB_,
            [MarshalAs(UnmanagedType.LPArray)] int[] boneCond9_cB_,
            [MarshalAs(UnmanagedType.LPArray)] int[] validPoint19_);

        /// <summary>
        /// Returns a 9-point REUR into reur9_dB_ for a birth date packed as yyyymmdd, for example
        /// 19850704. Apply and GetPredictedReug9 call it with defValues 0.
        /// </summary>
        [DllImport("NALNL1.DLL")]
        private static extern int GetREURindiv9(
            [MarshalAs(UnmanagedType.LPArray)] double[] reur9_dB_,
            int defValues,
            int BirthDate,
            NalNl1Orientation orientation,
            int referencePosition);

        /// <summary>
        /// 19-point counterpart of GetREURindiv9. Apply calls it with defValues 1 to read back the
        /// REUG just loaded by SetREURindiv9. It also calls it with defValues 0 and a fixed date to
        /// get the curve used in the insertion-loss shift.
        /// </summary>
        [DllImport("NALNL1.DLL")]
        private static extern int GetREURindiv(
            [MarshalAs(UnmanagedType.LPArray)] double[] reur19_dB_,
            int defValues,
            int BirthDate,
            NalNl1Orientation orientation,
            int referencePosition);

        /// <summary>
        /// Returns a predicted 9-point RECD for the packed birth date, hearing-aid type, tubing and
        /// venting. Callers take the tubing from GetTubing, so only in-ear aids pass a configured
        /// tubing here.
        /// </summary>
        [DllImport("NALNL1.DLL")]
        private static extern int GetRECDindiv9(
            [MarshalAs(UnmanagedType.LPArray)] double[] recd9_dB_,
            int measType,     // 0-1
            int BirthDate,
            NalNl1HearingAidType mold,
            NalNl1Tubing tubing,
            NalNl1VentingType venting);

        /// <summary>
        /// 19-point counterpart of GetRECDindiv9. GetPredictedRecd19 calls it with the same kind of
        /// arguments.
        /// </summary>
        [DllImport("NALNL1.DLL")]
        private static extern int GetRECDindiv(
            [MarshalAs(UnmanagedType.LPArray)] double[] recd19_dB_,
            int measType,     // 0-1
            int BirthDate,
            NalNl1HearingAidType mold,
            NalNl1Tubing tubing,
            NalNl1VentingType venting);

        /// <summary>
        /// Fills redd9_dB_ with 9 REDD values. GetAdultEquivalentAudiogram calls it with defValues
        /// 0, once for the client curve and once for the adult curve.
        /// </summary>
        [DllImport("NALNL1.DLL")]
        private static extern int GetREDDindiv9(
            [MarshalAs(UnmanagedType.LPArray)] double[] redd9_dB_,
            int defValues);

        /// <summary>
        /// Loads a 9-point RECD into the library. Apply calls it with a measured, cleaned-up or
        /// predicted curve before the target calculations for the ear.
        /// </summary>
        [DllImport("NALNL1.DLL")]
        private static extern int SetRECDindiv9(
            [MarshalAs(UnmanagedType.LPArray)] double[] recd9_dB_);

        /// <summary>
        /// Loads a 19-point RECD. Apply passes either the measured 19-point array or the prediction
        /// from GetPredictedRecd19.
        /// </summary>
        [DllImport("NALNL1.DLL")]
        private static extern int SetRECDindiv(
            [MarshalAs(UnmanagedType.LPArray)] double[] recd9_dB_);

        [DllImport("NALNL1.DLL")]
        private static extern int SetREDDindiv9(
            [MarshalAs(UnmanagedType.LPArray)] double[] redd9_dB_,
            int defValues);

        /// <summary>
        /// Loads a 9-point REUG with defValues 1 and the packed birth date. Apply calls it before
        /// the GetREURindiv read-back that turns the loaded data into 19 points.
        /// </summary>
        [DllImport("NALNL1.DLL")]
        private static extern int SetREURindiv9(
            [MarshalAs(UnmanagedType.LPArray)] double[] reur9_dB_,
            int defValues,
            Int32 BirthDate,
            NalNl1Orientation orientation,
            int referencePosition);

        /// <summary>
        /// Writes 19 coupler gains for Verification mode. Apply passes the enum settings cast to
        /// int, useLevel false with level 0, and GetTubing's result. It also passes a 100-element
        /// lineType buffer, which it does not read afterwards.
        /// </summary>
        [DllImport("NALNL1.DLL")]
        private static extern int TccCouplerGain(
            [MarshalAs(UnmanagedType.LPArray)] double[] TccCG,
            [MarshalAs(UnmanagedType.LPArray)] int[] AC,
            [MarshalAs(UnmanagedType.LPArray)] int[] BC,
            int L,
            int direction,
            int mic,
            int limiting,
            int channels,
            int target,
            int aidType,
            [MarshalAs(UnmanagedType.LPArray)] int[] ACother,
            int noOfAids,
            bool useLevel,
            int level,
            int tubing,
            int vent,
            int RECDmeasType,
            [MarshalAs(UnmanagedType.LPArray)]
                int[] lineType);

        /// <summary>
        /// Writes a 100-point I/O curve for one of the 19 frequency indices, given as f19, between
        /// the start and stop levels. Apply uses 40 to 90 dB and reads entry level minus 40 from
        /// TccIO_100.
        /// </summary>
        [DllImport("NALNL1.DLL")]
        private static extern int TccInputOutputCurve(
            [MarshalAs(UnmanagedType.LPArray)] double[] TccIO_100,
            [MarshalAs(UnmanagedType.LPArray)] double[] TccIOunl_100,
            [MarshalAs(UnmanagedType.LPArray)] int[] airCond9_cB_,
            [MarshalAs(UnmanagedType.LPArray)] int[] boneCond9_cB_,
            int f19,
            int startLevel_dB,
            int stopLevel_dB,
            int orientation,
            int mic,
            int limiting,
            int channels,
            int targetTypeCond,
            int mold,
            [MarshalAs(UnmanagedType.LPArray)] int[] airCondOpp9_cB_,
            int numberOfAidsLess1,
            int tubing,
            int venting,
            int RecdMeasType,
            [MarshalAs(UnmanagedType.LPArray)]
                int[] lineType);

        /// <summary>
        /// Loads a 19-point REUG. Apply uses it when the applied REUG is not in 11-point form, with
        /// either the measured or the predicted 19-point curve.
        /// </summary>
        [DllImport("NALNL1.DLL")]
        private static extern int SetREURindiv(
            [MarshalAs(UnmanagedType.LPArray)] double[] reur19_dB_,
            int defValues,
            int BirthDate,
            NalNl1Orientation orientation,
            int referencePosition);

        [DllImport("NALNL1.DLL")]
        private static extern int setBWC(int channels, [MarshalAs(UnmanagedType.LPArray)] double[] xf_Hz_);

        /// <summary>
        /// Assessment-mode I/O curve for one frequency index f19. Apply reads io100_dB_ at level
        /// minus 40, so with a start level of 40 an input of 65 dB reads entry 25.
        /// </summary>
        [DllImport("NALNL1.DLL", CharSet = CharSet.Ansi, EntryPoint = "RealEarInputOutputCurve")]
        private static extern int RealEarInputOutputCurve(
            [MarshalAs(UnmanagedType.LPArray)] double[] io100_dB_,
            [MarshalAs(UnmanagedType.LPArray)] double[] ioUnlimited100_dB_,
            [MarshalAs(UnmanagedType.LPArray)] int[] airCond9_cB_,
            [MarshalAs(UnmanagedType.LPArray)] int[] boneCond9_cB_,
            UInt32 f19,
            int startLevel_dB_,
            int stopLevel,
            NalNl1Orientation orientation,
            int referencePosition,
            NalNl1Limiting limiting,
            int compressionChannels,
            int targetTypeCond,
            [MarshalAs(UnmanagedType.LPArray)] int[] airCondOpp9_cB_,
            int numberOfAidsLess1);

        /// <summary>
        /// Fills mpo with 19 values. Apply passes type 0 in Assessment mode and type 1 in
        /// Verification mode.
        /// </summary>
        [DllImport("NALNL1.DLL")]
        private static extern int getMPO([MarshalAs(UnmanagedType.LPArray)] double[] mpo, int type,
            [MarshalAs(UnmanagedType.LPArray)] int[] ac, [MarshalAs(UnmanagedType.LPArray)] int[] bc,
            int channels, NalNl1Limiting limiting);

        /// <summary>
        /// Fills mle_dB_ with 19 values. GetMle passes the hearing-aid type, orientation and
        /// reference position as aidType, direction and mic.
        /// </summary>
        [DllImport("NALNL1.dll")]
        private static extern int GetMLE([MarshalAs(UnmanagedType.LPArray)] double[] mle_dB_, int aidType, int direction, int mic);

        private double[] Sm = new double[] { 57.7, 56.8, 60.2, 60.3, 59, 62.1, 62.1, 60.5, 56.8, 53.7, 53, 52, 48.7, 48.1, 46.8, 45.6, 44.5, 44.3, 43.7 };
        int[] Freqs19 = new int[] { 125, 160, 200, 250, 315, 400, 500, 630, 800, 1000, 1250, 1600, 2000, 2500, 3150, 4000, 5000, 6300, 8000 };


        /// <summary>
        /// Passes the rule name and the library path relative to the install folder to the base. A
        /// failed version query, such as a DLL that cannot be found or loaded, is caught and logged
        /// with the ErrNoDll text, so construction still completes. In that case libraryVersion
        /// keeps whatever it held before.
        /// </summary>
        public NALNL1TargetRule(Storage storage) :
            base("NAL-NL-1", new string[] { "NALDeliveries\\NALNL1.DLL" }, storage)
        {
            try
            {
                int major = 0;
                int minor = 0;
                dllVersion(ref major, ref minor);
                libraryVersion.major = (UInt16)major;
                libraryVersion.minor = (UInt16)minor;
            }
            catch (Exception e)
            {
                string msg = StringResource.ErrNoDll;
                OdsTrace.Instance.WriteError(msg + ":\n" + e.ToString());
            }
        }

        /// <summary>
        /// Static capability flags read by GetCapabilities. They are nullable, but each getter here
        /// returns a value, so GetValueOrDefault there returns that value unchanged.
        /// </summary>
        public static bool? CanPredictReug { get { return true; } }
        public static bool? CanPredictRecdh { get { return true; } }
        public static bool? CanPredictRecdt { get { return false; } }
        public static bool? CanPredictMle { get { return true; } }
        public static bool? SupportsVocalEffort { get { return false; } }

        public static bool? IsAvailable { get { return true; } }

        /// <summary>
        /// Builds a four-part version from the static libraryVersion with build and revision set to
        /// 0; major 1 and minor 5 give 1.5.0.0.
        /// </summary>
        public static SerializableVersion GetTargetVersionNumber
        {
            get { return (SerializableVersion)new Version(libraryVersion.major, libraryVersion.minor, 0, 0); }
        }

        public override string GetName()
        {
            return Name;
        }

        /// <summary>
        /// Packs the static flags, the library version and the rule name into one
        /// TargetRulesCapability for the caller.
        /// </summary>
        public override TargetRulesCapability GetCapabilities()
        {
            return new TargetRulesCapability
                       {
                           IsAvailable = NALNL1TargetRule.IsAvailable.GetValueOrDefault(),
                           CanPredictReug = NALNL1TargetRule.CanPredictReug.GetValueOrDefault(),
                           CanPredictRecdh = NALNL1TargetRule.CanPredictRecdh.GetValueOrDefault(),
                           CanPredictRecdt = NALNL1TargetRule.CanPredictRecdt.GetValueOrDefault(),
                           CanPredictMle = NALNL1TargetRule.CanPredictMle.GetValueOrDefault(),
                           SupportsVocalEffort = NALNL1TargetRule.SupportsVocalEffort.GetValueOrDefault(),
                           TargetVersion = GetTargetVersionNumber,
                           TargetName = GetName(),
                       };
        }

        //Add src audiogram to dst audiogram while taking account of value 999
        // dst = src + dst
        private void AudAddD9(int[] dst, int[] src)
        {
            // Works on an 11-point dst and a 9-point src. src[0..1] go to dst[1..2] and src[2..8]
            // to dst[4..10], while dst[0] and dst[3] are left alone. If either value of a pair is
            // 999, dst keeps its value, so an undefined threshold stays 999. Example: dst[4] = 400
            // and src[2] = 50 give 450.
            if (dst[1] != NalUndefined && src[0] != NalUndefined)
                dst[1] += src[0];
            if (dst[2] != NalUndefined && src[1] != NalUndefined)
                dst[2] += src[1];
            if (dst[4] != NalUndefined && src[2] != NalUndefined)
                dst[4] += src[2];
            if (dst[5] != NalUndefined && src[3] != NalUndefined)
                dst[5] += src[3];
            if (dst[6] != NalUndefined && src[4] != NalUndefined)
                dst[6] += src[4];
            if (dst[7] != NalUndefined && src[5] != NalUndefined)
                dst[7] += src[5];
            if (dst[8] != NalUndefined && src[6] != NalUndefined)
                dst[8] += src[6];
            if (dst[9] != NalUndefined && src[7] != NalUndefined)
                dst[9] += src[7];
            if (dst[10] != NalUndefined && src[8] != NalUndefined)
                dst[10] += src[8];
        }

        //Subtract src audiogram from dst audiogram while taking account of value 999
        // dst = dst - src
        private void AudSubD9(int[] dst, int[] src)
        {
            // Uses the same index map as AudAddD9 but subtracts. GetAdultEquivalentAudiogram calls
            // it after AudAddD9, so each point ends as audiogram plus client curve minus adult
            // curve.
            if (dst[1] != NalUndefined && src[0] != NalUndefined)
                dst[1] -= src[0];
            if (dst[2] != NalUndefined && src[1] != NalUndefined)
                dst[2] -= src[1];
            if (dst[4] != NalUndefined && src[2] != NalUndefined)
                dst[4] -= src[2];
            if (dst[5] != NalUndefined && src[3] != NalUndefined)
                dst[5] -= src[3];
            if (dst[6] != NalUndefined && src[4] != NalUndefined)
                dst[6] -= src[4];
            if (dst[7] != NalUndefined && src[5] != NalUndefined)
                dst[7] -= src[5];
            if (dst[8] != NalUndefined && src[6] != NalUndefined)
                dst[8] -= src[6];
            if (dst[9] != NalUndefined && src[7] != NalUndefined)
                dst[9] -= src[7];
            if (dst[10] != NalUndefined && src[8] != NalUndefined)
                dst[10] -= src[8];
        }

        /// <summary>
        /// Sets only the first nine entries. A longer array, such as the 11-element buffer in
        /// Apply, keeps its other entries.
        /// </summary>
        private void D9Init(ref double[] D9, double InitVal)
        {
            for (int i = 0; i < NalCurveLength9; i++)
                D9[i] = InitVal;
        }

        /// <summary>
        /// Unlike AudAddD9, a 999 on either side makes the result 999. Starting from a zero-filled
        /// dst, this copies src and keeps its 999 marks, which is how Apply builds its RECD copy.
        /// </summary>
        private void D9AddD9(double[] src, ref double[] dst)
        {
            for (int i = 0; i < NalCurveLength9; i++)
            {
                if (dst[i] != 999 && src[i] != 999)
                    dst[i] += src[i];
                else
                    dst[i] = 999;
            }
        }

        private void D9SubD9(double[] src, ref double[] dst)
        {
            for (int i = 0; i < NalCurveLength9; i++)
            {
                if (dst[i] != 999 && src[i] != 999)
                    dst[i] -= src[i];
                else
                    dst[i] = 999;
            }
        }

        /// <summary>
        /// Takes the nine slots of the 11-point array that AudAddD9 writes, dropping index 0 and
        /// index 3. The result is the 9-point array that every library call in Apply receives.
        /// </summary>
        private void I9FromAud(int[] Aud, ref int[] l)
        {
            l[0] = Aud[1];
            l[1] = Aud[2];
            l[2] = Aud[4];
            l[3] = Aud[5];
            l[4] = Aud[6];
            l[5] = Aud[7];
            l[6] = Aud[8];
            l[7] = Aud[9];
            l[8] = Aud[10];
        }

        private bool D19Empty(double[] d, double Empty)
        {
            for (int i = 0; i < NalCurveLength19; i++)
            {
                if (d[i] != Empty)
                {
                    return false;
                }
            }

            return true;
        }

        private void B19Init(ref byte[] d, Byte Init)
        {
            for (int i = 0; i < NalCurveLength19; i++)
                d[i] = Init;
        }

        private void L19Init(ref int[] d, int Init)
        {
            for (int i = 0; i < NalCurveLength19; i++)
                d[i] = Init;
        }

        private void D19Init(ref double[] D19, double InitVal)
        {
            for (int i = 0; i < NalCurveLength19; i++)
                D19[i] = InitVal;
        }

        /// <summary>
        /// Convert between 9 (cBHL) and 11 (cBHL) audiometric points. Undefined values are replaced with -32767.
        /// </summary>
        private void ConvertToAud11(ref int[] Aud11, double[] Aud9)
        {
            Aud11[0] = -32767;
            Aud11[1] = Convert.ToInt32(Aud9[0]);
            Aud11[2] = Convert.ToInt32(Aud9[1]);
            Aud11[3] = -32767;
            Aud11[4] = Convert.ToInt32(Aud9[2]);
            Aud11[5] = Convert.ToInt32(Aud9[3]);
            Aud11[6] = Convert.ToInt32(Aud9[4]);
            Aud11[7] = Convert.ToInt32(Aud9[5]);
            Aud11[8] = Convert.ToInt32(Aud9[6]);
            Aud11[9] = Convert.ToInt32(Aud9[7]);
            Aud11[10] = Convert.ToInt32(Aud9[8]);
        }

        /// <summary>
        /// Convert between 9 audiometric points and a long (11) audiometric points.
        /// </summary>
        private void ConvertToLongAud(double[] AcThreshold, double[] BcThreshold, double[] AcOtherThreshold, bool useBoneCond, int[] AClong, int[] BClong, int[] ACother)
        {
            ConvertToAud11(ref AClong, AcThreshold);

            if (useBoneCond)
                ConvertToAud11(ref BClong, BcThreshold);
            else
                ConvertToAud11(ref BClong, AcThreshold); // bone does not exist -> mirror the AC

            ConvertToAud11(ref ACother, AcOtherThreshold);
        }

        /// <summary>
        /// Converts cB to dB in place by integer division, which truncates toward zero: 455 becomes
        /// 45 and -55 becomes -5. The -32767 marker becomes NalUndefined, so after this call every
        /// undefined point reads 999 instead.
        /// </summary>
        private void FinalACArray11Fitting(int[] inputArray)
        {
            for (int i = 0; i < inputArray.Length; ++i)
            {
                // convert from cB to dB, -32767 becomes NalUndefined
                if (inputArray[i] != -32767)
                {
                    inputArray[i] = inputArray[i] / 10;
                }
                else
                {
                    inputArray[i] = NALNL1TargetRule.NalUndefined;
                }
            }
        }

        /// <summary>
        /// Computes targets for each ear that measurementEar selects and stores them on leftRecord
        /// or rightRecord. Its only return gives null, so all results travel through the record
        /// entries. The work runs in three loops. The first allocates per-ear arrays and the second
        /// prepares thresholds and mapped REUG/RECD for both ears. The third, for each selected
        /// ear, loads REUG and RECD, derives adult-equivalent 9-point thresholds, then computes
        /// three target curves or one MPO curve.
        /// </summary>
        public override string Apply(Dictionary<Ear, int> level_dB_, 
            Plugin.Shared.Vsm.Data.StateStore.IAudiogramCurveSetPair audiogramData, 
            Storage.RecordEntry leftRecord, 
            Storage.RecordEntry rightRecord, 
            Dictionary<Ear, Modules.FftCurve.Interface.Curve> appliedReugCurves, 
            Dictionary<Ear, Modules.FftCurve.Interface.Curve> appliedRecdCurves, 
            CalculationType calculationType, 
            ref Plugin.Shared.Vsm.Data.StateStore.ToneAudiogramCurve predictedUclLeft, 
            ref Plugin.Shared.Vsm.Data.StateStore.ToneAudiogramCurve predictedUclRight,
            int curveId,
            Data.Configuration.FittingDetailsSettings fittingDetails, 
            Dictionary<Ear, Modules.FftCurve.Interface.Curve> signalSpectrums, 
            EarStates measurementEar,
            Data.Configuration.ILoudnessScalingDataSetPair loudnessScalingData)
        {
            // Arrays holding data in dB    
            double[] Reug9_dB_ = new double[NalCurveLength9];

            // Arrays holding data in cB
            Dictionary<Ear, int[]> Threshold11QuietAc_cB_ = new Dictionary<Ear, int[]>();
            // Threshold11QuietAcOther_cB_[ear] is written while the other ear is being prepared
            // and holds that other ear's audiogram.
            Dictionary<Ear, int[]> Threshold11QuietBc_cB_ = new Dictionary<Ear, int[]>();
            Dictionary<Ear, int[]> Threshold11QuietAcOther_cB_ = new Dictionary<Ear, int[]>();

            // Measured REUG and RECD in dB on the 9- and 19-point grids, filled by MapCurve. A
            // 19-point entry may later be replaced by a prediction so that the same curve is both
            // loaded into the library and used in the corrections.
            Dictionary<Ear, double[]> Reug9Measured_dB_ = new Dictionary<Ear, double[]>();
            Dictionary<Ear, double[]> Reug19Measured_dB_ = new Dictionary<Ear, double[]>();

            Dictionary<Ear, bool> hasAcThresholds = new Dictionary<Ear, bool>();
            Dictionary<Ear, double[]> Recd9Measured_dB_ = new Dictionary<Ear, double[]>();
            Dictionary<Ear, double[]> Recd19Measured_dB_ = new Dictionary<Ear, double[]>();

            // Shared 9-point inputs for the library. I9FromAud overwrites them for each processed
            // ear just before the calculations.
            int[] airCond9_cB_ = new int[9];
            int[] boneCond9_cB_ = new int[9];
            int[] airCondOpp9_cB_ = new int[9];

            // gain_dB_ is reused in turn for PgFTCCt, PgFRTCt, PgFSPLt and MPO results.
            // ioCurve_dB_ receives 100 I/O points per frequency, of which one entry is read.
            double[] gain_dB_ = new double[19];
            byte[] calcCh_ = new byte[19];
            double[] cmpThres_dB_ = new double[19];
            double[] ioCurve_dB_ = new double[100];
            double[] ioUnlCurve_dB_ = new double[100];
            // Both use-measured flags start true for each ear. The skip test in the third loop
            // reads the one that belongs to the current fitting mode.
            Dictionary<Ear, bool> useMeasuredReug = new Dictionary<Ear, bool>()
            { { Ear.LeftEar, true }, { Ear.RightEar, true } };
            Dictionary<Ear, bool> useMeasuredRecd = new Dictionary<Ear, bool>()
            { { Ear.LeftEar, true }, { Ear.RightEar, true } };
            // MapCurve sets these flags in the second loop. A true flag selects the 9-point Set
            // calls for that ear's REUG or RECD instead of the 19-point ones.
            Dictionary<Ear, bool> reugIs11Point = new Dictionary<Ear, bool>()
            { { Ear.LeftEar, false }, { Ear.RightEar, false } };
            Dictionary<Ear, bool> recdIs11Point = new Dictionary<Ear, bool>()
            { { Ear.LeftEar, false }, { Ear.RightEar, false } };

            // Every channel is marked for calculation and each threshold starts at 0 before
            // CompressionThreshold fills the array.
            for (int i = 0; i < NalCurveLength19; ++i)
            {
                calcCh_[i] = 1;
                cmpThres_dB_[i] = 0;
            }

            // Arrays for both ears are created before any ear is prepared. The next loop writes
            // this ear's audiogram into the opposite ear's AcOther array, which must already
            // exist.
            foreach (Ear ear in Types.EarValues)
            {
                Threshold11QuietAc_cB_[ear] = new int[NalCurveLength11];

                Threshold11QuietBc_cB_[ear] = new int[NalCurveLength11];

                Threshold11QuietAcOther_cB_[ear] = new int[NalCurveLength11];

                Reug9Measured_dB_[ear] = new double[NalCurveLength9];

                Reug19Measured_dB_[ear] = new double[NalCurveLength19];

                Recd19Measured_dB_[ear] = new double[NalCurveLength19];

                Recd9Measured_dB_[ear] = new double[NalCurveLength9];
            }

            foreach (Ear ear in Types.EarValues)
            {
                // eStates indexes the audiogram pair. oppositeEar names the array that receives
                // this ear's thresholds as the other ear's opposite-side audiogram.
                EarStates eStates = ear == Ear.LeftEar ? EarStates.LeftEar : EarStates.RightEar;
                Ear oppositeEar = ear == Ear.LeftEar ? Ear.RightEar : Ear.LeftEar;
                reugIs11Point[ear] = false;  // need to be updated between subsequent calls
                recdIs11Point[ear] = false;  // need to be updated between subsequent calls

                // Fills the 11-point cB array from the ear's threshold curve. The returned flag
                // later decides whether broadband gains are computed and whether a PgFSPLt curve
                // is stored for the ear.
                hasAcThresholds[ear] = TargetRule.InterpolateHtl2Array11(
                    audiogramData[eStates][Plugin.Shared.Vsm.Types.AudiogramCurveType.Thresholds],
                    Threshold11QuietAc_cB_[ear], false);

                // From here on the AC array holds whole dB, with 999 at undefined points.
                FinalACArray11Fitting(Threshold11QuietAc_cB_[ear]);

                // The AC hearing level of this ear is the opposite-ear audiogram of the other ear
                TargetRule.InterpolateHtl2Array11(audiogramData[eStates][Plugin.Shared.Vsm.Types.AudiogramCurveType.Thresholds], Threshold11QuietAcOther_cB_[oppositeEar], false);
                FinalACArray11Fitting(Threshold11QuietAcOther_cB_[oppositeEar]);

                // With bone conduction enabled, FixupAirBoneGapForNal builds BC in cB from the
                // Rebs curve, filling gaps from the AC values that are already in dB. The array is
                // then converted to dB like AC. Otherwise BC is a copy of AC, so the library sees
                // no air-bone gap.
                if (fittingDetails.NalNl1UseBoneConduction)
                {
                    FixupAirBoneGapForNal(Threshold11QuietAc_cB_[ear],
                        audiogramData[eStates][Plugin.Shared.Vsm.Types.AudiogramCurveType.Rebs],
                        Threshold11QuietBc_cB_[ear], false);
                    FinalACArray11Fitting(Threshold11QuietBc_cB_[ear]);
                }
                else
                {
                    // mirror airconduction as boneconduction
                    for (int i = 0; i < NalCurveLength11; i++)
                    {
                        Threshold11QuietBc_cB_[ear][i] = Threshold11QuietAc_cB_[ear][i];
                    }
                }

                // MapCurve writes both grids in dB and returns true only for an 11-point R161
                // curve. A null dictionary passes a null curve, which fills both arrays with the
                // no-value marker before conversion.
                reugIs11Point[ear] = MapCurve(appliedReugCurves != null ? appliedReugCurves[ear] : null, Reug9Measured_dB_[ear], Reug19Measured_dB_[ear]);
                recdIs11Point[ear] = MapCurve(appliedRecdCurves != null ? appliedRecdCurves[ear] : null, Recd9Measured_dB_[ear], Recd19Measured_dB_[ear]);
            }

            // Computes only ears that match measurementEar, or both ears for Binaural. Each such
            // ear also needs visible thresholds and a record entry with a non-negative ID.
            foreach (Ear ear in Types.EarValues)
            {
                if (Types.ToEarStates(ear) == measurementEar || measurementEar == EarStates.Binaural)
                {
                    if (audiogramData[Types.ToEarStates(ear)][Plugin.Shared.Vsm.Types.AudiogramCurveType.Thresholds].AnyVisiblePoints)
                    {
                        Storage.RecordEntry recordEntry = ear == Ear.LeftEar ? leftRecord : rightRecord;
                        if (recordEntry != null && recordEntry.ID >= 0)
                        {
                            Modules.FftCurve.Interface.Curve measCurvePgN = null;
                            Modules.FftCurve.Interface.Curve measCurvePgNNoPoor = null;

                            if (recordEntry != null)
                            {
                                // When a signal spectrum is present, the shared NalNl1InputParams
                                // are cloned. The ear's spectrum and presented level (dB times 10,
                                // so 65 becomes 650) then reach this record only. Otherwise the
                                // record references the shared object.
                                if (signalSpectrums != null && signalSpectrums[ear] != null)
                                {
                                    Plugin.Rem.Data.FittingDetails_200_5.FittingDetailsNalNl1 thisFitDetails =
                                        (Plugin.Rem.Data.FittingDetails_200_5.FittingDetailsNalNl1)(fittingDetails.NalNl1InputParams.Clone());
                                    thisFitDetails.SignalSpectrum.SetCurve(signalSpectrums[ear]);
                                    thisFitDetails.PresentedLevelRms = level_dB_[ear] * 10;
                                    recordEntry.FittingDetails = thisFitDetails;
                                }
                                else
                                {
                                    recordEntry.FittingDetails = fittingDetails.NalNl1InputParams;
                                }
                            }

                            // These copies are taken because StoreNalCurves later overwrites
                            // PgFRTCt and PgFSPLt on the same record. The input level derived
                            // below comes from the saved copies, not from the freshly stored
                            // targets.
                            measCurvePgN = recordEntry.Measurement[StorageCurveType.PgFSPLt].Clone();
                            measCurvePgNNoPoor = recordEntry.Measurement[StorageCurveType.PgFRTCt].Clone();

                            // The configured mode applies unless the record carries a measured
                            // level other than -32767; in that case the record's own mode is used
                            // for this ear.
                            Types.FittingMode fittingMode = fittingDetails.FittingMode;

                            if (recordEntry != null && recordEntry.MeasuredLevel != -32767)
                            {
                                fittingMode = recordEntry.FittingMode;
                            }

                            // Skips the whole ear when the use-measured flag for the current mode
                            // is false, leaving its stored curves as they were.
                            if ((fittingMode == Types.FittingMode.Assessment && !useMeasuredReug[ear]) ||
                                (fittingMode == Types.FittingMode.Verification && !useMeasuredRecd[ear]))
                            {
                                continue;
                            }

                            GetREURindiv9(Reug9_dB_,
                                0, 19900101, // dummy birthdate - override later
                                fittingDetails.NalNl1Orientation,
                                (int)fittingDetails.NalNl1ReferencePosition);

                            // overwrite REUG with user data if available
                            if (reugIs11Point[ear])
                            {
                                if (appliedReugCurves != null && !Utility.CurveHelpers.IsCurveEmpty(Reug9Measured_dB_[ear], 999))
                                {
                                    SetREURindiv9(Reug9Measured_dB_[ear], 1,
                                        (int)GetBirthDate(fittingDetails),
                                        fittingDetails.NalNl1Orientation,
                                        (int)fittingDetails.NalNl1ReferencePosition);
                                }
                                else
                                {
                                    OdsTrace.Instance.WriteVerbose("REUG: NALNl1TargetRule.Apply() defaulting to Predicted 9 point REUG.");
                                    SetREURindiv9(
                                        GetPredictedReug9(fittingDetails),
                                        1,
                                        (int)GetBirthDate(fittingDetails),
                                        fittingDetails.NalNl1Orientation,
                                        (int)fittingDetails.NalNl1ReferencePosition);
                                }
                                // Reads the 19-point REUG back from the library so the gain
                                // corrections below have 19 points. birthDate was refreshed by the
                                // GetBirthDate call in the preceding SetREURindiv9 arguments.
                                GetREURindiv(Reug19Measured_dB_[ear], 1, (int)birthDate,
                                    fittingDetails.NalNl1Orientation,
                                    (int)fittingDetails.NalNl1ReferencePosition);
                            }
                            else
                            {
                                if (appliedReugCurves != null && !Utility.CurveHelpers.IsCurveEmpty(Reug19Measured_dB_[ear], 999))
                                {
                                    SetREURindiv(Reug19Measured_dB_[ear], 1, (int)GetBirthDate(fittingDetails),
                                        fittingDetails.NalNl1Orientation,
                                        (int)fittingDetails.NalNl1ReferencePosition);
                                }
                                else
                                {
                                    OdsTrace.Instance.WriteVerbose("REUG: NALNl1TargetRule.Apply() defaulting to Predicted 19 point REUG.");
                                    // The prediction replaces the mapped array, so the later
                                    // insertion-loss and narrowband steps subtract the same REUG
                                    // that the library holds.
                                    Reug19Measured_dB_[ear] = GetPredictedReug19(fittingDetails);
                                    SetREURindiv(Reug19Measured_dB_[ear], 1, (int)GetBirthDate(fittingDetails),
                                        fittingDetails.NalNl1Orientation,
                                        (int)fittingDetails.NalNl1ReferencePosition);
                                }
                            }

                            // RECD follows the same 9-point versus 19-point choice as REUG. A
                            // prediction is used when no applied curve exists or the mapped curve
                            // is empty against 999.
                            if (recdIs11Point[ear])
                            {
                                if (appliedRecdCurves != null && !Utility.CurveHelpers.IsCurveEmpty(Recd9Measured_dB_[ear], 999))
                                {
                                    SetRECDindiv9(Recd9Measured_dB_[ear]);                                    
                                    // For these RECD types, a 9-point value of 999 at index 8
                                    // means that bin was not measured. So the 9-point RECD is
                                    // loaded again with its top bin copied from the bin below. The
                                    // 11-element buffer is larger than the 9 points D9Init and
                                    // D9AddD9 touch, so slots 9 and 10 stay 0.
                                    if ((fittingDetails.NalNl1RECDType == NalNl1RECDType.ElementInBoth ||
                                         fittingDetails.NalNl1RECDType == NalNl1RECDType.ElementInHA) 
                                         && Recd9Measured_dB_[ear][8] == 999)
                                    {
                                        // Mirror the highest bin of the 9 point RECD from the one below it when none was measured
                                        double[] cleanedUp9_dB_ = new double[11];
                                        D9Init(ref cleanedUp9_dB_, 0);
                                        D9AddD9(Recd9Measured_dB_[ear], ref cleanedUp9_dB_);
                                        cleanedUp9_dB_[8] = cleanedUp9_dB_[7];
                                        SetRECDindiv9(cleanedUp9_dB_);
                                    }
                                }
                                else
                                {
                                    OdsTrace.Instance.WriteVerbose("RECD: NALNl1TargetRule.Apply() defaulting to Predicted 9 point RECD.");
                                    SetRECDindiv9(this._GetPredictedRecd9(fittingDetails));
                                }
                            }
                            else
                            {
                                if (appliedRecdCurves != null && !Utility.CurveHelpers.IsCurveEmpty(Recd19Measured_dB_[ear], 999))
                                {
                                    SetRECDindiv(Recd19Measured_dB_[ear]);
                                }
                                else
                                {
                                    OdsTrace.Instance.WriteVerbose("RECD: NALNl1TargetRule.Apply() defaulting to Predicted 19 point RECD.");
                                    Recd19Measured_dB_[ear] = GetPredictedRecd19(fittingDetails);
                                    SetRECDindiv(Recd19Measured_dB_[ear]);
                                }
                            }

                            // The audiogram for the patient is set relative to adult reference levels
                            Threshold11QuietAc_cB_[ear] = CastToDb(
                                GetAdultEquivalentAudiogram(ToCb(Threshold11QuietAc_cB_[ear]),
                                    fittingDetails,
                                    appliedReugCurves != null ? appliedReugCurves[ear] : null,
                                    appliedRecdCurves != null ? appliedRecdCurves[ear] : null));
                            Threshold11QuietBc_cB_[ear] = CastToDb(
                                GetAdultEquivalentAudiogram(ToCb(Threshold11QuietBc_cB_[ear]),
                                    fittingDetails,
                                    appliedReugCurves != null ? appliedReugCurves[ear] : null,
                                    appliedRecdCurves != null ? appliedRecdCurves[ear] : null));
                            Threshold11QuietAcOther_cB_[ear] = CastToDb(GetAdultEquivalentAudiogram(ToCb(Threshold11QuietAcOther_cB_[ear]),
                                    fittingDetails,
                                    appliedReugCurves != null ? appliedReugCurves[ear] : null,
                                    appliedRecdCurves != null ? appliedRecdCurves[ear] : null));
                            // Drops the two extra 11-point slots to give the 9 values per array
                            // that every library call below receives.
                            I9FromAud(Threshold11QuietAc_cB_[ear], ref airCond9_cB_);
                            I9FromAud(Threshold11QuietBc_cB_[ear], ref boneCond9_cB_);
                            I9FromAud(Threshold11QuietAcOther_cB_[ear], ref airCondOpp9_cB_);


                            // Now do the real work.
                            NalNl1RECDType recdMeasType = fittingDetails.NalNl1RECDType;
                            // targetCond is 0 for insertion-gain Assessment, 1 for any other
                            // Assessment target type and 2 for Verification. It is passed to
                            // CompressionThreshold as selection.
                            int targetCond = 0;
                            if (fittingMode == Types.FittingMode.Assessment)
                            {
                                targetCond = fittingDetails.NalNl1TargetType == NalNL1TargetType.InsertionGain
                                    ? 0 : 1;
                            }
                            else // Verification
                            {
                                targetCond = 2;
                            }

                            // Only Targets and MPO are handled. Any other calculation type leaves
                            // the record's curves untouched after the REUG and RECD loads.
                            switch (calculationType)
                            {
                                case CalculationType.Targets:
                                    // The record's signal type picks the method. Broadband stimuli
                                    // get one 19-point gain call per curve; narrowband ones get
                                    // one I/O curve per frequency.
                                    BandWidth bandWidth = BandWidth.Narrow;
                                    if (calculationType == CalculationType.Targets)
                                    {
                                        switch (recordEntry.SignalType)
                                        {
                                            case IxbeVel.MediaConfiguration.SignalType.Binaural:
                                            case IxbeVel.MediaConfiguration.SignalType.Hann:
                                            case IxbeVel.MediaConfiguration.SignalType.Subject:
                                            case IxbeVel.MediaConfiguration.SignalType.SwedBin:
                                            case IxbeVel.MediaConfiguration.SignalType.MwdrcStriding:
                                            case IxbeVel.MediaConfiguration.SignalType.SegmentedKemar:
                                            case IxbeVel.MediaConfiguration.SignalType.RealTime:
                                            case IxbeVel.MediaConfiguration.SignalType.Impulse:
                                                bandWidth = BandWidth.Broad;
                                                break;
                                            case IxbeVel.MediaConfiguration.SignalType.File:
                                            case IxbeVel.MediaConfiguration.SignalType.External:
                                            case IxbeVel.MediaConfiguration.SignalType.Mbst:
                                            case IxbeVel.MediaConfiguration.SignalType.Undefined:
                                            default:
                                                bandWidth = BandWidth.Narrow;
                                                break;
                                        }
                                    }

                                    // Builds a 21-point input level in cB. It uses the signal
                                    // spectrum if one was supplied, otherwise the saved PgFSPLt
                                    // minus PgFRTCt, so 720 minus 150 gives 570. If either saved
                                    // point is -32767, the entry is -32767. Entry i+1 lines up
                                    // with 19-point index i.
                                    Modules.FftCurve.Interface.CurveType.CurveTypes.R21[] r21Values =
                                        (Modules.FftCurve.Interface.CurveType.CurveTypes.R21[])Enum.GetValues(typeof(Modules.FftCurve.Interface.CurveType.CurveTypes.R21));

                                    int[] r21Spl = new int[21];

                                    foreach (Modules.FftCurve.Interface.CurveType.CurveTypes.R21 r21Value in r21Values)
                                    {
                                        Modules.FftCurve.Interface.CurveType.CurveTypes.R161 r161Value =
                                            Modules.FftCurve.Interface.CurveType.CurveTypes.FrequencytoR161(
                                                Modules.FftCurve.Interface.CurveType.CurveTypes.R21toFrequency(r21Value));

                                        if (signalSpectrums != null && signalSpectrums[ear] != null)
                                        {
                                            r21Spl[(int)r21Value] = signalSpectrums[ear].cB[r161Value];
                                        }
                                        else
                                        {
                                            r21Spl[(int)r21Value] = measCurvePgN.cB[r161Value] != -32767 && measCurvePgNNoPoor.cB[r161Value] != -32767 ? measCurvePgN.cB[r161Value] - measCurvePgNNoPoor.cB[r161Value] : -32767;
                                        }
                                    }

                                    // Output buffer for the Tcc calls; this method does not read
                                    // its contents.
                                    int[] lineType = new int[100];

                                    CompressionThreshold(cmpThres_dB_, (int)bandWidth,
                                        targetCond,
                                        fittingDetails.NalNl1CompressionThreshold,
                                        fittingDetails.NalNl1HearingAidType,
                                        fittingDetails.NalNl1Orientation,
                                        (int)fittingDetails.NalNl1ReferencePosition,
                                        calcCh_);

                                    // Every point starts at -32767. Entries the library does not
                                    // fill, or every entry when the ear lacks AC thresholds, are
                                    // then stored as no value.
                                    ClearArray(gain_dB_);
                                    double[] REURindiv19_dB_ = new double[19];
                                    GetREURindiv(REURindiv19_dB_, 0, 19700101, // only kemar default is used, so no birthdate has meaning and 1970 is chosen
                                        fittingDetails.NalNl1Orientation,
                                        (int)fittingDetails.NalNl1ReferencePosition);
                                    // Broadband: one library call gives all 19 gains, but only
                                    // when the ear has AC thresholds.
                                    if (bandWidth == BandWidth.Broad)
                                    {
                                        if (hasAcThresholds[ear])
                                        {
                                            if (fittingMode == Types.FittingMode.Assessment)
                                            {
                                                RealEarInsertionGain(gain_dB_,
                                                    airCond9_cB_,
                                                    boneCond9_cB_,
                                                    level_dB_[ear],
                                                    fittingDetails.NalNl1Limiting,
                                                    fittingDetails.NalNl1NumberOfChannels,
                                                    fittingDetails.NalNl1Orientation,
                                                    (int)fittingDetails.NalNl1ReferencePosition,
                                                    airCondOpp9_cB_,
                                                    (int)fittingDetails.NalNl1Amplification);
                                            }
                                            else if (fittingMode == Types.FittingMode.Verification)
                                            {
                                                TccCouplerGain(gain_dB_,
                                                    airCond9_cB_,
                                                    boneCond9_cB_,
                                                    level_dB_[ear],
                                                     (int)fittingDetails.NalNl1Orientation,
                                                     (int)fittingDetails.NalNl1ReferencePosition,
                                                     (int)fittingDetails.NalNl1Limiting,
                                                     fittingDetails.NalNl1NumberOfChannels,
                                                     (int)fittingDetails.NalNl1TargetType,
                                                     (int)fittingDetails.NalNl1HearingAidType,
                                                     airCondOpp9_cB_,
                                                     (int)fittingDetails.NalNl1Amplification,
                                                     false,
                                                     0,
                                                     (int)GetTubing(fittingDetails),
                                                     (int)fittingDetails.NalNl1VentingType,
                                                     (int)recdMeasType,
                                                     lineType);
                                            }


                                            // For insertion-loss targets in Assessment, each
                                            // defined gain is shifted by the default REUR minus
                                            // the ear's REUG. Example: 20 + 12 - 8 gives 24 dB.
                                            if (fittingDetails.NalNl1TargetType == NalNL1TargetType.InsertionLoss &&
                                                fittingMode == Types.FittingMode.Assessment)
                                            {
                                                for (int i = 0; i < gain_dB_.Length; ++i)
                                                {
                                                    if (gain_dB_[i] != 999)
                                                        gain_dB_[i] = gain_dB_[i] + REURindiv19_dB_[i] - Reug19Measured_dB_[ear][i];
                                                }
                                            }

                                            // Turns the library's 999 marker into the storage
                                            // marker -32767 before StoreNalCurves sees the array.
                                            for (int i = 0; i < NalCurveLength19; i++)
                                            {
                                                if (gain_dB_[i] == 999)
                                                    gain_dB_[i] = -32767;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Narrowband: for each of the 19 frequencies with a
                                        // defined input level, an I/O curve from 40 to 90 dB is
                                        // computed and read at the ear's level. An output of 0 or
                                        // 999 means no target. Otherwise the gain is output minus
                                        // input minus REUG, so 90 - 65 - 10 gives 15 dB.
                                        for (int i = 0; i < NalCurveLength19; i++)
                                        {
                                            if (r21Spl[i + 1] != -32767)
                                            {
                                                // The library call here follows the configured
                                                // fitting mode from fittingDetails rather than the
                                                // per-record mode chosen above.
                                                switch (fittingDetails.FittingMode)
                                                {
                                                    case Types.FittingMode.Assessment:
                                                        RealEarInputOutputCurve(ioCurve_dB_, ioUnlCurve_dB_,
                                                            airCond9_cB_, boneCond9_cB_, (uint)i,
                                                            40, 90,
                                                            fittingDetails.NalNl1Orientation,
                                                            (int)fittingDetails.NalNl1ReferencePosition,
                                                            fittingDetails.NalNl1Limiting,
                                                            fittingDetails.NalNl1NumberOfChannels,
                                                            (int)fittingDetails.NalNl1TargetType,
                                                            airCondOpp9_cB_,
                                                            (int)fittingDetails.NalNl1Amplification);
                                                        break;
                                                    case Types.FittingMode.Verification:
                                                        TccInputOutputCurve(ioCurve_dB_, ioUnlCurve_dB_,
                                                                            airCond9_cB_,
                                                                            boneCond9_cB_,
                                                                            i,
                                                                            40,
                                                                            90,
                                                                            (int)fittingDetails.NalNl1Orientation,
                                                                            (int)fittingDetails.NalNl1ReferencePosition,
                                                                            (int)fittingDetails.NalNl1Limiting,
                                                                            fittingDetails.NalNl1NumberOfChannels,
                                                                            (int)fittingDetails.NalNl1TargetType,
                                                                            (int)fittingDetails.NalNl1HearingAidType,
                                                                            airCondOpp9_cB_,
                                                                            (int)fittingDetails.NalNl1Amplification,
                                                                            (int)GetTubing(fittingDetails),
                                                                            (int)fittingDetails.NalNl1VentingType,
                                                                            (int)recdMeasType,
                                                                            lineType);
                                                        break;
                                                }
                                                // ioCurve_dB_ entry 0 is the 40 dB input, so the
                                                // ear's level must lie between 40 and 139 for this
                                                // index to stay inside the 100 entries.
                                                gain_dB_[i] = ioCurve_dB_[level_dB_[ear] - 40];

                                                if (gain_dB_[i] == 0 || gain_dB_[i] == 999)
                                                    gain_dB_[i] = -32767;
                                                else
                                                    gain_dB_[i] = gain_dB_[i] - level_dB_[ear] - Reug19Measured_dB_[ear][i];
                                            }
                                        }
                                    }

                                    // Stores the first curve under PgFTCCt, replacing whatever the
                                    // record held there.
                                    StoreNalCurves(StorageCurveType.PgFTCCt, gain_dB_, ear, recordEntry, fittingDetails);

                                    // Second curve, stored as PgFRTCt: aided gain in Assessment,
                                    // coupler gain in Verification. The insertion-loss shift
                                    // applies only to the Assessment result.
                                    ClearArray(gain_dB_);
                                    if (bandWidth == BandWidth.Broad)
                                    {
                                        if (hasAcThresholds[ear])
                                        {
                                            if (fittingMode == Types.FittingMode.Assessment)
                                            {
                                                RealEarAidedGain(gain_dB_,
                                                    airCond9_cB_,
                                                    boneCond9_cB_,
                                                    level_dB_[ear],
                                                    fittingDetails.NalNl1Orientation,
                                                    (int)fittingDetails.NalNl1ReferencePosition,
                                                    fittingDetails.NalNl1Limiting,
                                                    fittingDetails.NalNl1NumberOfChannels,
                                                    airCondOpp9_cB_,
                                                    (int)fittingDetails.NalNl1Amplification,
                                                    false,
                                                    0);
                                                if (fittingDetails.NalNl1TargetType == NalNL1TargetType.InsertionLoss)
                                                {
                                                    for (int i = 0; i < gain_dB_.Length; ++i)
                                                    {
                                                        if (gain_dB_[i] != 999)
                                                            gain_dB_[i] = gain_dB_[i] + REURindiv19_dB_[i] - Reug19Measured_dB_[ear][i];
                                                    }
                                                }
                                            }
                                            else if (fittingMode == Types.FittingMode.Verification)
                                            {
                                                TccCouplerGain(gain_dB_,
                                                    airCond9_cB_,
                                                    boneCond9_cB_,
                                                    level_dB_[ear],
                                                     (int)fittingDetails.NalNl1Orientation,
                                                     (int)fittingDetails.NalNl1ReferencePosition,
                                                     (int)fittingDetails.NalNl1Limiting,
                                                     fittingDetails.NalNl1NumberOfChannels,
                                                     (int)fittingDetails.NalNl1TargetType,
                                                     (int)fittingDetails.NalNl1HearingAidType,
                                                     airCondOpp9_cB_,
                                                     (int)fittingDetails.NalNl1Amplification,
                                                     false,
                                                     0,
                                                     (int)GetTubing(fittingDetails),
                                                     (int)fittingDetails.NalNl1VentingType,
                                                     (int)recdMeasType,
                                                     lineType);
                                            }


                                            for (int i = 0; i < NalCurveLength19; i++)
                                            {
                                                if (gain_dB_[i] == 999)
                                                    gain_dB_[i] = -32767;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Unlike the PgFTCCt pass, all 19 frequencies are computed
                                        // without checking the input level. The gain is output
                                        // minus input level with no REUG term, so 85 at 65 dB
                                        // gives 20.
                                        for (int i = 0; i < NalCurveLength19; i++)
                                        {
                                            switch (fittingDetails.FittingMode)
                                            {
                                                case Types.FittingMode.Assessment:
                                                    RealEarInputOutputCurve(ioCurve_dB_, ioUnlCurve_dB_,
                                                        airCond9_cB_, boneCond9_cB_, (uint)i,
                                                        40, 90,
                                                        fittingDetails.NalNl1Orientation,
                                                        (int)fittingDetails.NalNl1ReferencePosition,
                                                        fittingDetails.NalNl1Limiting,
                                                        fittingDetails.NalNl1NumberOfChannels,
                                                        (int)fittingDetails.NalNl1TargetType,
                                                        airCondOpp9_cB_,
                                                        (int)fittingDetails.NalNl1Amplification);
                                                    break;
                                                case Types.FittingMode.Verification:
                                                    TccInputOutputCurve(ioCurve_dB_, ioUnlCurve_dB_,
                                                        airCond9_cB_,
                                                        boneCond9_cB_,
                                                        i,
                                                        40,
                                                        90,
                                                        (int)fittingDetails.NalNl1Orientation,
                                                        (int)fittingDetails.NalNl1ReferencePosition,
                                                        (int)fittingDetails.NalNl1Limiting,
                                                        fittingDetails.NalNl1NumberOfChannels,
                                                        (int)fittingDetails.NalNl1TargetType,
                                                        (int)fittingDetails.NalNl1HearingAidType,
                                                        airCondOpp9_cB_,
                                                        (int)fittingDetails.NalNl1Amplification,
                                                        (int)GetTubing(fittingDetails),
                                                        (int)fittingDetails.NalNl1VentingType,
                                                        (int)recdMeasType,
                                                        lineType);
                                                    break;
                                            }

                                            gain_dB_[i] = ioCurve_dB_[level_dB_[ear] - 40];

                                            if (gain_dB_[i] == 0 || gain_dB_[i] == 999)
                                                gain_dB_[i] = -32767;
                                            else
                                            {
                                                gain_dB_[i] = gain_dB_[i] - level_dB_[ear];
                                            }
                                        }
                                    }

                                    StoreNalCurves(StorageCurveType.PgFRTCt, gain_dB_, ear, recordEntry, fittingDetails);

                                    // Without AC thresholds no SPL curve is stored, and the loop
                                    // moves on to the next ear.
                                    if (!hasAcThresholds[ear])
                                        continue;

                                    // SPL target is gain plus input level. Broadband adds the
                                    // per-point input level in dB (cB divided by 10), so 20 +
                                    // 570/10 gives 77 dB. Points marked 999 or -32767 become
                                    // -32767.
                                    if (bandWidth == BandWidth.Broad)
                                    {
                                        for (int i = 0; i < gain_dB_.Length; ++i)
                                        {
                                            if (r21Spl[i + 1] != -32767)
                                            {
                                                if (gain_dB_[i] == 999 || gain_dB_[i] == -32767)
                                                    gain_dB_[i] = -32767;
                                                else
                                                    gain_dB_[i] = gain_dB_[i] + r21Spl[i + 1] / 10.0;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Narrowband adds the single presentation level, so a 20
                                        // dB gain at 65 dB gives 85 dB SPL.
                                        for (int i = 0; i < gain_dB_.Length; ++i)
                                        {
                                            if (gain_dB_[i] == 999 || gain_dB_[i] == -32767)
                                                gain_dB_[i] = -32767;
                                            else
                                                gain_dB_[i] = gain_dB_[i] + level_dB_[ear];
                                        }
                                    }

                                    StoreNalCurves(StorageCurveType.PgFSPLt, gain_dB_, ear, recordEntry, fittingDetails);

                                    break;
                                // MPO replaces the targets: ClearTargets runs first, then getMPO
                                // fills gain_dB_. It uses type 0 in Assessment and 1 in
                                // Verification, chosen by the configured mode, and the result is
                                // stored as PgFSPLt.
                                case CalculationType.MPO:
                                    ClearTargets(recordEntry);
                                    switch (fittingDetails.FittingMode)
                                    {
                                        case Types.FittingMode.Assessment:
                                            getMPO(gain_dB_, 0,
                                                airCond9_cB_,
                                                boneCond9_cB_,
                                                fittingDetails.NalNl1NumberOfChannels,
                                                fittingDetails.NalNl1Limiting);
                                            break;
                                        case Types.FittingMode.Verification:
                                            getMPO(gain_dB_,
                                                1,
                                                airCond9_cB_,
                                                boneCond9_cB_,
                                                fittingDetails.NalNl1NumberOfChannels,
                                                fittingDetails.NalNl1Limiting);
                                            break;
                                    }
                                    StoreNalCurves(StorageCurveType.PgFSPLt, gain_dB_, ear, recordEntry, fittingDetails);
                                    break;
                            }
                        }
                    }
                }
            }
            return null;
        }

        //Convenience methods for avoiding heavy casting syntax
        private int ToCb(int inputValue)
        {
            // Scales dB to cB, so 45 becomes 450, and passes -32767 and 999 through so the markers
            // are never multiplied.
            if (inputValue != -32767 && inputValue != NalUndefined)
                return inputValue * 10;
            else
                return inputValue;
        }

        private int ToCb(double inputValue)
        {
            // The double overload truncates after scaling, so 12.37 dB becomes 123 cB; the same
            // two markers pass through.
            if (inputValue != -32767 && inputValue != 999)
                return (int)(inputValue * 10);
            else
                return (int)inputValue;
        }

        /// <summary>
        /// Returns a new array and leaves the input unchanged, so Apply can pass its per-ear arrays
        /// in without them being modified.
        /// </summary>
        private int[] ToCb(int[] inputArray)
        {
            int[] cbArray = new int[inputArray.Length];
            for (int i = 0; i < inputArray.Length; ++i)
            {
                cbArray[i] = ToCb(inputArray[i]);
            }
            return cbArray;
        }

        private int[] ToCb(double[] inputArray)
        {
            int[] cbArray = new int[inputArray.Length];
            for (int i = 0; i < inputArray.Length; ++i)
            {
                cbArray[i] = ToCb(inputArray[i]);
            }
            return cbArray;
        }

        private double ToDb(int inputValue)
        {
            // Inverse of ToCb for ints: 455 gives 45.5, and the markers pass through unchanged.
            if (inputValue != -32767 && inputValue != NalUndefined)
                return inputValue / 10.0;
            else
                return inputValue;
        }

        private double ToDb(double inputValue)
        {
            if (inputValue != -32767 && inputValue != 999)
                return inputValue / 10.0;
            else
                return inputValue;
        }

        private double[] ToDb(int[] inputArray)
        {
            double[] cbArray = new double[inputArray.Length];
            for (int i = 0; i < inputArray.Length; ++i)
            {
                cbArray[i] = ToDb(inputArray[i]);
            }
            return cbArray;
        }

        private double[] ToDb(double[] inputArray)
        {
            double[] cbArray = new double[inputArray.Length];
            for (int i = 0; i < inputArray.Length; ++i)
            {
                cbArray[i] = ToDb(inputArray[i]);
            }
            return cbArray;
        }

        /// <summary>
        /// Rounds each ToDb result with Math.Round, which by default rounds halves to even. So 455
        /// cB gives 46 dB, 445 cB gives 44 dB, and 999 and -32767 come back unchanged.
        /// </summary>
        private int[] CastToDb(int[] inputArray)
        {
            int[] dbArray = new int[inputArray.Length];
            for (int i = 0; i < inputArray.Length; ++i)
            {
                dbArray[i] = (int)Math.Round(ToDb(inputArray[i]));
            }
            return dbArray;
        }

        /// <summary>
        /// Produces an 11-point BC audiogram in cB from the BC threshold curve and the AC audiogram
        /// in dB. Only visible points are copied to a working curve, and no-response points only
        /// when the flag is set; Apply passes false. With any visible source point, missing 500 and
        /// 2000 Hz values come from AC first. Each slot then uses the BC level at its frequency,
        /// else AC times 10, so 40 dB gives 400. With no visible points the output is AC times 10
        /// throughout.
        /// </summary>
        private void FixupAirBoneGapForNal(int[] acCurve, Plugin.Shared.Vsm.Data.StateStore.IToneAudiogramCurve bcThresholds
            , int[] bcOutput, bool treatNoResponseAsResponsePoints)
        {
            var bcCurve = new Plugin.Shared.Vsm.Data.StateStore.ToneAudiogramCurve();
            foreach (Plugin.Shared.Vsm.Data.StateStore.ITonePoint tonePoint in bcThresholds)
            {
                if ((!tonePoint.NoResponse || treatNoResponseAsResponsePoints) && tonePoint.Visible)
                {
                    bcCurve.SetPoint(tonePoint.Frequency, tonePoint.Level, tonePoint.NoResponse, tonePoint.MaskingLevel);
                }
            }

            // This test looks at the source curve, so a curve whose visible points are all
            // no-response still takes this branch and gets 500 and 2000 Hz from AC.
            if (bcThresholds.AnyVisiblePoints)
            {
                // Copy AC (cB) to BC HL (cB) at 500/2000 if they are missing
                if (bcCurve.GetTonePoint(500) == null)
                {
                    bcCurve.SetPoint(500, acCurve[(int)Modules.FftCurve.Interface.CurveType.CurveTypes.R11.P500] * 10);
                }

                if (bcCurve.GetTonePoint(2000) == null)
                {
                    bcCurve.SetPoint(2000, acCurve[(int)Modules.FftCurve.Interface.CurveType.CurveTypes.R11.P2000] * 10);
                }

                // Use measurements otherwise copy AC (cB) to BC (cB)
                for (int i = 0; i < bcOutput.Length; ++i)
                {
                    // R11 index i is turned into its frequency to look up the working curve. A
                    // slot takes the measured level only when a point exists at exactly that
                    // frequency.
                    if (bcCurve.GetTonePoint(Modules.FftCurve.Interface.CurveType.CurveTypes.R11toFrequency((Modules.FftCurve.Interface.CurveType.CurveTypes.R11)i)) != null)
                    {
                        bcOutput[i] = bcCurve.GetTonePoint(
                            Modules.FftCurve.Interface.CurveType.CurveTypes.R11toFrequency((Modules.FftCurve.Interface.CurveType.CurveTypes.R11)i)).Level;
                    }
                    else
                    {
                        bcOutput[i] = acCurve[i] * 10;
                    }
                }
            }
            else
            {
                for (int i = 0; i < bcOutput.Length; ++i)
                {
                    bcOutput[i] = acCurve[i] * 10;
                }
            }
        }

        /// <summary>
        /// Only in-ear aids use the configured tubing. Every other aid type reports NalNl1Tubing.No
        /// to the RECD predictions and coupler calls.
        /// </summary>
        private NalNl1Tubing GetTubing(Data.Configuration.FittingDetailsSettings fittingDetailsSettings)
        {
            if (fittingDetailsSettings.NalNl1HearingAidType == NalNl1HearingAidType.InEar)
            {
                return fittingDetailsSettings.NalNl1Tubing;
            }

            return NalNl1Tubing.No;
        }

        private static void ClearArray(int[] inputArray)
        {
            for (int i = 0; i < inputArray.Length; ++i)
            {
                inputArray[i] = -32767;
            }
        }

        /// <summary>
        /// Fills the array with the -32767 no-value marker. Apply calls it before the PgFTCCt and
        /// PgFRTCt gain curves so values from the previous curve or ear are not stored.
        /// </summary>
        private static void ClearArray(double[] inputArray)
        {
            for (int i = 0; i < inputArray.Length; ++i)
            {
                inputArray[i] = -32767;
            }
        }

        /// <summary>
        /// Returns a copy of the cB audiogram shifted to adult-equivalent levels. Insert phones and
        /// headphones add the client REDD and subtract the adult REDD. An external speaker adds the
        /// client REUG and subtracts the adult REUG. NoResponse and any other transducer return the
        /// copy unchanged. Example: 400 cB with client REUG 120 and adult REUG 100 gives 420.
        /// </summary>
        public override int[] GetAdultEquivalentAudiogram(int[] audiogram, Data.Configuration.FittingDetailsSettings fittingDetails, Modules.FftCurve.Interface.Curve reug, Modules.FftCurve.Interface.Curve recd)
        {
            // Details are cloned so the adult birth date and client type set below never reach the
            // caller's settings object.
            Data.Configuration.FittingDetailsSettings originalDetails = (Data.Configuration.FittingDetailsSettings)fittingDetails.Clone();
            int[] resultAudiogram = (int[])audiogram.Clone();

            double[] originalReug = new double[9];

            if (reug != null)
            {
                // Only the 9-point grid is needed, so the 19-point target is null. MapCurve
                // returns dB, which ToCb turns back to cB further down.
                MapCurve(reug, originalReug, null);
            }
            else
            {
                originalReug = GetPredictedReug9(originalDetails);
            }

            double[] originalRedd = new double[9];
            GetREDDindiv9(originalRedd, 0);

            // This is a birth date exactly 18 years before today, so the predicted REUG is for an
            // adult. On 29 February the date falls back to 28 February when the target year is not
            // a leap year.
            originalDetails.NalNl1BirthDate = DateTime.Now.Date.AddYears(-18);
            originalDetails.NalNl1ClientType = ClientType.Adult;
            double[] adultReug = GetPredictedReug9(originalDetails);
            double[] adultRedd = new double[9];
            GetREDDindiv9(adultRedd, 0);

            // The transducer decides which pair of curves separates client levels from adult
            // levels.
            switch (originalDetails.NalNl1Transducer)
            {
                case NalNl1Transducer.InsertPhones:
                case NalNl1Transducer.Headphones:
                    AudAddD9(resultAudiogram, ToCb(originalRedd));
                    AudSubD9(resultAudiogram, ToCb(adultRedd));
                    break;
                case NalNl1Transducer.ExtSpeaker:
                    AudAddD9(resultAudiogram, ToCb(originalReug));
                    AudSubD9(resultAudiogram, ToCb(adultReug));
                    break;
                case NalNl1Transducer.NoResponse:
                    break;
            }

            return resultAudiogram;
        }

        /// <summary>
        /// Samples a 161-point or 21-point cB curve onto the 9-point and 19-point grids, skips a
        /// null target grid, and converts each filled grid to dB with NalcBTodB. It returns true
        /// only for an R161 curve that is not in 21-point form but is in 11-point form. A null
        /// source fills both grids with -32767 before conversion, so both grids must be non-null in
        /// that case.
        /// </summary>
        private static bool MapCurve(Modules.FftCurve.Interface.Curve sourceCurve, double[] targetCurve9 = null,
            double[] targetCurve19 = null)
        {
            bool curveIs11PointIn161PointCurve = false;
            if (sourceCurve != null)
            {
                if (sourceCurve.Resolution == Modules.FftCurve.Interface.CurveType.CurveTypes.Resolution.R161)
                {
                    // A 21-point curve has no 1500, 3000 or 6000 Hz points, so those 9-point
                    // values blend the two neighbours with weights that sum to 1. With 100 cB at
                    // 1250 and 200 cB at 1600, the 1500 Hz point gets about 173.9 cB.
                    if (Utility.CurveHelpers.CurveIs21PointIn161PointCurve(sourceCurve))
                    {
                        if (targetCurve9 != null)
                        {
                            targetCurve9[(int)NalNl1CurvePoints.FrequencyHl9.Hz250] =
                                                sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P250];

                            targetCurve9[(int)NalNl1CurvePoints.FrequencyHl9.Hz500] =
                                                sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P500];

                            targetCurve9[(int)NalNl1CurvePoints.FrequencyHl9.Hz1000] =
                                                sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P1000];

                            targetCurve9[(int)NalNl1CurvePoints.FrequencyHl9.Hz1500] =
                                sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P1250] *
                                0.261437660063739 + sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P1600] *
                                0.738562339936261;

                            targetCurve9[(int)NalNl1CurvePoints.FrequencyHl9.Hz2000] =
                                                sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P2000];

                            targetCurve9[(int)NalNl1CurvePoints.FrequencyHl9.Hz3000] =
                                sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P2500] *
                                0.211110730195986 +
                                sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P3150] *
                                0.788889269804014;

                            targetCurve9[(int)NalNl1CurvePoints.FrequencyHl9.Hz4000] =
                                                sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P4000];
                            targetCurve9[(int)NalNl1CurvePoints.FrequencyHl9.Hz6000] =
                                sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P5000] *
                                0.21111073019599 +
                                sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P6300] *
                                0.78888926980401;

                            targetCurve9[(int)NalNl1CurvePoints.FrequencyHl9.Hz8000] =
                                                sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P8000];
                        }

                        if (targetCurve19 != null)
                        {
                            // The 19-point slot named Hz3000 takes the 3150 Hz point; every other
                            // slot copies the frequency of the same name.
                            targetCurve19[(int)NalNl1CurvePoints.FrequencyHl19.Hz125] =
                                                sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P125];
                            targetCurve19[(int)NalNl1CurvePoints.FrequencyHl19.Hz160] =
                                                sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P160];
                            targetCurve19[(int)NalNl1CurvePoints.FrequencyHl19.Hz200] =
                                                sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P200];
                            targetCurve19[(int)NalNl1CurvePoints.FrequencyHl19.Hz250] =
                                                sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P250];
                            targetCurve19[(int)NalNl1CurvePoints.FrequencyHl19.Hz315] =
                                                sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P315];
                            targetCurve19[(int)NalNl1CurvePoints.FrequencyHl19.Hz400] =
                                                sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P400];
                            targetCurve19[(int)NalNl1CurvePoints.FrequencyHl19.Hz500] =
                                                sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P500];
                            targetCurve19[(int)NalNl1CurvePoints.FrequencyHl19.Hz630] =
                                                sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P630];
                            targetCurve19[(int)NalNl1CurvePoints.FrequencyHl19.Hz800] =
                                                sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P800];
                            targetCurve19[(int)NalNl1CurvePoints.FrequencyHl19.Hz1000] =
                                                sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P1000];
                            targetCurve19[(int)NalNl1CurvePoints.FrequencyHl19.Hz1250] =
                                                sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P1250];
                            targetCurve19[(int)NalNl1CurvePoints.FrequencyHl19.Hz1600] =
                                                sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P1600];
                            targetCurve19[(int)NalNl1CurvePoints.FrequencyHl19.Hz2000] =
                                                sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P2000];
                            targetCurve19[(int)NalNl1CurvePoints.FrequencyHl19.Hz2500] =
                                                sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P2500];
                            targetCurve19[(int)NalNl1CurvePoints.FrequencyHl19.Hz3000] =
                                                sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P3150];
                            targetCurve19[(int)NalNl1CurvePoints.FrequencyHl19.Hz4000] =
                                                sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P4000];
                            targetCurve19[(int)NalNl1CurvePoints.FrequencyHl19.Hz5000] =
                                                sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P5000];
                            targetCurve19[(int)NalNl1CurvePoints.FrequencyHl19.Hz6300] =
                                                sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P6300];
                            targetCurve19[(int)NalNl1CurvePoints.FrequencyHl19.Hz8000] =
                                                sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P8000];
                        }
                    }
                    else
                    {
                        // Not in 21-point form: the 9-point grid is read directly at 1500, 3000
                        // and 6000 Hz, and the flag is set. If the curve is not 11-point either,
                        // the 19-point grid is filled as above and the flag is cleared. A general
                        // 161-point curve therefore follows the 19-point path in Apply.
                        if (targetCurve9 != null)
                        {
                            targetCurve9[(int)NalNl1CurvePoints.FrequencyHl9.Hz250] =
                                sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P250];
                            targetCurve9[(int)NalNl1CurvePoints.FrequencyHl9.Hz500] =
                                sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P500];
                            targetCurve9[(int)NalNl1CurvePoints.FrequencyHl9.Hz1000] =
                                sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P1000];
                            targetCurve9[(int)NalNl1CurvePoints.FrequencyHl9.Hz1500] =
                                sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P1500];
                            targetCurve9[(int)NalNl1CurvePoints.FrequencyHl9.Hz2000] =
                                sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P2000];
                            targetCurve9[(int)NalNl1CurvePoints.FrequencyHl9.Hz3000] =
                                sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P3000];
                            targetCurve9[(int)NalNl1CurvePoints.FrequencyHl9.Hz4000] =
                                sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P4000];
                            targetCurve9[(int)NalNl1CurvePoints.FrequencyHl9.Hz6000] =
                                sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P6000];
                            targetCurve9[(int)NalNl1CurvePoints.FrequencyHl9.Hz8000] =
                                sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P8000];
                        }

                        curveIs11PointIn161PointCurve = true;

                        if (!Utility.CurveHelpers.CurveIs11PointIn161PointCurve(sourceCurve))
                        {
                            if (targetCurve19 != null)
                            {
                                targetCurve19[(int)NalNl1CurvePoints.FrequencyHl19.Hz125] =
                                                    sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P125];
                                targetCurve19[(int)NalNl1CurvePoints.FrequencyHl19.Hz160] =
                                                    sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P160];
                                targetCurve19[(int)NalNl1CurvePoints.FrequencyHl19.Hz200] =
                                                    sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P200];
                                targetCurve19[(int)NalNl1CurvePoints.FrequencyHl19.Hz250] =
                                                    sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P250];
                                targetCurve19[(int)NalNl1CurvePoints.FrequencyHl19.Hz315] =
                                                    sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P315];
                                targetCurve19[(int)NalNl1CurvePoints.FrequencyHl19.Hz400] =
                                                    sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P400];
                                targetCurve19[(int)NalNl1CurvePoints.FrequencyHl19.Hz500] =
                                                    sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P500];
                                targetCurve19[(int)NalNl1CurvePoints.FrequencyHl19.Hz630] =
                                                    sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P630];
                                targetCurve19[(int)NalNl1CurvePoints.FrequencyHl19.Hz800] =
                                                    sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P800];
                                targetCurve19[(int)NalNl1CurvePoints.FrequencyHl19.Hz1000] =
                                                    sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P1000];
                                targetCurve19[(int)NalNl1CurvePoints.FrequencyHl19.Hz1250] =
                                                    sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P1250];
                                targetCurve19[(int)NalNl1CurvePoints.FrequencyHl19.Hz1600] =
                                                    sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P1600];
                                targetCurve19[(int)NalNl1CurvePoints.FrequencyHl19.Hz2000] =
                                                    sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P2000];
                                targetCurve19[(int)NalNl1CurvePoints.FrequencyHl19.Hz2500] =
                                                    sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P2500];
                                targetCurve19[(int)NalNl1CurvePoints.FrequencyHl19.Hz3000] =
                                                    sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P3150];
                                targetCurve19[(int)NalNl1CurvePoints.FrequencyHl19.Hz4000] =
                                                    sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P4000];
                                targetCurve19[(int)NalNl1CurvePoints.FrequencyHl19.Hz5000] =
                                                    sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P5000];
                                targetCurve19[(int)NalNl1CurvePoints.FrequencyHl19.Hz6300] =
                                                    sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P6300];
                                targetCurve19[(int)NalNl1CurvePoints.FrequencyHl19.Hz8000] =
                                                    sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P8000];
                            }

                            curveIs11PointIn161PointCurve = false;
                        }
                    }
                }
                else  // CurveTypes.Resolution.R21 Resolution
                {
                    // Any other resolution uses the same blending and the same Hz3000-from-3150
                    // mapping, read through R21 indices, and the return value stays false.
                    if (targetCurve9 != null)
                    {
                        targetCurve9[(int)NalNl1CurvePoints.FrequencyHl9.Hz250] =
                                        sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R21.P250];

                        targetCurve9[(int)NalNl1CurvePoints.FrequencyHl9.Hz500] =
                                        sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R21.P500];

                        targetCurve9[(int) NalNl1CurvePoints.FrequencyHl9.Hz1000] =
                                        sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R21.P1000];

                        targetCurve9[(int)NalNl1CurvePoints.FrequencyHl9.Hz1500] =
                            sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R21.P1250] *
                            0.261437660063739 + sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R21.P1600] *
                            0.738562339936261;

                        targetCurve9[(int)NalNl1CurvePoints.FrequencyHl9.Hz2000] =
                                        sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R21.P2000];

                        targetCurve9[(int) NalNl1CurvePoints.FrequencyHl9.Hz3000] =
                            sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R21.P2500] *
                            0.211110730195986 + sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R21.P3150] *
                            0.788889269804014;

                        targetCurve9[(int)NalNl1CurvePoints.FrequencyHl9.Hz4000] =
                                        sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R21.P4000];
                        targetCurve9[(int)NalNl1CurvePoints.FrequencyHl9.Hz6000] =
                            sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R21.P5000] *
                            0.21111073019599 + sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R21.P6300] *
                            0.78888926980401;

                        targetCurve9[(int)NalNl1CurvePoints.FrequencyHl9.Hz8000] =
                                        sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R21.P8000];
                    }

                    if (targetCurve19 != null)
                    {
                        targetCurve19[(int)NalNl1CurvePoints.FrequencyHl19.Hz125] =
                                        sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R21.P125];

                        targetCurve19[(int)NalNl1CurvePoints.FrequencyHl19.Hz160] =
                                        sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R21.P160];

                        targetCurve19[(int)NalNl1CurvePoints.FrequencyHl19.Hz200] =
                                        sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R21.P200];

                        targetCurve19[(int)NalNl1CurvePoints.FrequencyHl19.Hz250] =
                                        sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R21.P250];

                        targetCurve19[(int)NalNl1CurvePoints.FrequencyHl19.Hz315] =
                                        sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R21.P315];

                        targetCurve19[(int)NalNl1CurvePoints.FrequencyHl19.Hz400] =
                                        sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R21.P400];

                        targetCurve19[(int)NalNl1CurvePoints.FrequencyHl19.Hz500] =
                                        sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R21.P500];

                        targetCurve19[(int)NalNl1CurvePoints.FrequencyHl19.Hz630] =
                                        sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R21.P630];

                        targetCurve19[(int)NalNl1CurvePoints.FrequencyHl19.Hz800] =
                                        sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R21.P800];

                        targetCurve19[(int)NalNl1CurvePoints.FrequencyHl19.Hz1000] =
                                        sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R21.P1000];

                        targetCurve19[(int)NalNl1CurvePoints.FrequencyHl19.Hz1250] =
                                        sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R21.P1250];

                        targetCurve19[(int)NalNl1CurvePoints.FrequencyHl19.Hz1600] =
                                        sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R21.P1600];

                        targetCurve19[(int)NalNl1CurvePoints.FrequencyHl19.Hz2000] =
                                        sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R21.P2000];

                        targetCurve19[(int)NalNl1CurvePoints.FrequencyHl19.Hz2500] =
                                        sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R21.P2500];

                        targetCurve19[(int)NalNl1CurvePoints.FrequencyHl19.Hz3000] =
                                        sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R21.P3150];

                        targetCurve19[(int)NalNl1CurvePoints.FrequencyHl19.Hz4000] =
                                        sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R21.P4000];

                        targetCurve19[(int)NalNl1CurvePoints.FrequencyHl19.Hz5000] =
                                        sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R21.P5000];

                        targetCurve19[(int)NalNl1CurvePoints.FrequencyHl19.Hz6300] =
                                        sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R21.P6300];

                        targetCurve19[(int)NalNl1CurvePoints.FrequencyHl19.Hz8000] =
                                        sourceCurve.cB[Modules.FftCurve.Interface.CurveType.CurveTypes.R21.P8000];
                    }
                }
            }
            else
            {
                for (int i = 0; i < targetCurve9.Length; ++i)
                {
                    targetCurve9[i] = -32767;
                }
                for (int i = 0; i < targetCurve19.Length; ++i)
                {
                    targetCurve19[i] = -32767;
                }
            }

            // Both filled grids are converted from cB to dB here, so callers always receive dB
            // from this method.
            if (targetCurve9 != null)
            {
                for (int i = 0; i < targetCurve9.Length; ++i)
                {
                    targetCurve9[i] = Utility.RemMath.NalcBTodB(targetCurve9[i]);
                }
            }

            if (targetCurve19 != null)
            {
                for (int i = 0; i < targetCurve19.Length; ++i)
                {
                    targetCurve19[i] = Utility.RemMath.NalcBTodB(targetCurve19[i]);
                }
            }
            return curveIs11PointIn161PointCurve;
        }

        private static bool Is11PointCurve(Modules.FftCurve.Interface.Curve curve)
        {
            bool retVal = true;
            if (curve.Resolution == Modules.FftCurve.Interface.CurveType.CurveTypes.Resolution.R161)
            {
                for (int i = 0; i < curve.cB.Length; ++i)
                {
                    switch (i)
                    {
                        case (int)Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P125:
                        case (int)Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P250:
                        case (int)Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P500:
                        case (int)Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P750:
                        case (int)Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P1000:
                        case (int)Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P1500:
                        case (int)Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P2000:
                        case (int)Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P3000:
                        case (int)Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P4000:
                        case (int)Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P6000:
                        case (int)Modules.FftCurve.Interface.CurveType.CurveTypes.R161.P8000:
                            continue;
                        default:
                            if (curve.cB.FftPoints[i] != -32767)
                                return false;
                            break;
                    }
                }
            }
            else
            {
                throw new ArgumentOutOfRangeException("This method is only for use with an R161 curve resolution");
            }

            return retVal;
        }

        /// <summary>
        /// Writes a 19-point dB target into the record's 161-point curve of the given type. The
        /// curve is first reset to -32767. Defined points from index 3 to 18 are converted to cB
        /// and spread to 161 points by Cast19To161, while the first three 19-point entries are
        /// never stored. In Verification the curve is converted from Bte2cc to the configured
        /// coupler type. Public fitting details are stamped only when at least one point was
        /// defined.
        /// </summary>
        private void StoreNalCurves(StorageCurveType storageCurveType, double[] target19_dB,
            Ear ear, Storage.RecordEntry recordEntry, Data.Configuration.FittingDetailsSettings fittingDetails)
        {
            if (recordEntry == null)
                return;

            int[] target161 = new int[19];

            // Resets every point so that no value from an earlier calculation remains where the
            // 19-point data is undefined.
            for (int j = 0; j < recordEntry.Measurement[storageCurveType].cB.Length; ++j)
            {
                recordEntry.Measurement[storageCurveType].cB.FftPoints[j] = -32767;
            }

            for (int i = 0; i < target161.Length; ++i)
                target161[i] = -32767;

            bool doStore = false;
            for (int i = 3; i < NalCurveLength19; ++i)
            {
                if (target19_dB[i] != -32767)
                {
                    target161[i] = Utility.RemMath.NaldBTocB(target19_dB[i]);
                    doStore = true;
                }
            }

            Utility.CurveHelpers.Cast19To161(target161,
                recordEntry.Measurement[storageCurveType].cB.FftPoints);

            if (fittingDetails.FittingMode == Types.FittingMode.Verification)
            {
                int[] cB = (int[])Logic.DspLibrary.TccEarSimulatorConversion.ConvertBetweenCouplerTypes(
                    recordEntry.Measurement[storageCurveType].cB.FftPoints,
                    BriteMex.Data.RemHit.RemHit200.TCouplerType.Bte2cc, fittingDetails.CouplerType);

                for (int i = 0; i < recordEntry.Measurement[storageCurveType].cB.Length; ++i)
                {
                    recordEntry.Measurement[storageCurveType].cB.FftPoints[i] = cB[i];
                }
            }

            // The stamp includes the rule, coupler, aid type and vent size. The two mappings it
            // calls can throw for unsupported settings, but only once there is data to store.
            if (doStore)
            {
                recordEntry.FittingDetailsPublic.ManufCode = BriteMex.Data.Common.TManufCode.ManufCodeNAL;
                recordEntry.FittingDetailsPublic.DevTypeCode = (short)BriteMex.Data.RemHit.RemHit200.TDevTypeCode.atNalNl1;
                recordEntry.FittingDetailsPublic.CouplerType = fittingDetails.CouplerType;
                recordEntry.FittingDetailsPublic.RuleName = Libraries.BinarySerializer.EnumTypeConverter.ConvertToString(BriteMex.Data.RemHit.RemHit200.TFittingRule.fcNalNl1);
                recordEntry.FittingDetailsPublic.FittingRule = BriteMex.Data.RemHit.RemHit200.TFittingRule.fcNalNl1;
                recordEntry.FittingDetailsPublic.HIType = FromNalNl1HearingAidTypeToTHIType(fittingDetails.NalNl1HearingAidType);
                recordEntry.FittingDetailsPublic.VentDiam = FromNalNl1VentingTypeToVentDiam(fittingDetails.NalNl1VentingType);
            }
        }

        /// <summary>
        /// Maps the three vent sizes to 10, 20 and 30, and the unset, none and size-undefined cases
        /// to -32767. Any other value throws ArgumentException, which would surface from
        /// StoreNalCurves.
        /// </summary>
        private short FromNalNl1VentingTypeToVentDiam(NalNl1VentingType ventingType)
        {
            switch (ventingType)
            {
                case NalNl1VentingType.VentSize1:
                    return 10;
                case NalNl1VentingType.VentSize2:
                    return 20;
                case NalNl1VentingType.VentSize3:
                    return 30;
                case NalNl1VentingType.NotDefined:
                case NalNl1VentingType.No:
                case NalNl1VentingType.VentSizeNotDefined:
                    return -32767;
                default:
                    throw new ArgumentException("VentingType is not supported. ventingType=" + ventingType);
            }
        }

        /// <summary>
        /// Maps the library's aid type onto the record's THIType. An unsupported type throws
        /// ArgumentException.
        /// </summary>
        public static BriteMex.Data.RemHit.RemHit200.THIType FromNalNl1HearingAidTypeToTHIType(NalNl1HearingAidType hearingAidType)
        {
            switch (hearingAidType)
            {
                case NalNl1HearingAidType.InEar:
                    return BriteMex.Data.RemHit.RemHit200.THIType.ITE;
                case NalNl1HearingAidType.Bte:
                    return BriteMex.Data.RemHit.RemHit200.THIType.BTE;
                case NalNl1HearingAidType.AllBte:
                    return BriteMex.Data.RemHit.RemHit200.THIType.AllBTE;
                case NalNl1HearingAidType.Pocket:
                    return BriteMex.Data.RemHit.RemHit200.THIType.Body;
                default:
                    throw new ArgumentException("hearingAidType not supported. hearingAidType=" + hearingAidType);
            }
        }

        /// <summary>
        /// Packs the birth date as yyyymmdd: ((1985*100 + 7)*100) + 4 gives 19850704. The value is
        /// cached in birthDate as well as returned.
        /// </summary>
        private UInt32 GetBirthDate(Data.Configuration.FittingDetailsSettings fittingDetails)
        {
            birthDate = (UInt32)(fittingDetails.NalNl1BirthDate.Year * 100 + fittingDetails.NalNl1BirthDate.Month) * 100
                + (UInt32)fittingDetails.NalNl1BirthDate.Day;
            return birthDate;
        }

        private double[] Kemar9
        {
            get
            {
                double[] output = new double[NalCurveLength9];
                for (int i = 0; i < NalCurveLength9; ++i)
                {
                    output[i] = Data.Constants.Kemar.cB.FftPoints[i + 1] / 10.0;
                }
                return output;
            }
        }

        private double[] Kemar19
        {
            get
            {
                double[] output = new double[NalCurveLength19];
                for (int i = 0; i < NalCurveLength19; ++i)
                {
                    output[i] = Data.Constants.Kemar21.cB.FftPoints[i + 1] / 10.0;
                }
                return output;
            }
        }

        /// <summary>
        /// Reshapes the 19-point predicted REUG into a 21-point cB curve. Entries 0 and 20 get
        /// -32767, and entry i takes 19-point value i-1, so the first 19-point value lands in entry
        /// 1.
        /// </summary>
        public override Modules.FftCurve.Interface.Curve GetPredictedReug(Data.Configuration.FittingDetailsSettings fittingDetails)
        {
            double[] predictedREUG = new double[19];
            predictedREUG = GetPredictedReug19(fittingDetails);

            Modules.FftCurve.Interface.Curve predictedReug21 =
                new Modules.FftCurve.Interface.Curve(Modules.FftCurve.Interface.CurveType.CurveTypes.Resolution.R21);

            for (int i = 0; i < predictedReug21.cB.Length; ++i)
            {
                switch (i)
                {
                    case 0:
                    case 20:
                        predictedReug21.cB[i] = -32767;
                        break;
                    default:
                        predictedReug21.cB[i] = Utility.RemMath.NaldBTocB(predictedREUG[i - 1]);
                        break;
                }
            }

            return predictedReug21;
        }

        /// <summary>
        /// Packs the date from GetCurrentBirthdate, called once per date part, the same way
        /// GetBirthDate does. It then asks the library for the 19-point REUG with defValues 0.
        /// </summary>
        private double[] GetPredictedReug19(Data.Configuration.FittingDetailsSettings fittingDetails)
        {
            double[] predictedREUG = new double[NalCurveLength19];
            UInt32 curDate = (UInt32)(GetCurrentBirthdate(fittingDetails).Year * 100 + GetCurrentBirthdate(fittingDetails).Month) * 100
                + (UInt32)GetCurrentBirthdate(fittingDetails).Day;
            GetREURindiv(predictedREUG, 0, (int)curDate, fittingDetails.NalNl1Orientation, (int)fittingDetails.NalNl1ReferencePosition);

            return predictedREUG;
        }
        /// <summary>
        /// 9-point variant. Apply loads it when an applied REUG is 11-point but absent or empty,
        /// and GetAdultEquivalentAudiogram uses it for both the client and the adult REUG.
        /// </summary>
        private double[] GetPredictedReug9(Data.Configuration.FittingDetailsSettings fittingDetails)
        {
            double[] predictedREUG = new double[NalCurveLength9];
            UInt32 curDate = (UInt32)(GetCurrentBirthdate(fittingDetails).Year * 100 + GetCurrentBirthdate(fittingDetails).Month) * 100
                + (UInt32)GetCurrentBirthdate(fittingDetails).Day;
            GetREURindiv9(predictedREUG, 0, (int)curDate, fittingDetails.NalNl1Orientation, (int)fittingDetails.NalNl1ReferencePosition);

            return predictedREUG;
        }

        /// <summary>
        /// A request for assessment RECD is logged and answered with the same predicted RECD as for
        /// verification. The 21-point layout matches GetPredictedReug.
        /// </summary>
        public override Modules.FftCurve.Interface.Curve GetPredictedRecd(Data.Configuration.FittingDetailsSettings fittingDetails, RecdPurpose recdPurpose)
        {
            if (recdPurpose == RecdPurpose.Assessment)
            {
                OdsTrace.Instance.WriteVerbose("RECD: NAL-NL1:GetPredictedRecd() was asked for RECD for Assessment but returns RECD for Verification!");
            }

            double[] predictedRECD = new double[NalCurveLength19];
            predictedRECD = GetPredictedRecd19(fittingDetails);

            Modules.FftCurve.Interface.Curve predictedRecd21 =
                new Modules.FftCurve.Interface.Curve(Modules.FftCurve.Interface.CurveType.CurveTypes.Resolution.R21);

            for (int i = 0; i < predictedRecd21.cB.Length; ++i)
            {
                switch (i)
                {
                    case 0:
                    case 20:
                        predictedRecd21.cB[i] = -32767;
                        break;
                    default:
                        predictedRecd21.cB[i] = Utility.RemMath.NaldBTocB(predictedRECD[i - 1]);
                        break;
                }
            }

            return predictedRecd21;
        }

        /// <summary>
        /// Predicted 9-point RECD in dB for the packed current birth date. Apply loads it when an
        /// applied RECD is 11-point but absent or empty.
        /// </summary>
        private double[] _GetPredictedRecd9(Data.Configuration.FittingDetailsSettings fittingDetails)
        {
            double[] recdpred = new double[NalCurveLength9];
            UInt32 curDate = (UInt32)(GetCurrentBirthdate(fittingDetails).Year * 100 + GetCurrentBirthdate(fittingDetails).Month) * 100
                + (UInt32)GetCurrentBirthdate(fittingDetails).Day;
            GetRECDindiv9(recdpred, 0, (int)curDate, fittingDetails.NalNl1HearingAidType, GetTubing(fittingDetails), fittingDetails.NalNl1VentingType);
            return recdpred;
        }

        private int[] GetPredictedRecd9(Data.Configuration.FittingDetailsSettings fittingDetails)
        {
            int[] recdpred = new int[NalCurveLength9];

            for (int i = 0; i < _GetPredictedRecd9(fittingDetails).Length; ++i)
            {
                recdpred[i] = Utility.RemMath.NaldBTocB(_GetPredictedRecd9(fittingDetails)[i]);
            }

            return recdpred;
        }

        /// <summary>
        /// Predicted 19-point RECD in dB for the packed current birth date, the configured aid
        /// type, GetTubing's tubing and the venting.
        /// </summary>
        private double[] GetPredictedRecd19(Data.Configuration.FittingDetailsSettings fittingDetails)
        {
            UInt32 curDate = (UInt32)(GetCurrentBirthdate(fittingDetails).Year * 100 + GetCurrentBirthdate(fittingDetails).Month) * 100
                + (UInt32)GetCurrentBirthdate(fittingDetails).Day;
            double[] recd19pred = new double[NalCurveLength19];
            GetRECDindiv(recd19pred, 0, (int)curDate, fittingDetails.NalNl1HearingAidType, GetTubing(fittingDetails), fittingDetails.NalNl1VentingType);

            return recd19pred;
        }

        /// <summary>
        /// Asks the library for 19 MLE values and reshapes them into a 21-point cB curve with
        /// -32767 at both ends, like the REUG and RECD predictions.
        /// </summary>
        public override Modules.FftCurve.Interface.Curve GetMle(Data.Configuration.FittingDetailsSettings fittingDetails)
        {
            double[] MLE = new double[19];
            GetMLE(MLE, (int)fittingDetails.NalNl1HearingAidType, (int)fittingDetails.NalNl1Orientation, (int)fittingDetails.NalNl1ReferencePosition);

            Modules.FftCurve.Interface.Curve MLE21 =
                new Modules.FftCurve.Interface.Curve(Modules.FftCurve.Interface.CurveType.CurveTypes.Resolution.R21);

            for (int i = 0; i < MLE21.cB.Length; ++i)
            {
                switch (i)
                {
                    case 0:
                    case 20:
                        MLE21.cB[i] = -32767;
                        break;
                    default:
                        MLE21.cB[i] = Utility.RemMath.NaldBTocB(MLE[i - 1]);
                        break;
                }
            }

            return MLE21;
        }

        /// <summary>
        /// Cast to int for CompressionThreshold, so Broad passes 0 and Narrow passes 1. Apply also
        /// compares it to pick the gain method per curve.
        /// </summary>
        private enum BandWidth
        {
            Broad = 0,
            Narrow = 1
        }
    }
}
