/*
 * Declares P/Invoke bindings to the native NAL-NL2.dll library, plus a struct that reads a
 * two-part version number packed into one 32-bit value. Each binding sets EntryPoint explicitly,
 * equal to its C# method name, so the export looked up is fixed by the attribute. Arrays are
 * passed as pointers to their first element, and the native code cannot see their length. Callers
 * must therefore allocate every array at the size the library expects for that function, and read
 * any results out of it after the call. Most bindings return an int, a few return a double, and
 * the rest return void.
 */
using System;
using System.Runtime.InteropServices;

namespace BriteMex.Plugin.Rem.Logic
{
    /// <summary>
    /// Hit library version - contains the version of this hit specification, on the form 
    /// MAJOR.MINOR, e.g. 1.8.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct LibraryVersion
    {
        /// <summary>
        /// minor occupies bytes 0–1 and major bytes 2–3; on a little-endian machine full therefore
        /// equals major * 65536 + minor, e.g. version 1.8 reads as full = 65544.
        /// </summary>
        [FieldOffset(0)]
        public ushort minor;
        [FieldOffset(2)]
        public ushort major;
        /// <summary>
        /// full shares storage with minor and major, so writing one changes the others.
        /// </summary>
        [FieldOffset(0)]
        public System.UInt32 full;
    }
    
    // Declare wrapper managed method
    public static class dllImports
    {
        //To use for unittesting. calcOnly is set to false in real application
        [DllImport("NAL-NL2.dll", EntryPoint = "test_Set_calcOnly")]
        public static extern void test_Set_calcOnly(bool calcOnly);
        /// <summary>
        /// Both ints are passed by reference, so the native code writes into the caller's own
        /// variables; C# requires them to be assigned before the call.
        /// </summary>
        [DllImport("NAL-NL2.dll", EntryPoint = "dllVersion")]
        public static extern int dllVersion(ref int major, ref int minor);

        // HL2SPL interface
        //REDD
        [DllImport("NAL-NL2.dll", EntryPoint = "GetREDDindiv")]
        public static extern int GetREDDindiv(double[] REDD, int defValues);
        /// <summary>
        /// This has the same parameter list as GetREDDindiv, so the compiler cannot tell the two
        /// apart by arguments; the array passed must match the size the chosen export expects.
        /// </summary>
        [DllImport("NAL-NL2.dll", EntryPoint = "GetREDDindiv9")]
        public static extern int GetREDDindiv9(double[] REDD, int defValues);

        //REUR
        [DllImport("NAL-NL2.dll", EntryPoint = "GetREURindiv")]
        public static extern int GetREURindiv(double[] REUR, int defValues, int dateOfBirth, int direction,
                         int mic);
        /// <summary>
        /// dateOfBirth is passed as a plain int with no conversion here, so its encoding must
        /// already match what the native code expects.
        /// </summary>
        [DllImport("NAL-NL2.dll", EntryPoint = "GetREURindiv9")]
        public static extern int GetREURindiv9(double[] REUR, int defValues, int dateOfBirth, int direction,
                        int mic);

        //SetREDD
        [DllImport("NAL-NL2.dll", EntryPoint = "SetREDDindiv")]
        public static extern int SetREDDindiv(double[] REDD, int defValues);
        /// <summary>
        /// Blittable double arrays are pinned for the call, so the native side works directly on
        /// the caller's array memory rather than on a copy.
        /// </summary>
        [DllImport("NAL-NL2.dll", EntryPoint = "SetREDDindiv9")]
        public static extern int SetREDDindiv9(double[] REDD, int defValues);

        //SetREUR
        [DllImport("NAL-NL2.dll", EntryPoint = "SetREURindiv")]
        public static extern int SetREURindiv(double[] REUR, int defValues, int dateOfBirth, int direction,
                         int mic);
        /// <summary>
        /// The parameters follow GetREURindiv9 in the same order; since all trailing parameters are
        /// ints, swapped arguments still compile and silently pass wrong values.
        /// </summary>
        [DllImport("NAL-NL2.dll", EntryPoint = "SetREURindiv9")]
        public static extern int SetREURindiv9(double[] REUR, int defValues, int dateOfBirth, int direction,
                        int mic);



        
        //MAF etc.
        [DllImport("NAL-NL2.dll", EntryPoint = "ReturnValues_NL2")]
        public static extern int ReturnValues_NL2(double[] MAF, double[] BWC, double[] ESCD);

        //SetRECD(x)
        [DllImport("NAL-NL2.dll", EntryPoint = "SetRECDh_indiv9_NL2")]
        public static extern int SetRECDh_indiv9_NL2(double[] RECDh);
        /// <summary>
        /// The SetRECD bindings take only the array, unlike the GetRECD bindings below, which also
        /// take measurement and fitting parameters.
        /// </summary>
        [DllImport("NAL-NL2.dll", EntryPoint = "SetRECDh_indiv_NL2")]
        public static extern int SetRECDh_indiv_NL2(double[] recdRECDh);
        /// <summary>
        /// The array passed here must be sized for the "9" export, which may differ from the size
        /// the plain export expects; nothing on the managed side checks this.
        /// </summary>
        [DllImport("NAL-NL2.dll", EntryPoint = "SetRECDt_indiv9_NL2")]
        public static extern int SetRECDt_indiv9_NL2(double[] RECDt);
        /// <summary>
        /// If an export named here is missing from the loaded library, the runtime throws
        /// EntryPointNotFoundException on the first call to this method, not when the class loads.
        /// </summary>
        [DllImport("NAL-NL2.dll", EntryPoint = "SetRECDt_indiv_NL2")]
        public static extern int SetRECDt_indiv_NL2(double[] RECDt);

        //GetRECD(x)
        [DllImport("NAL-NL2.dll", EntryPoint = "GetRECDt_indiv9_NL2")]
        public static extern int GetRECDt_indiv9_NL2(double[] RECDt, int RECDmeasType, int dateOfBirth,
                             int aidType, int tubing, int vent, 
                             int earpiece, int coupler, int fittingDepth);
        /// <summary>
        /// GetRECDt takes an earpiece parameter between vent and coupler that the GetRECDh bindings
        /// lack, so arguments cannot be copied between the two families unchanged.
        /// </summary>
        [DllImport("NAL-NL2.dll", EntryPoint = "GetRECDt_indiv_NL2")]
        public static extern int GetRECDt_indiv_NL2(double[] RECDt, int RECDmeasType, int dateOfBirth,
                             int aidType ,int tubing, int vent,
                             int earpiece, int coupler, int fittingDepth);
        /// <summary>
        /// Nine ints and one array are matched by position only; reordering parameters here without
        /// matching the native export compiles but corrupts every later argument.
        /// </summary>
        [DllImport("NAL-NL2.dll", EntryPoint = "GetRECDh_indiv9_NL2")]
        public static extern int GetRECDh_indiv9_NL2(double[] RECDh, int RECDmeasType, int dateOfBirth, int aidType, int tubing,
                             int vent, int coupler, int fittingDepth);
        /// <summary>
        /// This has the same parameter list as GetRECDh_indiv9_NL2; only the export differs.
        /// </summary>
        [DllImport("NAL-NL2.dll", EntryPoint = "GetRECDh_indiv_NL2")]
        public static extern int GetRECDh_indiv_NL2(double[] RECDh, int RECDmeasType, int dateOfBirth, int aidType,
                             int tubing, int vent, int coupler, int fittingDepth);

        /// <summary>
        /// Every array here is passed by pointer, so native writes to any of them show up in the
        /// caller's arrays. L is a double passed by value.
        /// </summary>
        [DllImport("NAL-NL2.dll", EntryPoint = "RealEarInsertionGain_NL2")]
        // Change function variables into Matlab-usable                                       
        public static extern int RealEarInsertionGain_NL2(double[] REIR, double[] AC, double[] BC, double L, int limiting,
                              int channels, int direction, int mic, double[] ACother, int noOfAids);

        /// <summary>
        /// After the first array, the parameter list is the same as RealEarInsertionGain_NL2's, in
        /// the same order.
        /// </summary>
        [DllImport("NAL-NL2.dll", EntryPoint = "RealEarAidedGain_NL2")]
        // Change function variables into Matlab-usable                                       
        public static extern int RealEarAidedGain_NL2(double[] REAG, double[] AC, double[] BC,
                double L, int limiting, int channels, int direction, int mic, double[] ACother, int noOfAids);

        /// <summary>
        /// lineType is an int array, also passed by pointer, and is the only non-double array in
        /// this signature.
        /// </summary>
        [DllImport("NAL-NL2.dll", EntryPoint = "TccCouplerGain_NL2")]
        // Change function variables into Matlab-usable                                       
        public static extern int TccCouplerGain_NL2(double[] TccCG, double[] AC, double[] BC,
                double L, int limiting, int channels, int direction, int mic, int target, int aidType, 
                double[] ACother, int noOfAids, int tubing, int vent, int RECDmeasType, int[] lineType);

        /// <summary>
        /// This has the same parameter list as TccCouplerGain_NL2 except for the first array's
        /// name, so the same argument-building code fits both.
        /// </summary>
        [DllImport("NAL-NL2.dll", EntryPoint = "EarSimulatorGain_NL2")]
        // Change function variables into Matlab-usable                                       
        public static extern int EarSimulatorGain_NL2(double[] ESG, double[] AC, double[] BC, double L, 
                            int limiting, int channels, int direction, int mic, int target, int aidType, 
                            double[] ACother, int noOfAids, int tubing, int vent, int RECDmeasType,  int[] lineType);


        /// <summary>
        /// The order here is direction, mic, limiting, channels, while TccInputOutputCurve_NL2 uses
        /// limiting, channels, direction, mic; arguments must follow each signature separately.
        /// startLevel and finishLevel are ints, unlike the double L taken by the gain functions.
        /// </summary>
        [DllImport("NAL-NL2.dll", EntryPoint = "RealEarInputOutputCurve_NL2")]
        // Change function variables into Matlab-usable                                       
        public static extern int RealEarInputOutputCurve_NL2(double[] REIO, double[] REIOunl, double[] AC,
                                 double[] BC, int graphFreq, int startLevel, int finishLevel, int direction,
                                 int mic, int limiting, int channels, int target,
                                 double[] ACother, int noOfAids);

        /// <summary>
        /// This takes two leading arrays rather than one, and ends with the same tubing, vent,
        /// RECDmeasType and lineType tail as TccCouplerGain_NL2.
        /// </summary>
        [DllImport("NAL-NL2.dll", EntryPoint = "TccInputOutputCurve_NL2")]
        // Change function variables into Matlab-usable                                       
        public static extern int TccInputOutputCurve_NL2(double[] TccIO, double[] TccIOunl, double[] AC,
                                 double[] BC, int graphFreq, int startLevel, int finishLevel,
                                 int limiting, int channels, int direction, int mic, int target, int aidType,
                                 double[] ACother, int noOfAids, int tubing, int vent, int RECDmeasType, int[] lineType);

        /// <summary>
        /// After the first two arrays, the parameter list matches TccInputOutputCurve_NL2 exactly.
        /// </summary>
        [DllImport("NAL-NL2.dll", EntryPoint = "EarSimulatorInputOutputCurve_NL2")]
        // Change function variables into Matlab-usable                                       
        public static extern int EarSimulatorInputOutputCurve_NL2(double[] ESIO, double[] ESIOunl, double[] AC,
                           double[] BC, int graphFreq, int startLevel, int finishLevel, int limiting, int channels,
                           int direction, int mic, int target, int aidType, double[] ACother, int noOfAids, 
                           int tubing, int vent, int RECDmeasType, int[] lineType);

        /// <summary>
        /// crossOver is passed with no length, so how its size relates to channels is decided
        /// entirely on the native side.
        /// </summary>
        [DllImport("NAL-NL2.dll", EntryPoint = "setBWC")]
        public static extern int setBWC(int channels, double[] crossOver);

        /// <summary>
        /// calcCh is an int array passed by pointer, so native writes to it reach the caller's
        /// array.
        /// </summary>
        [DllImport("NAL-NL2.dll", EntryPoint = "CompressionThreshold_NL2")]
        // Change function variables into Matlab-usable                                       
        public static extern int CompressionThreshold_NL2(double[] CT, int bandWidth, int selection, int WBCT,
                                  int aidType, int direction, int mic, int[] calcCh);

        /// <summary>
        /// This returns nothing and has no reference or array parameters, so any effect stays
        /// inside the loaded native module, which is shared by every caller in the process.
        /// </summary>
        [DllImport("NAL-NL2.dll", EntryPoint = "SetAdultChild")]
        public static extern void SetAdultChild(int adultChild,
                             int dateOfBirth);

        /// <summary>
        /// Like the other void setters, this gives no success indication to managed code.
        /// </summary>
        [DllImport("NAL-NL2.dll", EntryPoint = "SetExperience")]
        // Change function variables into Matlab-usable                                       
        public static extern void SetExperience(int experience);

        /// <summary>
        /// This takes a single int by value; nothing on the managed side checks its range.
        /// </summary>
        [DllImport("NAL-NL2.dll", EntryPoint = "SetCompSpeed")]
        // Change function variables into Matlab-usable                                       
        public static extern void SetCompSpeed(int compSpeed);

        /// <summary>
        /// This follows the same single-int, no-result form as SetExperience and SetCompSpeed.
        /// </summary>
        [DllImport("NAL-NL2.dll", EntryPoint = "SetTonalLanguage")]
        public static extern void SetTonalLanguage(int tonal);

        /// <summary>
        /// The native module stays loaded for the life of the process once first called, so any
        /// state a setter leaves in it persists between calls.
        /// </summary>
        [DllImport("NAL-NL2.dll", EntryPoint = "SetGender")]
        // Change function variables into Matlab-usable                                       
        public static extern void SetGender(int gender);

        /// <summary>
        /// The export name begins with a lowercase letter; because EntryPoint is spelled out, it
        /// must match the export exactly, case included.
        /// </summary>
        [DllImport("NAL-NL2.dll", EntryPoint = "getMPO_NL2")]
        // Change function variables into Matlab-usable                                       
        public static extern int getMPO_NL2(double[] MPO, int type, double[] AC, double[] BC,
                             int channels, int limiting);

        /// <summary>
        /// CT is passed as an input-position array alongside AC and BC; dbOption is a plain int
        /// passed by value.
        /// </summary>
        [DllImport("NAL-NL2.dll", EntryPoint = "AidedThreshold_NL2")]
        // Change function variables into Matlab-usable
        public static extern int AidedThreshold_NL2(double[] AT, double[] AC, double[] BC, double[] CT,
                                       int dbOption, double[] ACother, int noOfAids,
                                       int limiting, int channels, int direction, int mic);


        /// <summary>
        /// From here the library is written as NAL-Nl2.dll; Windows matches module names without
        /// regard to case, so these bind to the same loaded module as the entries above.
        /// </summary>
        [DllImport("NAL-Nl2.dll", EntryPoint = "Speech_o_Gram_NL2")]
        public static extern int Speech_o_Gram_NL2(double[] Speech_rms, double[] Speech_max,
            double[] Speech_min, double[] Speech_thresh, double[] AC, double[] BC, double L,
            int limiting, int channels, int direction, int mic, double[] ACother, int noOfAids);

        /// <summary>
        /// FreqInCh is an int array and CFArray a double array; both are passed by pointer and must
        /// be sized by the caller.
        /// </summary>
        [DllImport("NAL-Nl2.dll", EntryPoint = "CrossOverFrequencies_NL2")]
        public static extern int CrossOverFrequencies_NL2(double[] CFArray, int channels, 
            double[] AC, double[] BC, int[] FreqInCh);

        /// <summary>
        /// This takes a CFArray parameter of the same type as CrossOverFrequencies_NL2's first
        /// argument, together with an int array and the channel count.
        /// </summary>
        [DllImport("NAL-Nl2.dll", EntryPoint = "CenterFrequencies")]
        public static extern int CenterFrequencies(int[] centerF, double[] CFArray, int channels);

        /// <summary>
        /// centreFreq is an int array here, while AC, BC and ACother are double arrays.
        /// </summary>
        [DllImport("NAL-Nl2.dll", EntryPoint = "CompressionRatio_NL2")]
        public static extern int CompressionRatio_NL2(double[] CR, int channels, int[] centreFreq, 
            double[] AC, double[] BC, int direction, int mic,
            int limiting, double[] ACother, int noOfAids);

        /// <summary>
        /// This returns its result as a double for one requested frequency instead of filling an
        /// array, so each frequency needs a separate call.
        /// </summary>
        [DllImport("NAL-Nl2.dll", EntryPoint = "GainAt_NL2")]
        public static extern double GainAt_NL2(int freqRequired, int targetType, double[] AC, double[] BC, double L,
                               int limiting, int channels, int direction, int mic,
                               double[] ACother, int noOfAids, int bandWidth, int target, int aidType,
                               int tubing, int vent, int RECDmeasType);


        /// <summary>
        /// This returns a double directly; s is an int passed by value.
        /// </summary>
        [DllImport("NAL-Nl2.dll", EntryPoint = "Get_SI_NL2")]
        public static extern double Get_SI_NL2(int s, double[] REAG, double[] limit);

        /// <summary>
        /// All five arrays are passed by pointer, and the result comes back as the double return
        /// value.
        /// </summary>
        [DllImport("NAL-Nl2.dll", EntryPoint = "Get_SII")]
        public static extern double Get_SII(int nCompSpeed, double[] Speech_thresh, int s, double[] REAG, double[] REAGp, double[] REAGm, double[] REUR);

        //HL2SPL to Max aided MPO.
        [DllImport("NAL-NL2.dll", EntryPoint = "GetMLE")]
        // Change function variables into Matlab-usable                                       
        public static extern int GetMLE(double[] mle_dB_, int aidType, int direction, int mic);

    }
}
