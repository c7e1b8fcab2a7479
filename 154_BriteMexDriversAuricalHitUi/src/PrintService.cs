/*
 * Reads and writes print page-setup values (header, footer and four margins) as named values under
 * a fixed subkey of the current user's registry hive. PrintMemento captures or restores all six as
 * a group. Each property access opens the subkey, reads or writes one value and closes it again,
 * so nothing is cached between calls. A caller can take a memento, change values for a print, and
 * later pass that memento to SetMemento to put the earlier values back.
 */
using System.Windows;
using Microsoft.Win32;

namespace BriteMex.Drivers.AuricalHit.Ui {
    internal class PrintService {
        /// <summary>
        /// Path relative to HKEY_CURRENT_USER, shared by both registry helpers.
        /// </summary>
        private readonly string rootKey = @"Software\Microsoft\Internet Explorer\PageSetup";

        internal string Footer {
            get { return GetRegistryKey("footer").ToString(); }
            set { SetRegistryKey("footer", value); }
        }

        internal string Header {
            get { return GetRegistryKey("header").ToString(); }
            set { SetRegistryKey("header", value); }
        }

        internal string MarginBottom {
            get { return GetRegistryKey("margin_bottom").ToString(); }
            set { SetRegistryKey("margin_bottom", value); }
        }

        internal string MarginLeft {
            get { return GetRegistryKey("margin_left").ToString(); }
            set { SetRegistryKey("margin_left", value); }
        }

        internal string MarginRight {
            get { return GetRegistryKey("margin_right").ToString(); }
            set { SetRegistryKey("margin_right", value); }
        }

        internal string MarginTop {
            get { return GetRegistryKey("margin_top").ToString(); }
            set { SetRegistryKey("margin_top", value); }
        }

        /// <summary>
        /// Snapshots all six values, and GetRegistryKey turns missing ones into empty strings.
        /// </summary>
        internal PrintMemento CreateMemento() {
            return new PrintMemento {
                Footer = Footer,
                Header = Header,
                MarginBottom = MarginBottom,
                MarginLeft = MarginLeft,
                MarginRight = MarginRight,
                MarginTop = MarginTop
            };
        }

        /// <summary>
        /// Writes the values back one at a time, with one registry open per property. If the subkey
        /// is absent, every write silently does nothing.
        /// </summary>
        internal void SetMemento(PrintMemento memento) {
            Footer = memento.Footer;
            Header = memento.Header;
            MarginBottom = memento.MarginBottom;
            MarginLeft = memento.MarginLeft;
            MarginRight = memento.MarginRight;
            MarginTop = memento.MarginTop;
        }

        /// <summary>
        /// Opens the subkey for writing. If it does not exist, nothing is written and no key is
        /// created.
        /// </summary>
        private void SetRegistryKey(string key, object val) {
            var cuKey = Registry.CurrentUser.OpenSubKey(rootKey, true);
            if (null != cuKey) {
                cuKey.SetValue(key, val);
                cuKey.Close();
            }
        }

        /// <summary>
        /// Returns the stored value, or an empty string when the subkey or the named value is
        /// absent, so the property getters' ToString never receives null.
        /// </summary>
        private object GetRegistryKey(string key) {
            object obj = null;
            var cuKey = Registry.CurrentUser.OpenSubKey(rootKey, true);
            if (null != cuKey) {
                obj = cuKey.GetValue(key);
                cuKey.Close();
            }
            else {
                return "";
            }
            if (obj == null) {
                return "";
            }
            return obj;
        }
    }
}
