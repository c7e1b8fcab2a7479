/*
 * Runs the Win32 save dialog through GetSaveFileName and hosts a WPF element inside it. ShowDialog
 * builds the OpenFileName record and a native name buffer, and may point the current user's
 * registry root at a temporary key that holds a places bar. It then blocks in the native call,
 * during which HookProc reacts to CDN_INITDONE by enlarging the dialog, attaching CustomSection
 * through an HwndSource and setting the list view. The finally block lifts the registry
 * redirection, frees the buffer and disposes the HwndSource, which the hook and ShowDialog share
 * through a field.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using Microsoft.Win32;

namespace IxbeVel.ReportBuilder.ReportBuilder.SaveFileDialogEx.CustomFileDialog
{
    /// <summary>
    /// The Win32 save dialog with a WPF section (<see cref="CustomSection"/>) hosted inside it, to
    /// the right of or below the dialog's own controls.
    /// </summary>
    public class SaveFileDialog<T> where T : FrameworkElement
    {
        /// <summary>
        /// Buffer length in characters, terminator included.
        /// </summary>
        private const int MaxFileNameLength = 1024;

        private object[] _places;
        private HwndSource _customSectionSource;
        /// <summary>
        /// Kept in a field so the delegate stays reachable for the whole native call, which holds
        /// only a function pointer to it.
        /// </summary>
        private NativeMethods.OfnHookProc _hookProc;

        /// <summary>
        /// Defaults: append the default extension, require an existing path, validate names, put
        /// the section on the right, and leave the view as the shell chose it.
        /// </summary>
        public SaveFileDialog()
        {
            AddExtension = true;
            CheckPathExists = true;
            ValidateNames = true;
            FileDlgStartLocation = AddonWindowLocation.Right;
            FileDlgDefaultViewMode = NativeMethods.FolderViewMode.Default;
        }

        public T CustomSection { get; set; }
        public AddonWindowLocation FileDlgStartLocation { get; set; }
        public NativeMethods.FolderViewMode FileDlgDefaultViewMode { get; set; }

        public string FileName { get; set; }
        public string DefaultExt { get; set; }
        public string Title { get; set; }
        public string Filter { get; set; }
        public string InitialDirectory { get; set; }
        public bool AddExtension { get; set; }
        public bool ValidateNames { get; set; }
        public bool CheckPathExists { get; set; }

        /// <summary>
        /// The places bar of the dialog: an int is a shell special folder id (CSIDL), a string a
        /// folder path.
        /// </summary>
        public void SetPlaces(object[] places)
        {
            _places = places;
        }

        public bool? ShowDialog(Window owner)
        {
            _hookProc = HookProc;
            // The filter becomes null-separated pairs ending in two nulls: "Text|*.txt|All|*.*"
            // turns into "Text\0*.txt\0All\0*.*\0\0", and nFilterIndex 1 selects the first pair. A
            // DefaultExt of ".pdf" is passed as "pdf", and as null when AddExtension is false.
            // Overwrite prompt and hidden read-only box are always on, and OFN_NOVALIDATE is set
            // when ValidateNames is false.
            var ofn = new NativeMethods.OpenFileName
            {
                hwndOwner = owner != null ? new WindowInteropHelper(owner).Handle : IntPtr.Zero,
                lpstrFilter = string.IsNullOrEmpty(Filter) ? null : Filter.Replace('|', '\0') + "\0\0",
                nFilterIndex = 1,
                lpstrInitialDir = InitialDirectory,
                lpstrTitle = Title,
                lpstrDefExt = AddExtension && !string.IsNullOrEmpty(DefaultExt) ? DefaultExt.TrimStart('.') : null,
                lpfnHook = _hookProc,
                nMaxFile = MaxFileNameLength,
                Flags = NativeMethods.OFN_EXPLORER | NativeMethods.OFN_ENABLEHOOK | NativeMethods.OFN_ENABLESIZING
                        | NativeMethods.OFN_OVERWRITEPROMPT | NativeMethods.OFN_HIDEREADONLY
                        | (CheckPathExists ? NativeMethods.OFN_PATHMUSTEXIST : 0)
                        | (ValidateNames ? 0 : NativeMethods.OFN_NOVALIDATE)
            };

            var fileBuffer = new char[MaxFileNameLength];
            if (!string.IsNullOrEmpty(FileName))
            {
                // At most MaxFileNameLength - 1 characters are copied, so the buffer always ends
                // in a null; a 2000-character name is cut to 1023.
                FileName.CopyTo(0, fileBuffer, 0, Math.Min(FileName.Length, MaxFileNameLength - 1));
            }
            ofn.lpstrFile = Marshal.AllocCoTaskMem(MaxFileNameLength * sizeof(char));
            // The whole array is copied, which zeroes the rest of the native buffer that
            // AllocCoTaskMem leaves uncleared.
            Marshal.Copy(fileBuffer, 0, ofn.lpstrFile, MaxFileNameLength);

            RegistryKey placesKey = null;
            string placesKeyName = null;
            try
            {
                if (_places != null && _places.Length > 0)
                {
                    // A new Guid in N form gives each call its own key name under the current
                    // user's Software key.
                    placesKeyName = @"Software\SaveFileDialogEx" + Guid.NewGuid().ToString("N");
                    placesKey = OverridePlacesBar(placesKeyName);
                }

                // FileName changes only on success, so after a cancel or an error it keeps its
                // previous value.
                bool result = NativeMethods.GetSaveFileName(ofn);
                if (result)
                {
                    FileName = Marshal.PtrToStringUni(ofn.lpstrFile);
                }
                return result;
            }
            finally
            {
                if (placesKey != null)
                {
                    // The redirection is lifted before the key is closed and deleted. While it is
                    // active, Registry.CurrentUser would resolve inside the temporary key, and the
                    // delete would not find placesKeyName there.
                    NativeMethods.RegOverridePredefKey(NativeMethods.HKEY_CURRENT_USER, IntPtr.Zero);
                    placesKey.Close();
                    Registry.CurrentUser.DeleteSubKeyTree(placesKeyName, false);
                }
                Marshal.FreeCoTaskMem(ofn.lpstrFile);
                if (_customSectionSource != null)
                {
                    // Runs only when the hook attached a section. RootVisual is cleared before
                    // Dispose, and resetting the field lets the next ShowDialog start without a
                    // section source.
                    _customSectionSource.RootVisual = null;
                    _customSectionSource.Dispose();
                    _customSectionSource = null;
                }
            }
        }

        /// <summary>
        /// The dialog reads its places bar from the user's ComDlg32 policy; while it is shown, the
        /// current user's registry root is pointed at a key of its own holding the places.
        /// </summary>
        private RegistryKey OverridePlacesBar(string placesKeyName)
        {
            var placesKey = Registry.CurrentUser.CreateSubKey(placesKeyName);
            // The policy path is recreated under the temporary key, so once HKEY_CURRENT_USER
            // points at placesKey the dialog reads PlacesBar from it.
            using (var placesBar = placesKey.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Policies\ComDlg32\PlacesBar"))
            {
                for (int i = 0; i < _places.Length; i++)
                {
                    // An int is written as a DWORD and anything else as a string. A null entry is
                    // skipped but still uses its index, so an id, a null and a path become Place0
                    // and Place2.
                    if (_places[i] is int)
                    {
                        placesBar.SetValue("Place" + i, (int)_places[i], RegistryValueKind.DWord);
                    }
                    else if (_places[i] != null)
                    {
                        placesBar.SetValue("Place" + i, _places[i].ToString(), RegistryValueKind.String);
                    }
                }
            }
            // The override uses this key's handle, so placesKey stays open and is returned; it is
            // closed only after the override is lifted.
            NativeMethods.RegOverridePredefKey(NativeMethods.HKEY_CURRENT_USER, placesKey.Handle.DangerousGetHandle());
            return placesKey;
        }

        private IntPtr HookProc(IntPtr hdlg, uint msg, IntPtr wParam, IntPtr lParam)
        {
            if (msg == NativeMethods.WM_NOTIFY)
            {
                var header = (NativeMethods.NMHDR)Marshal.PtrToStructure(lParam, typeof(NativeMethods.NMHDR));
                if (header.code == NativeMethods.CDN_INITDONE)
                {
                    // For an Explorer-style hook, hdlg is a child dialog, and its parent is the
                    // dialog window that gets resized.
                    var dialog = NativeMethods.GetParent(hdlg);
                    AttachCustomSection(dialog);
                    SetViewMode(dialog);
                }
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Enlarges the dialog and places the custom section in the room gained.
        /// </summary>
        private void AttachCustomSection(IntPtr dialog)
        {
            if (CustomSection == null)
            {
                return;
            }

            NativeMethods.RECT clientRect;
            NativeMethods.RECT windowRect;
            // Both rectangles are read before resizing, because the old client right or bottom
            // edge is where the section is placed.
            NativeMethods.GetClientRect(dialog, out clientRect);
            NativeMethods.GetWindowRect(dialog, out windowRect);

            var parameters = new HwndSourceParameters("CustomSection")
            {
                ParentWindow = dialog,
                WindowStyle = NativeMethods.WS_CHILD | NativeMethods.WS_VISIBLE
            };
            // SizeToContent makes the source window take CustomSection's size once RootVisual is
            // set, so its rectangle gives the room to add.
            _customSectionSource = new HwndSource(parameters) { SizeToContent = SizeToContent.WidthAndHeight };
            _customSectionSource.RootVisual = CustomSection;

            NativeMethods.RECT sectionRect;
            NativeMethods.GetWindowRect(_customSectionSource.Handle, out sectionRect);
            int sectionWidth = sectionRect.Right - sectionRect.Left;
            int sectionHeight = sectionRect.Bottom - sectionRect.Top;
            int dialogWidth = windowRect.Right - windowRect.Left;
            int dialogHeight = windowRect.Bottom - windowRect.Top;

            // A 600×400 dialog with a 236×200 section grows to 600×600 at Bottom, with the section
            // at the old client bottom. Any other location gives 836×400, with the section at the
            // old client right edge.
            if (FileDlgStartLocation == AddonWindowLocation.Bottom)
            {
                NativeMethods.SetWindowPos(dialog, IntPtr.Zero, 0, 0, Math.Max(dialogWidth, sectionWidth), dialogHeight + sectionHeight,
                                           NativeMethods.SWP_NOMOVE | NativeMethods.SWP_NOZORDER);
                NativeMethods.SetWindowPos(_customSectionSource.Handle, IntPtr.Zero, 0, clientRect.Bottom, 0, 0,
                                           NativeMethods.SWP_NOSIZE | NativeMethods.SWP_NOZORDER);
            }
            else
            {
                NativeMethods.SetWindowPos(dialog, IntPtr.Zero, 0, 0, dialogWidth + sectionWidth, Math.Max(dialogHeight, sectionHeight),
                                           NativeMethods.SWP_NOMOVE | NativeMethods.SWP_NOZORDER);
                NativeMethods.SetWindowPos(_customSectionSource.Handle, IntPtr.Zero, clientRect.Right, 0, 0, 0,
                                           NativeMethods.SWP_NOSIZE | NativeMethods.SWP_NOZORDER);
            }
        }

        private void SetViewMode(IntPtr dialog)
        {
            // Default sends nothing. Otherwise the mode id goes to the SHELLDLL_DefView child as a
            // WM_COMMAND, and nothing changes if that child is not found.
            if (FileDlgDefaultViewMode == NativeMethods.FolderViewMode.Default)
            {
                return;
            }
            var shellView = NativeMethods.FindWindowEx(dialog, IntPtr.Zero, "SHELLDLL_DefView", null);
            if (shellView != IntPtr.Zero)
            {
                NativeMethods.SendMessage(shellView, NativeMethods.WM_COMMAND, new IntPtr((int)FileDlgDefaultViewMode), IntPtr.Zero);
            }
        }
    }
}
