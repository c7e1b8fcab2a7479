/*
 * Wraps a native target-rule library loaded from a Dsl folder beside the application. The
 * constructor loads DSLmio.dll and IDSLmio.dll by full path, keeps their handles, reads the
 * library version into the shared static libraryVersion and calls Init. Dispose frees those
 * handles again. Static helpers translate this module's coupler, earpiece, venting, hearing aid,
 * orientation and transducer enums into the DslTypes values that ComputeTarget expects, and
 * DslCbValueIsValid range-checks a single value.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface;

namespace ValdaVan.Modules.Common.Hl2Spl.HlSplConverter {
    public class DslBase : IDisposable {
        // Handle for the loaded DLL executing the rule
        public int[] targetRuleDllHandles;

        /// <summary>
        /// Evaluated once per instance from the distinct Ear values, which gives 2 (Left and
        /// Right).
        /// </summary>
        public int earCount = DslTypes.EarValues.Count;

        /// <summary>
        /// Static, so it is shared by every instance; each construction overwrites it through the
        /// overlapping full field, which also fills major and minor.
        /// </summary>
        public static LibraryVersion libraryVersion;

        /// <summary>
        /// Declared by bare file name, so it can bind to the IDSLmio.dll that the constructor
        /// already loaded from the Dsl folder, since Windows reuses a loaded module of the same
        /// name. Each ear gets its own array and resolution argument. The five trailing IntPtr
        /// arguments are passed by reference so the native side can set them.
        /// </summary>
        [DllImport("IDSLmio.dll")]
        public static extern int ComputeTarget(int level_dB_,
            DslElement[] levelLeft,
            DslElement[] levelRight,
            bool AnyInputLevel,
            DslTypes.InputParams inputParams,
            int[] htlLeft,
            int[] htlRight,
            int[] uclLeft,
            int[] uclRight,
            int[] bctLeft,
            int[] bctRight,
            int[] reugLeft,
            int[] reugRight,
            DslTypes.InputResolution inputResolutionReugLeft,
            DslTypes.InputResolution inputResolutionReugRight,
            int[] recdLeft,
            int[] recdRight,
            DslTypes.InputResolution inputResolutionRecdLeft,
            DslTypes.InputResolution inputResolutionRecdRight,
            int[] redd,
            int[] nHl2eHl,
            ref IntPtr targetGains_cB_,
            ref IntPtr uclBuffer_cB_,
            ref IntPtr recdBuffer_cB_,
            ref IntPtr reugBuffer_cB_,
            ref IntPtr adultEquivalentHlBuffer_cB_);

        /// <summary>
        /// With CharSet.Ansi the directory is marshalled as an 8-bit string pointer; the
        /// constructor passes null here.
        /// </summary>
        [DllImport("IDSLmio.dll", CharSet = CharSet.Ansi)]
        public static extern int Init(string sDirectory, [MarshalAs(UnmanagedType.LPArray)] int[] hl2spl_cB_);

        [DllImport("IDSLmio.dll")]
        public static extern int Version();

        /// <summary>
        /// Returns the module handle, or 0 on failure; SetLastError keeps the code for
        /// Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern int LoadLibraryA([MarshalAs(UnmanagedType.LPStr)] string lpLibFileName);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern int FreeLibrary(int hLibModule);

        /// <summary>
        /// Any exception from the loading, Version or Init is traced and rethrown as a plain
        /// Exception whose message carries the original text, so callers see one exception type for
        /// every failure.
        /// </summary>
        public DslBase() {
            System.Diagnostics.Trace.Write("ReugPredicter construction\n");

            try {
                var DslDir = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Dsl"));

                var relativeDslPaths = new[] {
                    Path.Combine(DslDir, "DSLmio.dll"),
                    Path.Combine(DslDir, "IDSLmio.dll")
                };

                Utility.AssertIfDslFileIsNotPresent(Path.Combine(DslDir, "dsl32v4.dll"));
                Utility.AssertIfDslFileIsNotPresent(Path.Combine(DslDir, "dslmio.dat"));
                Utility.AssertIfDslFileIsNotPresent(Path.Combine(DslDir, "DSLmio.dll"));
                Utility.AssertIfDslFileIsNotPresent(Path.Combine(DslDir, "IDSLmio.dll"));

                if (relativeDslPaths != null && relativeDslPaths.Length > 0) {
                    targetRuleDllHandles = new int[relativeDslPaths.Length];
                    // Handles come back in the order of relativeDslPaths, so DSLmio.dll is loaded
                    // before IDSLmio.dll.
                    targetRuleDllHandles = LoadDlls(relativeDslPaths);
                }

                // Writing full puts minor in its low 16 bits and major in its high 16 bits on
                // little-endian Windows: 0x00040003 gives major 4, minor 3.
                libraryVersion.full = Version();

                // Only a zero result is traced; any other result is neither traced nor thrown, and
                // construction still completes.
                if (Init(null, Constants.Iso_389_7) == 0) {
                    System.Diagnostics.Trace.Write(
                        $"DSL m[i/o] v{libraryVersion.major:d}.{libraryVersion.minor:d} loaded");
                }

                System.Diagnostics.Trace.Write("ReugPredicter constructed\n");
            } catch (Exception ex) {
                System.Diagnostics.Trace.Write("DSLTargetRule construction failed:" + ex.ToString() + "\n");
                throw new Exception("ReugPredicter construction failed\n" + ex.ToString() + "\n");
            }
        }

        /// <summary>
        /// The coupler picks the HA1 or HA2 family and the earpiece picks Tip or Mold, so HA2 with
        /// Mold gives Ha2Mold; any other coupler or earpiece throws NotSupportedException.
        /// </summary>
        public static DslTypes.DslRecdType GetRecdType(Coupler coupler, Earpiece earpiece) {
            switch (coupler) {
                case Coupler.HA1:
                    switch (earpiece) {
                        case Earpiece.Tip:
                            return DslTypes.DslRecdType.Ha1Tip;
                        case Earpiece.Mold:
                            return DslTypes.DslRecdType.Ha1Mold;
                        default:
                            throw new NotSupportedException($"Earpiece {earpiece} not supported!");
                    }
                case Coupler.HA2:
                    switch (earpiece) {
                        case Earpiece.Tip:
                            return DslTypes.DslRecdType.Ha2Tip;
                        case Earpiece.Mold:
                            return DslTypes.DslRecdType.Ha2Mold;
                        default:
                            throw new NotSupportedException($"Earpiece {earpiece} not supported!");
                    }
                default:
                    throw new NotSupportedException($"Coupler type {coupler} not supported!");
            }
        }

        /// <summary>
        /// Maps five venting sizes one to one; DslVentingType value 4 has no name and is never
        /// produced, and any other input throws.
        /// </summary>
        public static DslTypes.DslVentingType GetDslVenting(Venting venting) {
            switch (venting) {
                case Venting.None:
                    return DslTypes.DslVentingType.None;
                case Venting.D_2mm:
                    return DslTypes.DslVentingType.mm2;
                case Venting.D_3_5mm:
                    return DslTypes.DslVentingType.mm3_5;
                case Venting.Open:
                    return DslTypes.DslVentingType.Open;
                case Venting.D_1mm:
                    return DslTypes.DslVentingType.mm1;
                default:
                    throw new NotSupportedException($"Venting '{venting}' not supported!");
            }
        }

        /// <summary>
        /// Seven source types map to names of the same spelling; NO_AID is never returned, and an
        /// unmapped type throws.
        /// </summary>
        public static DslTypes.DslHearingAidType GetDslHearingAidType(HearingAidType hearingAidType) {
            switch (hearingAidType) {
                case HearingAidType.BTE:
                    return DslTypes.DslHearingAidType.BTE;
                case HearingAidType.ITC:
                    return DslTypes.DslHearingAidType.ITC;
                case HearingAidType.ITE:
                    return DslTypes.DslHearingAidType.ITE;
                case HearingAidType.BODY:
                    return DslTypes.DslHearingAidType.BODY;
                case HearingAidType.CIC_DEEP:
                    return DslTypes.DslHearingAidType.CIC_DEEP;
                case HearingAidType.CIC_SHALLOW:
                    return DslTypes.DslHearingAidType.CIC_SHALLOW;
                case HearingAidType.RITE:
                    return DslTypes.DslHearingAidType.RITE;
                default:
                    throw new NotSupportedException($"Hearing Aid Type '{hearingAidType}' not supported!");
            }
        }

        /// <summary>
        /// Unlike the other mappers, an unknown orientation does not throw but falls back to SF0.
        /// </summary>
        public static DslTypes.DslReugOrientation GetDslOrientation(ReugOrientation orientation) {
            switch (orientation) {
                case ReugOrientation.Orientation_0:
                    return DslTypes.DslReugOrientation.SF0;
                case ReugOrientation.Orientation_45:
                    return DslTypes.DslReugOrientation.SF45;
                case ReugOrientation.Orientation_90:
                    return DslTypes.DslReugOrientation.SF90;
                default:
                    return DslTypes.DslReugOrientation.SF0;
            }
        }

        /// <summary>
        /// Insert and headphone transducers split on the earpiece, and every earpiece other than
        /// Tip gives the Mold variant; sound-field transducers map by angle, and TDH or any
        /// unlisted transducer gives Tdh.
        /// </summary>
        public static DslTypes.DslTransducer GetDslTransducer(Transducer transducer, ReugOrientation orientation,
            Earpiece earpiece) {
            switch (transducer) {
                case Transducer.IE:
                    if (earpiece == Earpiece.Tip)
                        return DslTypes.DslTransducer.InsertTip;
                    else
                        return DslTypes.DslTransducer.InsertMold;
                case Transducer.Headphone:
                    if (earpiece == Earpiece.Tip)
                        return DslTypes.DslTransducer.AbrTip;
                    else
                        return DslTypes.DslTransducer.AbrMold;
                case Transducer.SF_0:
                    return DslTypes.DslTransducer.Ls0;
                case Transducer.SF_45:
                    return DslTypes.DslTransducer.Ls45;
                case Transducer.SF_90:
                    return DslTypes.DslTransducer.Ls90;
                case Transducer.TDH:
                    return DslTypes.DslTransducer.Tdh;
                default:
                    return DslTypes.DslTransducer.Tdh;
            }
        }

        /// <summary>
        /// Bounds are inclusive: 9990 and -9990 pass, 9991 fails.
        /// </summary>
        public static bool DslCbValueIsValid(int cb) {
            return cb >= -9990 && cb <= 9990;
        }

        /// <summary>
        /// Load the given dlls
        /// </summary>
        /// <param name="dllSubPaths">Paths of the dlls to load</param>
        /// <return>array of dll handles</return>
        public int[] LoadDlls(string[] dllSubPaths) {
            // Null entries are skipped and leave 0 in their slot, which DisposeTargetRule also
            // skips.
            var dllHandles = new int[dllSubPaths.Length];

            for (int i = 0; i < dllSubPaths.Length; i++) {
                var dllSubPath = dllSubPaths[i];

                if (dllSubPath != null) {
                    dllHandles[i] = LoadLibraryA(dllSubPath);

                    // The first failed load throws FileLoadException naming the path, so no array
                    // is returned from this call.
                    if (dllHandles[i] == 0) {
                        var error = Marshal.GetLastWin32Error();
                        throw new FileLoadException($"Failed loading dll [{dllSubPath}]", dllSubPath);
                    }
                }
            }

            return dllHandles;
        }

        /// <summary>
        /// Safe to call more than once: the handle array is set to null after freeing, so later
        /// calls do nothing.
        /// </summary>
        public void Dispose() {
            DisposeTargetRule();
        }

        private void DisposeTargetRule() {
            if (targetRuleDllHandles != null) {
                // If any dll handles are held, release them
                foreach (var dllHandle in targetRuleDllHandles) {
                    if (dllHandle != 0)
                        FreeLibrary(dllHandle);
                }

                targetRuleDllHandles = null;
            }
        }
    }
}
