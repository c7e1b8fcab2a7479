/*
 * Merges the items of a Windows Forms Menu into a native Win32 menu given by its handle, and
 * removes them again, by calling user32 menu functions through P/Invoke. MergeMenu walks the
 * source items from last to first and matches each visible item to a container entry by the start
 * of its text. It then either recurses into the matching submenu or copies the item's native info
 * and inserts it. UnmergeMenu walks the same items in order and finds each one in the container,
 * separators by command ID and other items by text. It recurses into a submenu whose contents
 * differ from the item's own menu, and otherwise removes the entry by position.
 */
namespace BriteMex.Kernel.Adapters.StandaloneAdapter
{
    using System;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Windows.Forms;

    internal static class MenuEx
    {
        /// <summary>
        /// Returns the position of the first item whose text begins with the given text, or -1 if
        /// none does. The culture-sensitive StartsWith means "File" also matches "File...", and
        /// empty text matches position 0 whenever the menu has items. Each item's text is read by
        /// position into a 256-character buffer.
        /// </summary>
        private static int FindMenuTextIndex(IntPtr hMenu, string text)
        {
            int count = NativeMethods.GetMenuItemCount(hMenu);

            for (int i = 0; i < count; i++)
            {
                StringBuilder stringBuilder = new StringBuilder(256);
                NativeMethods.GetMenuString(hMenu, (uint)i, stringBuilder, stringBuilder.Capacity, NativeMethods.MF_BYPOSITION);

                if (stringBuilder.ToString().StartsWith(text))
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Two menus count as equal when their item counts match and every item text of the first
        /// is a prefix of some item text in the second. Order and duplicates are not compared, so
        /// items "A","A" match "A","B".
        /// </summary>
        private static bool Equals(IntPtr hMenu1, IntPtr hMenu2)
        {
            int hMenu1Count = NativeMethods.GetMenuItemCount(hMenu1);
            int hMenu2Count = NativeMethods.GetMenuItemCount(hMenu2);

            if (hMenu1Count != hMenu2Count)
            {
                return false;
            }

            for (uint i = 0; i < hMenu1Count; i++)
            {
                StringBuilder stringBuilder = new StringBuilder(256);
                NativeMethods.GetMenuString(hMenu1, i, stringBuilder, stringBuilder.Capacity, NativeMethods.MF_BYPOSITION);

                if (FindMenuTextIndex(hMenu2, stringBuilder.ToString()) < 0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the position of the item whose command ID equals id, or -1 if there is none.
        /// </summary>
        private static int GetPosition(IntPtr hMenu, uint id)
        {
            int count = NativeMethods.GetMenuItemCount(hMenu);

            for (int i = 0; i < count; i++)
            {
                if (NativeMethods.GetMenuItemID(hMenu, i) == id)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Walking backwards while inserting at a fixed index keeps the source order. For A, B, C
        /// inserted at index 1, C goes in first, then B ahead of it, then A, which leaves A, B, C
        /// starting at index 1.
        /// </summary>
        public static void MergeMenu(IntPtr containerMenuHandle, Menu source)
        {
            for (int i = source.MenuItems.Count - 1; i >= 0; i--)
            {
                MenuItem menuItem = source.MenuItems[i];

                if (!menuItem.Visible)
                {
                    continue;
                }

                int hMenuIndex = FindMenuTextIndex(containerMenuHandle, menuItem.Text);
                IntPtr subMenuHandle;

                // A container entry with the same leading text is reused, and only its submenu is
                // merged further.
                if (hMenuIndex >= 0)
                {
                    subMenuHandle = NativeMethods.GetSubMenu(containerMenuHandle, hMenuIndex);
                }
                else
                {
                    // The mask requests state, ID, submenu, check bitmaps, type and item data. cch
                    // together with the 256-character dwTypeData buffer receives the item text.
                    NativeMethods.MENUITEMINFO mii = new NativeMethods.MENUITEMINFO 
                    { 
                        cbSize = (uint)Marshal.SizeOf(typeof(NativeMethods.MENUITEMINFO)),
                        cch = 256,
                        dwTypeData = new string('\0', 256),
                        fMask = NativeMethods.MenuItemInfoMask.MIIM_STATE |
                                NativeMethods.MenuItemInfoMask.MIIM_ID |
                                NativeMethods.MenuItemInfoMask.MIIM_SUBMENU |
                                NativeMethods.MenuItemInfoMask.MIIM_CHECKMARKS |
                                NativeMethods.MenuItemInfoMask.MIIM_TYPE |
                                NativeMethods.MenuItemInfoMask.MIIM_DATA
                    };

                    // Reads the item from the source's native menu by command ID (fByPosition is
                    // false), using MenuItem's internal MenuID.
                    if (!NativeMethods.GetMenuItemInfo(source.Handle, (uint)GetMenuID(menuItem), false, ref mii))
                    {
                        int lastError = Marshal.GetLastWin32Error();
                    }

                    // Items of a nested MenuItem go in at position 0. Items of a top-level Menu go
                    // in at position 1, after the container's first entry.
                    uint index = (uint)((source is MenuItem) ? 0 : 1);
                    if (!NativeMethods.InsertMenuItem(containerMenuHandle, index, true, ref mii))
                    {
                        int lastError = Marshal.GetLastWin32Error();
                    }

                    // The copied info carries the source's submenu handle, so the item is inserted
                    // together with its existing subitems and needs no recursion.
                    if (mii.hSubMenu != IntPtr.Zero)
                    {
                        // A submenu that has subitems is inserted.
                        continue;
                    }

                    // For a plain item, GetSubMenu on the new entry returns zero, so the recursion
                    // below is skipped.
                    subMenuHandle = NativeMethods.GetSubMenu(containerMenuHandle, (int)index);
                }

                if (subMenuHandle != IntPtr.Zero)
                {
                    MergeMenu(subMenuHandle, menuItem);
                }
            }
        }

        public static void UnmergeMenu(IntPtr containerMenuHandle, Menu source)
        {
            int count = source.MenuItems.Count;

            for (int i = 0; i < count; i++)
            {
                MenuItem menuItem = source.MenuItems[i];

                if (!menuItem.Visible)
                {
                    continue;
                }

                // Every separator has the text "-", so separators are told apart by command ID
                // instead of by text.
                int hMenuCurPosition = 
                    menuItem.Text == "-" ? 
                    GetPosition(containerMenuHandle, (uint)GetMenuID(menuItem)) : 
                    FindMenuTextIndex(containerMenuHandle, menuItem.Text);

                var subMenuHandle = NativeMethods.GetSubMenu(containerMenuHandle, hMenuCurPosition);

                bool hasSubMenu = subMenuHandle != IntPtr.Zero;
                // Compares the found container submenu with the item's own native menu by their
                // item texts.
                bool isSelfMenu = Equals(subMenuHandle, menuItem.Handle);

                // A container submenu with other contents is taken as one that already existed, so
                // only the item's children are removed from it. An entry with no submenu, or one
                // matching the item's own menu, is removed outright.
                if (hasSubMenu && !isSelfMenu)
                {
                    UnmergeMenu(subMenuHandle, menuItem);
                }
                else
                {
                    // RemoveMenu detaches the entry without destroying any submenu it holds, so
                    // the source keeps its native menu.
                    NativeMethods.RemoveMenu(containerMenuHandle, (uint)hMenuCurPosition, NativeMethods.MF_BYPOSITION);
                }
            }
        }

        private static int GetMenuID(MenuItem mi)
        {
            // Reads MenuItem's non-public instance property MenuID by reflection. This is the
            // command ID the native menu uses for the item.
            var prop = typeof(MenuItem).GetProperty("MenuID", BindingFlags.Instance | BindingFlags.NonPublic);
            return (int)prop.GetValue(mi, null);
        }

        private sealed class NativeMethods
        {
            internal const uint MF_BYPOSITION = 0x00000400;
            internal const uint MF_BYCOMMAND = 0x00000000;

            [DllImport("user32.dll")]
            internal static extern uint GetMenuItemID(IntPtr hMenu, int nPos);

            [DllImport("user32.dll")]
            internal static extern int GetMenuItemCount(IntPtr hMenu);

            [DllImport("user32.dll", CharSet = CharSet.Unicode)]
            internal static extern int GetMenuString(IntPtr hMenu, uint uIDItem, StringBuilder lpString, int nMaxCount, uint uFlag);

            [DllImport("user32.dll")]
            internal static extern IntPtr GetSubMenu(IntPtr hMenu, int nPos);

            [DllImport("user32.dll")]
            internal static extern bool RemoveMenu(IntPtr hMenu, uint uPosition, uint uFlags);

            /// <summary>
            /// Sequential Unicode layout matching the Win32 MENUITEMINFOW structure. cbSize must be
            /// set to its marshaled size before each call.
            /// </summary>
            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
            internal struct MENUITEMINFO
            {
                public uint cbSize;
                public MenuItemInfoMask fMask;
                public MenuItemType fType;
                public uint fState;
                public uint wID;
                public IntPtr hSubMenu;
                public IntPtr hbmpChecked;
                public IntPtr hbmpUnchecked;
                public IntPtr dwItemData;
                [MarshalAs(UnmanagedType.LPWStr)]
                public string dwTypeData;
                public uint cch;
                public IntPtr hbmpItem;
            }

            internal enum MenuItemType : uint
            {
                MFT_STRING = 0x00000000,
                MFT_BITMAP = 0x00000004,
                MFT_SEPARATOR = 0x00000800,
            }

            [Flags]
            internal enum MenuItemInfoMask : uint
            {
                MIIM_STATE = 0x00000001,
                MIIM_ID = 0x00000002,
                MIIM_SUBMENU = 0x00000004,
                MIIM_CHECKMARKS = 0x00000008,
                MIIM_TYPE = 0x00000010,
                MIIM_DATA = 0x00000020,
                MIIM_STRING = 0x00000040,
                MIIM_BITMAP = 0x00000080,
                MIIM_FTYPE = 0x00000100,
            }

            [DllImport("user32.dll", CharSet = CharSet.Unicode)]
            internal static extern bool InsertMenuItem(IntPtr hMenu, uint uItem, bool fByPosition, ref MENUITEMINFO lpmii);

            [DllImport("user32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
            internal static extern bool GetMenuItemInfo(IntPtr hMenu, uint uItem, bool fByPosition, ref MENUITEMINFO lpmii);

            private NativeMethods()
            {
            }
        }
    }
}
