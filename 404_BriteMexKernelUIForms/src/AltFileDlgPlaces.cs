/*
 * Builds a per-process set of folders for the Windows common file dialog places bar: a personal
 * folder under My Documents and a shared folder, either the one passed in or one under the common
 * application data folder. The nested DialogPlaces maps HKEY_CURRENT_USER for the whole process
 * onto a scratch key through RegOverridePredefKey, then writes the folders as PlaceN values under
 * the ComDlg32 PlacesBar policy path. A factory call installs this mapping, and Dispose must
 * follow to undo it, close the native handle and delete the scratch key. Until then every
 * HKEY_CURRENT_USER access in the process lands in the scratch key.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using BriteMex.Diagnostics;
using BriteMex.Utility;

namespace BriteMex.Kernel.UI.Forms
{
    internal class AltFileDlgPlaces : IDisposable
    {
        private static readonly string jalvetroPath = "Jaltatec";
        /// <summary>
        /// Computed once when the type is first used; SharedPath appends "Shared" to it.
        /// </summary>
        private static readonly string DefaultSharedPath = Path.Combine(InstalledInfo.CommonApplicationData, jalvetroPath);

        /// <summary>
        /// Holds the registry mapping state; set by the factories and cleared by Dispose.
        /// </summary>
        DialogPlaces o;
        bool disposed;

        AltFileDlgPlaces() { }

        /// <summary>
        /// The list is filled before Init because Init writes the values from the list as it
        /// stands. The personal folder goes to index 0 and the shared folder to index 1. A null or
        /// empty sharedFolder falls back to SharedPath, which creates that folder if it is missing.
        /// </summary>
        internal static AltFileDlgPlaces CreateForLoad(string sharedFolder)
        {
            var place = new AltFileDlgPlaces();
            place.o = new DialogPlaces();
            place.o.Places.Add(PersonalPath);
            if (!string.IsNullOrEmpty(sharedFolder))
            {
                place.o.Places.Add(sharedFolder);
            }
            else
            {
                place.o.Places.Add(SharedPath);
            }

            place.o.Init();
            return place;
        }

        /// <summary>
        /// Builds the same places as CreateForLoad.
        /// </summary>
        internal static AltFileDlgPlaces CreateForSave(string sharedFolder)
        {
            var place = new AltFileDlgPlaces();
            place.o = new DialogPlaces();
            place.o.Places.Add(PersonalPath);
            if (!string.IsNullOrEmpty(sharedFolder))
            {
                place.o.Places.Add(sharedFolder);
            }
            else
            {
                place.o.Places.Add(SharedPath);
            }
            place.o.Init();
            return place;
        }

        /// <summary>
        /// Resolves to My Documents\My Suite and creates the folder on each read if it is absent,
        /// so callers get a path that exists.
        /// </summary>
        public static string PersonalPath
        {
            get
            {
                var document = Path.Combine(InstalledInfo.MyDocuments, "My Suite");
                if (!(Directory.Exists(document)))
                {
                    Directory.CreateDirectory(document);
                }
                return document;
            }
        }

        /// <summary>
        /// Resolves to the shared root plus "Shared" and creates it on each read if it is absent.
        /// </summary>
        internal static string SharedPath
        {
            get
            {
                var shared = Path.Combine(DefaultSharedPath, "Shared");
                if (!(Directory.Exists(shared)))
                {
                    Directory.CreateDirectory(shared);
                }
                return shared;
            }
        }

        /// <summary>
        /// Only the first call does any work; the flag stops a second call from reaching the nulled
        /// o. Undoing the mapping lets later registry access in the process reach the real
        /// HKEY_CURRENT_USER again.
        /// </summary>
        public void Dispose()
        {
            if (!disposed)
            {
                disposed = true;
                GC.SuppressFinalize(this);
                o.Reset();
                o = null;
            }
        }

        class DialogPlaces
        {
            /// <summary>
            /// Relative path that is written through the remapped HKEY_CURRENT_USER, so the values
            /// end up under the scratch key and not under the user's real policies.
            /// </summary>
            const string Key_PlacesBar = @"Software\Microsoft\Windows\CurrentVersion\Policies\ComDlg32\PlacesBar";
            Microsoft.Win32.RegistryKey m_fakeKey;
            IntPtr m_overriddenKey;
            System.Collections.ArrayList m_places;
            /// <summary>
            /// Name of the scratch key under the real HKEY_CURRENT_USER; the mapping points at it
            /// and Reset deletes its whole tree.
            /// </summary>
            const string AltKeyName = "OdsAltPlaces";

            public System.Collections.ArrayList Places { get { return m_places; } }

            public DialogPlaces()
            {
                m_places = new System.Collections.ArrayList();
            }
            public void Init()
            {
                // Setup the fake registry data that will be used by the file dialogs when they are shown
                SetupFakeRegistryTree();
            }
            /// <summary>
            /// Drops the mapping first so that DeleteSubKeyTree acts on the real HKEY_CURRENT_USER,
            /// where the scratch key lives.
            /// </summary>
            public void Reset()
            {
                ResetRegistry(m_overriddenKey);
                Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(AltKeyName);
                // Keeps the managed key opened in SetupFakeRegistryTree reachable until the tree
                // has been deleted.
                GC.KeepAlive(m_fakeKey);
            }

            private void SetupFakeRegistryTree()
            {
                // This runs before the mapping is installed, so it opens OdsAltPlaces in the real
                // hive.
                m_fakeKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(AltKeyName);
                m_overriddenKey = InitializeRegistry();

                // Value names follow the list index: Place0 for the personal folder and Place1 for
                // the shared one. A null entry is skipped without shifting the later indices.
                for (int i = 0; i < Places.Count; ++i)
                {
                    if (Places[i] != null)
                    {
                        Microsoft.Win32.Registry.CurrentUser.CreateSubKey(Key_PlacesBar).SetValue("Place" + i.ToString(System.Globalization.CultureInfo.InvariantCulture), Places[i]);
                    }
                }
            }
            /// <summary>
            /// Opens or creates the scratch key natively and makes it the process's
            /// HKEY_CURRENT_USER. It returns the native handle, which ResetRegistry later closes.
            /// </summary>
            internal static IntPtr InitializeRegistry()
            {
                IntPtr dummyKey = IntPtr.Zero;
                NativeMethods.RegCreateKey(NativeMethods.HKEY_CURRENT_USER, AltKeyName, out dummyKey);
                NativeMethods.RegOverridePredefKey(NativeMethods.HKEY_CURRENT_USER, dummyKey);
                return dummyKey;
            }
            /// <summary>
            /// Passing IntPtr.Zero restores the default mapping; the handle is closed only after
            /// that, so the mapping never refers to a closed key.
            /// </summary>
            internal static void ResetRegistry(IntPtr hkMyCU)
            {
                NativeMethods.RegOverridePredefKey(NativeMethods.HKEY_CURRENT_USER, IntPtr.Zero);
                NativeMethods.RegCloseKey(hkMyCU);
            }

            private class NativeMethods
            {
                // These constant values are found in the Platform SDK in the file WinReg.h
                //
                //Predefined Value	        Associated root key
                //HKEY_CLASSES_ROOT	        HKEY_LOCAL_MACHINE\Software\Classes
                //HKEY_CURRENT_CONFIG	    HKEY_LOCAL_MACHINE\System\CurrentControlSet\Services\Class
                //HKEY_CURRENT_USER	        HKEY_USERS\Security Identifier of the current user
                internal static readonly IntPtr HKEY_CURRENT_USER = new IntPtr(unchecked((int)0x80000001));
                //HKEY_DYN_DATA	            No associated root key
                //HKEY_LOCAL_MACHINE	    HKEY_LOCAL_MACHINE
                //HKEY_PERFORMANCE_DATA	    HKEY_PERFORMANCE_DATA
                //HKEY_USERS	            HKEY_USERS
                [DllImport("advapi32.dll", CharSet = CharSet.Unicode)]
                internal static extern int RegCreateKey(IntPtr key, string lpSubKey, out IntPtr phkResult);
                [DllImport("advapi32.dll", CharSet = CharSet.Unicode)]
                internal static extern int RegOverridePredefKey(IntPtr key, IntPtr newKey);
                [DllImport("advapi32.dll", CharSet = CharSet.Unicode)]
                internal static extern int RegCloseKey(IntPtr key);
            }
        }

    }
}
