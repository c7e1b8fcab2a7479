using System;
using System.Windows.Forms;
using BriteMex.LowLevelUtility;
using BriteMex.Drivers.OTOcamJalvetro;
using BriteMex.Plugin.Cam.Logic;

namespace BriteMex.Plugin.Cam.WebCamTm
{
    /// <summary>
    /// Toolbar and menu the video otoscopy views share: new pictures, delete all pictures, and
    /// an about entry for a connected OTOcam.
    /// </summary>
    public abstract class CamToolbarAndMenu
    {
        private static readonly object subscribeLock = new object();
        private static bool noEditingMessageSubscribed;

        private readonly ToolStrip toolbar = new ToolStrip();
        private readonly MenuItem camMenu = new MenuItem(StringResources.OTOcamMenu);
        private readonly MenuItem aboutItem;

        protected CamToolbarAndMenu()
        {
            Menu = new MainMenu(new[] {camMenu});
            aboutItem = new MenuItem(StringResources.AboutOTOcam, (sender, e) => ShowAbout()) {Visible = false};

            // Trying to change old pictures is answered with a message, once for all views.
            lock (subscribeLock)
            {
                if (!noEditingMessageSubscribed)
                {
                    DataHandler.Instance.UserTryingToEditOldData += ImagePresenter.ShowNoEditingMessageBox;
                    noEditingMessageSubscribed = true;
                }
            }
        }

        public ToolStrip Toolbar
        {
            get { return toolbar; }
        }

        public Menu Menu { get; private set; }

        public bool HelpAboutOTOcamVisible
        {
            get { return aboutItem.Visible; }
            set { aboutItem.Visible = value; }
        }

        /// <summary>Adds a toolbar button and the same entry to the menu.</summary>
        protected ToolStripButton AddCommand(string text, System.Action command)
        {
            var button = new ToolStripButton(text) {DisplayStyle = ToolStripItemDisplayStyle.Text};
            button.Click += (sender, e) => command();
            toolbar.Items.Add(button);
            camMenu.MenuItems.Add(new MenuItem(text, (sender, e) => command()));
            return button;
        }

        /// <summary>The commands both views have, after the view's own.</summary>
        protected void AddCommonCommands()
        {
            toolbar.Items.Add(new ToolStripSeparator());
            camMenu.MenuItems.Add(new MenuItem("-"));
            AddCommand(StringResources.NewPictures, NewPictures);
            AddCommand(StringResources.DeleteAllPictures, () => DataHandler.Instance.DeleteAllImages());
            camMenu.MenuItems.Add(aboutItem);
        }

        /// <summary>
        /// New pictures for both ears: empty (yes) or from the current pictures (no).
        /// </summary>
        private static void NewPictures()
        {
            switch (ImagePresenter.GetUserFeedback_NewAction())
            {
                case YesNoCancel.Yes:
                    DataHandler.Instance.CreateNewAction(EarStates.LR);
                    break;
                case YesNoCancel.No:
                    DataHandler.Instance.CreateNewBasedOnExisting(EarStates.LR);
                    break;
            }
        }

        private static void ShowAbout()
        {
            MessageBox.Show(string.Format(StringResources.CameraState, OTOcamMonitor.Instance.CamConnectionState),
                            StringResources.AboutOTOcam);
        }
    }

    /// <summary>
    /// Toolbar and menu of the live view: capture left or right, freeze and full screen.
    /// </summary>
    public sealed class LiveTmToolbarAndMenu : CamToolbarAndMenu
    {
        private readonly ToolStripButton freezeButton;

        public LiveTmToolbarAndMenu()
        {
            AddCommand(StringResources.CaptureLeft, () => OnCaptureRequested(EarStates.Left));
            AddCommand(StringResources.CaptureRight, () => OnCaptureRequested(EarStates.Right));
            freezeButton = AddCommand(StringResources.Freeze, () =>
                {
                    if (ToggleFreezeRequested != null)
                        ToggleFreezeRequested();
                });
            AddCommand(StringResources.FullScreen, () =>
                {
                    if (ToggleFullScreenRequested != null)
                        ToggleFullScreenRequested();
                });
            AddCommonCommands();
        }

        public event Action<EarStates> CaptureRequested;
        public event System.Action ToggleFreezeRequested;
        public event System.Action ToggleFullScreenRequested;

        /// <summary>Shows the freeze button pressed while the picture is frozen.</summary>
        public void CheckFreezeButton(bool frozen)
        {
            freezeButton.Checked = frozen;
        }

        private void OnCaptureRequested(EarStates side)
        {
            if (CaptureRequested != null)
                CaptureRequested(side);
        }
    }
}

namespace BriteMex.Plugin.Cam.Logic.ControlPanel
{
    using BriteMex.Plugin.Cam.WebCamTm;

    /// <summary>
    /// Toolbar and menu of the edit view: the commands both views share.
    /// </summary>
    public sealed class EditTmToolbarAndMenu : CamToolbarAndMenu
    {
        public EditTmToolbarAndMenu()
        {
            AddCommonCommands();
        }
    }
}
