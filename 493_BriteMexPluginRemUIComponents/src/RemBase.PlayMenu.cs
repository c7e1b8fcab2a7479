/*
 * Keeps one Measurement-menu item per measure button, created the first time that button appears
 * and retitled on every update, each click raising remMnuMeasurementStartEvent with its button.
 * The first update also appends a CD drive submenu listing the optical drives present at that
 * moment. Enablement is then set per button from a state map, or switched off for all items at
 * once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf;

namespace BriteMex.Plugin.Rem.UI.Components
{
    /// <summary>
    /// The Measurement menu's play items (one per measure button of the modality, titled as the
    /// button; each starts its measurement) and CD-drive choice, whose events the REM process binds by name.
    /// </summary>
    public abstract partial class RemBase
    {
        public event EventHandler<Plugin.EventArgs<MeasureButton>> remMnuMeasurementStartEvent;
        public event EventHandler<Plugin.EventArgs<char>> remMnuMeasurementCdDriveEvent;
        private readonly Dictionary<MeasureButton, MenuItem> playButtonMenuItems = new Dictionary<MeasureButton, MenuItem>();
        private MenuItem remMnuMeasurementCdDrive;

        public void UpdatePlayButtonMenuItemsTitle(Dictionary<MeasureButton, IButtonConfig> buttons)
        {
            foreach (var button in buttons)
            {
                // New items are inserted at the current item count, so play items stay at the top
                // of the Measurement menu in the order their buttons first arrived; with two items
                // present, a third goes at index 2.
                if (!playButtonMenuItems.TryGetValue(button.Key, out MenuItem item))
                {
                    MeasureButton key = button.Key;
                    item = new MenuItem();
                    item.Click += (s, e) => remMnuMeasurementStartEvent?.Invoke(this, new Plugin.EventArgs<MeasureButton>(key));
                    mergeMenu.remMnuMeasurement.MenuItems.Add(playButtonMenuItems.Count, item);
                    playButtonMenuItems[key] = item;
                }
                item.Text = button.Value.Title;
            }
            // Built once; drives that appear later are not added by further calls.
            if (remMnuMeasurementCdDrive == null)
            {
                remMnuMeasurementCdDrive = new MenuItem("CD drive");
                foreach (DriveInfo drive in DriveInfo.GetDrives())
                {
                    if (drive.DriveType != DriveType.CDRom) continue;
                    // Only the first character of the drive name is sent, so "D:\" is reported as
                    // 'D'.
                    char letter = drive.Name[0];
                    remMnuMeasurementCdDrive.MenuItems.Add(new MenuItem(drive.Name, (s, e) => remMnuMeasurementCdDriveEvent?.Invoke(this, new Plugin.EventArgs<char>(letter))));
                }
                mergeMenu.remMnuMeasurement.MenuItems.Add(remMnuMeasurementCdDrive);
            }
        }

        public void UpdatePlayButtonMenuItemsState(Dictionary<MeasureButton, bool> buttonState)
        {
            foreach (var state in buttonState)
            {
                // A state for a button that has no item yet is skipped rather than creating one.
                if (playButtonMenuItems.TryGetValue(state.Key, out MenuItem item)) item.Enabled = state.Value;
            }
        }

        public void DisablePlayButtonMenuItems()
        {
            foreach (MenuItem item in playButtonMenuItems.Values) item.Enabled = false;
        }
    }
}
