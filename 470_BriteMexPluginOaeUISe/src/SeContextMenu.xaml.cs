/*
 * Lets the user edit one SE measure button's title, stop criteria and copy-to setting, and reports
 * each edit as an event that carries the button's index. The host points the menu at a button
 * through MeasureButtonIndex. It pushes the current values in through the UpdateSelected methods,
 * which both store them and fill the dialogs. Edits are reported when a submenu closes, or, for
 * copy-to, when CopyToMenuItem reports a change. The host then decides what to apply; the menu
 * never writes the options itself.
 */
using BriteMex.Plugin.Oae.Common.OaeConfiguration;
using BriteMex.Plugin.Oae.UI.UiCommon;
using System;
using System.Windows;
using System.Windows.Controls;
using TeStopCriteriaChangedEventArgs = BriteMex.Plugin.Oae.UI.Te.TeStopCriteriaChangedEventArgs;

namespace BriteMex.Plugin.Oae.UI.Se
{
    /// <summary>
    /// Context menu of the SE measure buttons: button title, stop criteria (accepted sweeps,
    /// timeout) and copy of the settings to other buttons. The SE counterpart of TeContextMenu,
    /// without level and acceptance criteria, which the SE buttons do not have.
    /// </summary>
    public partial class SeContextMenu : ContextMenu
    {
        /// <summary>
        /// Raised with the dialog's title every time the title submenu closes, even if the title is
        /// unchanged.
        /// </summary>
        public event EventHandler<TitleChangedEventArgs> TitleChanged;

        /// <summary>
        /// Uses the TE args type, with the index, sweeps, timeout, timeout flag and the dialog's
        /// Validated flag.
        /// </summary>
        public event EventHandler<TeStopCriteriaChangedEventArgs> StopCriteriaChanged;

        public event EventHandler<EnableChangedEventArgs> UseCopyToChanged;

        /// <summary>
        /// Stamped into every raised event, so it must be set before the menu opens for a button.
        /// </summary>
        private int measureButtonIndex;
        /// <summary>
        /// Last values the host supplied; the dialog is reset to them each time the stop-criteria
        /// submenu opens.
        /// </summary>
        private int acceptedSweeps;
        private int timeout;
        private bool timeoutEnabled;
        /// <summary>
        /// Stored but not read by this class.
        /// </summary>
        private SeMeasurementOptions seMeasurementOptions;

        public SeContextMenu(SeMeasurementOptions seMeasurementOptions)
            : base()
        {
            this.InitializeComponent();
            this.seMeasurementOptions = seMeasurementOptions;
            // The following is necessary for the style of the context menus to work as expected.
            this.Style = new Style(GetType(), FindResource(typeof(ContextMenu)) as Style);
            // The copy-to item reports its own setting change; the handler adds the button index
            // and forwards it.
            CopyToMenuItem.UseCopyToSettingChanged += new EventHandler<EventArgs<bool>>(CopyToMenuItem_UseCopyToSettingChanged);
        }

        public int MeasureButtonIndex
        {
            get { return measureButtonIndex; }
            set { measureButtonIndex = value; }
        }

        /// <summary>
        /// Fills only the dialog; no event is raised and no field is kept for the title.
        /// </summary>
        public void UpdateSelectedButtonTitle(string title)
        {
            this.buttonTitleMenuDialog.ButtonTitle = title;
        }

        /// <summary>
        /// Stored as well as shown, so that reopening the submenu discards unsaved edits and
        /// returns to this value.
        /// </summary>
        public void UpdateSelectedAcceptedSweeps(int sweeps)
        {
            this.acceptedSweeps = sweeps;
            this.stopCriteriaMenuItemDialog.AcceptedSweeps = sweeps;
        }

        public void UpdateSelectedTimeout(int timeout)
        {
            this.timeout = timeout;
            this.stopCriteriaMenuItemDialog.Timeout = timeout;
        }

        public void UpdateSelectedTimeoutEnabled(bool timeoutEnabled)
        {
            this.timeoutEnabled = timeoutEnabled;
            this.stopCriteriaMenuItemDialog.TimeoutEnabled = timeoutEnabled;
        }

        private void OnTitleChanged(string title)
        {
            if (TitleChanged != null)
            {
                TitleChanged(this, new TitleChangedEventArgs(MeasureButtonIndex, title));
            }
        }

        private void changeTitleMenuItem_changeTitle(object sender, EventArgs e)
        {
            OnTitleChanged(this.buttonTitleMenuDialog.ButtonTitle);
        }

        private void changeTitleMenuItem_SubmenuClosed(object sender, RoutedEventArgs e)
        {
            // SubmenuClosed bubbles up from nested items, so the source name filters out closings
            // of other submenus.
            if (((MenuItem)e.OriginalSource).Name == this.changeTitleMenuItem.Name)
            {
                this.OnTitleChanged(this.buttonTitleMenuDialog.ButtonTitle);
                // Marking the event handled stops it from travelling further up the menu tree.
                e.Handled = true;
            }
        }

        private void StopCriteriaMenuItem_SubmenuOpened(object sender, RoutedEventArgs e)
        {
            // Resets the dialog to the last values the host supplied.
            if (((MenuItem)e.OriginalSource).Name == this.stopCriteriaMenuItem.Name)
            {
                this.stopCriteriaMenuItemDialog.RefreshValues(acceptedSweeps, timeout, timeoutEnabled);
            }
        }

        /// <summary>
        /// Raised on every close, valid or not; listeners must check the Validated flag before
        /// applying the values.
        /// </summary>
        private void StopCriteriaMenuItem_SubmenuClosed(object sender, RoutedEventArgs e)
        {
            if (((MenuItem)e.OriginalSource).Name == this.stopCriteriaMenuItem.Name)
            {
                if (StopCriteriaChanged != null)
                {
                    StopCriteriaChanged(this, new TeStopCriteriaChangedEventArgs(MeasureButtonIndex,
                        this.stopCriteriaMenuItemDialog.AcceptedSweeps,
                        this.stopCriteriaMenuItemDialog.Timeout,
                        this.stopCriteriaMenuItemDialog.TimeoutEnabled,
                        this.stopCriteriaMenuItemDialog.Validated));
                }
                e.Handled = true;
            }
        }

        private void CopyToMenuItem_UseCopyToSettingChanged(object sender, EventArgs<bool> e)
        {
            if (UseCopyToChanged != null)
            {
                // Uses the stored field; this is the same value that MeasureButtonIndex returns.
                UseCopyToChanged(this, new EnableChangedEventArgs(measureButtonIndex, e.Value));
            }
        }

        private void CopyToMenuItem_SubmenuClosed(object sender, RoutedEventArgs e)
        {
            // The copy-to submenu's open and close events stop here, so they do not bubble to
            // handlers higher up.
            e.Handled = true;
        }

        private void CopyToMenuItem_SubmenuOpened(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
        }
    }
}
