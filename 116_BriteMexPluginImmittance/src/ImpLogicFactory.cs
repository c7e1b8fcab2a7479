/*
 * Builds one immittance logic object and hands it out, with its raw IUnknown pointer, through a
 * lazily created static factory. Instance() creates the factory on first use, and the constructor
 * makes the object and takes the pointer. DestroyImpLogic releases and clears both, while
 * DestroyFactory only drops the static instance.
 */
using System;
using Interop.TMImpLogic;
using System.Runtime.InteropServices;

namespace BriteMex.Plugin.Immittance
{
    [System.CLSCompliant(false)]
    public class ImpLogicFactory
    {
        private CImpLogic impLogic = null;
        private IntPtr impLogicIUnknown = IntPtr.Zero;
        private static ImpLogicFactory instance = null;

        protected ImpLogicFactory()
        {
            // If both creations fail, Type.GetType with throwOnError true throws out of the
            // constructor, so instance stays null and the next Instance() call tries again.
            try
            {
                impLogic = new CImpLogicClass();
            }
            catch (Exception)
            {
                // The native logic is not there (not registered, or no COM): its stand-in takes its place.
                impLogic = (CImpLogic)Activator.CreateInstance(Type.GetType("TMImpLogic.ImpLogic, TMImpLogic", true));
            }

            if (impLogicIUnknown == IntPtr.Zero)
            {
                // Getting this pointer adds a reference, which DestroyImpLogic balances with
                // Marshal.Release.
                impLogicIUnknown = System.Runtime.InteropServices.Marshal.GetIUnknownForObject(impLogic);
            }
        }

        public static ImpLogicFactory Instance()
        {
            if (instance == null)
            {
                instance = new ImpLogicFactory();
            }
            return instance;
        }

        public CImpLogic ImpLogic
        {
            get
            {
                return impLogic;
            }
        }

        public IntPtr ImpLogicIUnknown
        {
            get
            {
                return impLogicIUnknown;
            }
        }

        public void DestroyImpLogic()
        {
            if (impLogic != null)
            {
                try
                {
                    Marshal.FinalReleaseComObject(impLogic);
                    if (impLogicIUnknown != IntPtr.Zero)
                        Marshal.Release(impLogicIUnknown); 
                }
                catch (Exception)
                {
                }
                finally
                {
                    // Runs even when a release throws, so a repeated call finds null and does
                    // nothing.
                    impLogicIUnknown = IntPtr.Zero;
                    impLogic = null;
                }

            }

        }

        public void DestroyFactory()
        {
            // The next Instance() call builds a new factory and a new logic object.
            instance = null;
        }
    }
}
