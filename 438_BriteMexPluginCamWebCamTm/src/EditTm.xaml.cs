/*
 * Shows stored otoscopy pictures for editing. Left-ear and right-ear thumbnails go in two side
 * panels, and one picture is selected, shown large with its markers, and given an editable comment
 * box. The constructor lays out the panels and subscribes to data and option changes. Loading
 * starts the camera monitor and builds the pictures. The Active setter starts or stops monitoring,
 * and every rebuild runs through UpdateAllPictures. The selection is kept in the static
 * SelectedPictureControl and in DataHandler.SelectedId, so a rebuild can select the same picture
 * again. Camera events that end the live connection switch the program to LiveTm.
 */
namespace BriteMex.Plugin.Cam.WebCamTm
{
    #region

    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;

    using Common;
    using Diagnostics;
    using GuiTools;
    using Logic;
    using Logic.ControlPanel;
    using Logic.Configuration;
    using Utility;
    using DataHandler = Logic.DataHandler;
    using WebCamControls;
    using Drivers.OTOcamJalvetro;

    #endregion

    /// <summary>
    ///     Interaction logic for EditTm.xaml
    /// </summary>
    [PluginMeta(typeof(Resources), "EditTm", "EditTmDescription")]
    [System.Drawing.ToolboxBitmap(typeof(EditTm), "res.Picture_16x16.png")]
    public sealed partial class EditTm : WpfTmBase
    {
        #region Fields

        /// <summary>
        /// Supplies the ToolBar and Menu properties; its HelpAboutOTOcamVisible flag follows the
        /// camera's connection state.
        /// </summary>
        private readonly EditTmToolbarAndMenu editToolbarAndMenu;
        /// <summary>
        /// Set only after EditTm_Loaded has built the pictures, so activating the view before it
        /// loads leaves the first build to the Loaded handler.
        /// </summary>
        private bool isLoaded;
        /// <summary>
        /// Holds the left-ear thumbnails: it is passed as the left panel to ImagePresenter and
        /// searched second by GetPictureControlFrom. DisplayPanels sets its column.
        /// </summary>
        private readonly SidePanel bluePanel = new SidePanel
            {
                BorderThickness = new Thickness(5, 5, 5, 5), 
                BorderBrush = Brushes.Blue
            };
        /// <summary>
        /// Holds the right-ear thumbnails and is searched first by GetPictureControlFrom.
        /// </summary>
        private readonly SidePanel redPanel = new SidePanel
            {
                BorderThickness = new Thickness(5, 5, 5, 5), 
                BorderBrush = Brushes.Red
            };

        #endregion

        #region Static Fields

        /// <summary>
        /// Static, so it is shared by every EditTm; UpdateAllPictures sets it to null before each
        /// rebuild, and SelectedPictureState reads through it.
        /// </summary>
        internal static PictureControlSmall SelectedPictureControl;

        #endregion

        #region Constructors and Destructors

        public EditTm()
        {
            // Must run first, because DisplayPanels and the event hookups below use innerPanel and
            // commentBox from the markup.
            this.InitializeComponent();

            this.DisplayPanels();

            this.Loaded += this.EditTm_Loaded;
            
            // When the general view options change, the side panels are placed again in the new
            // left/right order.
            Config.Instance.GeneralViewOptions.OptionsChangedId += this.RedisplayPanels;

            this.editToolbarAndMenu = new EditTmToolbarAndMenu();

            // Rebuilds the thumbnails whenever the stored data changes; UpdateAllPictures does
            // nothing while the view is inactive.
            DataHandler.Instance.VideoOtoscopyDataChanged += CreatePicturesFromDataHandler;
            // Drops keyboard focus when the user tries to edit old data, so the comment box stops
            // taking typed text.
            DataHandler.Instance.UserTryingToEditOldData += Keyboard.ClearFocus;

            this.commentBox.TextChanged += this.commentBox_TextChanged;
            this.commentBox.CommentBoxGotFocus += this.commentBox_GotFocus;
            // Leaving the comment box, by focus or by mouse, commits its text; UpdateComments
            // stores it only when ShouldWeStoreComments finds a real manual change.
            this.commentBox.LostFocus += (sender, e) => this.UpdateComments(SelectedPictureState);
            this.commentBox.MouseLeave += (sender, e) => this.UpdateComments(SelectedPictureState);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Null when no thumbnail is selected; UpdateComments and the comment box handlers read the
        /// picture being edited through this.
        /// </summary>
        internal static PictureState SelectedPictureState
        {
            get
            {
                return SelectedPictureControl == null ? null : SelectedPictureControl.PictureState;
            }
        }

        /// <summary>
        /// The state of whatever the big control shows, which can be a hovered thumbnail rather
        /// than the selected one.
        /// </summary>
        private PictureState BigPictureState
        {
            get
            {
                return this.bigPictureControl == null ? null : this.bigPictureControl.PictureState;
            }
        }

        #endregion

        #region Public Methods and Operators

        public override object MeasurementSettings { get; set; }

        public override object ViewOptions { get; set; }

        /// <summary>
        /// Always reports Middle, and the setter ignores any value it is given.
        /// </summary>
        public override EarStates EarState
        {
            get
            {
                return EarStates.Middle;
            }

            set
            {
            }
        }

        public override bool IsControlPanelSupported
        {
            get
            {
                return false;
            }
        }

        public override EarStates ValidEarStates
        {
            get
            {
                return EarStates.Middle;
            }
        }

        public override bool Active
        {
            get
            {
                return base.Active;
            }

            set
            {
                base.Active = value;

                // Deactivating stops the monitor, drops the camera handler and empties both
                // panels, so no stale thumbnails stay alive.
                if (value == false)
                {
                    OTOcamMonitor.Instance.StopMonitor();
                    OTOcamMonitor.Instance.CameraEvent -= handleCameraEvent;

                    this.bluePanel.Clear();
                    this.redPanel.Clear();
                }
                else
                {
                    // The handler is attached before monitoring starts, so events raised once
                    // monitoring runs reach it.
                    OTOcamMonitor.Instance.CameraEvent += handleCameraEvent;
                    OTOcamMonitor.Instance.StartMonitor();
                    if (this.isLoaded)
                    {
                        CreatePicturesFromDataHandler();
                    }

                    // With no selection there is no comment to show, so the box is hidden.
                    if (SelectedPictureControl == null)
                    {
                        this.commentBox.Visibility = Visibility.Hidden;
                    }
                }
            }
        }

        private void OTOcamMonitor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            const string cConnectedPropertyName = "IsCamConnected";
            // Only a change of the connection property affects the Help About entry, so other
            // notifications are ignored.
            if (!e.PropertyName.Equals(cConnectedPropertyName))
            {
                return;
            }

            this.editToolbarAndMenu.HelpAboutOTOcamVisible = OTOcamMonitor.Instance.CamConnectionState ==
                                                             OTOcamConnectionState.Available;
        }

        void EditTm_Loaded(object sender, RoutedEventArgs e)
        {
            // The monitor is initialized before this view subscribes to it and reads its
            // connection state below.
            OTOcamMonitor.Instance.Init();
            OTOcamMonitor.Instance.PropertyChanged += this.OTOcamMonitor_PropertyChanged;

            this.CreatePicturesFromDataHandler();
            // Set after the first build, so later activations rebuild through the Active setter.
            this.isLoaded = true;

            this.editToolbarAndMenu.HelpAboutOTOcamVisible = OTOcamMonitor.Instance.CamConnectionState ==
                                                             OTOcamConnectionState.Available;
        }

        void RedisplayPanels(object sender, EventArgsId<ViewOptionsId> e)
        {
            // Both panels are removed first because DisplayPanels adds them again, and WPF rejects
            // adding an element that is already a child of the panel.
            this.innerPanel.Children.Remove(this.bluePanel);
            this.innerPanel.Children.Remove(this.redPanel);

            this.DisplayPanels();
        }

        void DisplayPanels()
        {
            HorizontalOrder horizontalOrder = Config.Instance.GeneralViewOptions.HorizontalOrder;
            // With RightToLeft the left-ear (blue) panel goes in column 0 and the right-ear (red)
            // panel in column 2; LeftToRight swaps them. Any other value throws.
            switch (horizontalOrder)
            {
                case HorizontalOrder.RightToLeft:
                    Grid.SetColumn(this.bluePanel, 0);
                    Grid.SetColumn(this.redPanel, 2);
                    break;
                case HorizontalOrder.LeftToRight:
                    Grid.SetColumn(this.bluePanel, 2);
                    Grid.SetColumn(this.redPanel, 0);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // Both panels span rows 0 and 1, so each fills the full height at its side.
            Grid.SetRow(this.bluePanel, 0);
            Grid.SetRowSpan(this.bluePanel, 2);
            Grid.SetRow(this.redPanel, 0);
            Grid.SetRowSpan(this.redPanel, 2);

            this.innerPanel.Children.Add(this.bluePanel);
            this.innerPanel.Children.Add(this.redPanel);

            // Both panels get the same name.
            this.bluePanel.Name = this.redPanel.Name = "Edit";
        }

        protected override void formView_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
        {
            // The form and the control panel both open the same EditTm help topic.
            HelpLogger.ShowHelp(this.ToString(), HelpNamespaceProvider.HelpNamespace, BriteMex.Plugin.Cam.Common.HelpInfo.EditTm, hlpevent);
        }

        protected override void controlPanel_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
        {
            HelpLogger.ShowHelp(this.ToString(), HelpNamespaceProvider.HelpNamespace, BriteMex.Plugin.Cam.Common.HelpInfo.EditTm, hlpevent);
        }

        public override System.Windows.Forms.ToolStrip ToolBar
        {
            get
            {
                return this.editToolbarAndMenu.Toolbar;
            }
        }

        public override System.Windows.Forms.Menu Menu
        {
            get
            {
                return this.editToolbarAndMenu.Menu;
            }
        }

        /// <summary>
        /// Each call builds new thumbnail controls from the data handler, and UpdateAllPictures
        /// replaces what the panels showed before.
        /// </summary>
        private void CreatePicturesFromDataHandler()
        {
            PictureControlSmall[] rightPictureControlsSoFar = GetXFromY.CreateRightPictureControlsFromDataHandler();
            PictureControlSmall[] leftPictureControlsSoFar = GetXFromY.CreateLeftPictureControlsFromDataHandler();

            UpdateAllPictures(leftPictureControlsSoFar, rightPictureControlsSoFar);
        }

        private void UpdateAllPictures(
            System.Collections.Generic.IEnumerable<PictureControlSmall> leftPictureControls, 
            System.Collections.Generic.IEnumerable<PictureControlSmall> rightPictureControls)
        {
            // Rebuilding is skipped while inactive; the Active setter rebuilds on activation.
            if (this.Active == false)
            {
                return;
            }

            // The old selection is dropped before the panels are refilled, because the old
            // thumbnail controls are being replaced.
            SelectedPictureControl = null;
            ImagePresenter.UpdateLeftAndRightPictures(leftPictureControls, rightPictureControls, this.bluePanel, this.redPanel);
            if (leftPictureControls != null)
            {
                foreach (PictureControlSmall leftPictureControl in leftPictureControls)
                {
                    // Every new thumbnail needs click, hover and context-menu handlers, since the
                    // controls are created fresh on each rebuild.
                    ListenForEvents(leftPictureControl);
                }
            }

            if (rightPictureControls != null)
            {
                foreach (PictureControlSmall rightPictureControl in rightPictureControls)
                {
                    ListenForEvents(rightPictureControl);
                }
            }

            PictureControlSmall selectedPictureControl = this.GetSelectedPictureControl(leftPictureControls, rightPictureControls);
            // MarkPictureForEdit shows the chosen picture large. PossiblyDeleteBigPicture then
            // clears the big view if the selected thumbnail has no image.
            this.MarkPictureForEdit(selectedPictureControl);
            this.PossiblyDeleteBigPicture();
        }

        PictureControlSmall GetSelectedPictureControl(
            System.Collections.Generic.IEnumerable<UIElement> leftPictureControls, 
            System.Collections.Generic.IEnumerable<UIElement> rightPictureControls)
        {
            // A default SelectedId means no picture has been chosen, so the newest one is taken;
            // otherwise the thumbnail with that id is looked up in the panels.
            if (DataHandler.SelectedId == default(DateTime))
            {
                return GetNewestPictureControl(leftPictureControls, rightPictureControls);
            }

            return this.GetPictureControlFrom(DataHandler.SelectedId);
        }

        private static PictureControlSmall GetNewestPictureControl(
            System.Collections.Generic.IEnumerable<UIElement> leftPictureControls, 
            System.Collections.Generic.IEnumerable<UIElement> rightPictureControls)
        {
            // Each element must be a PictureControlSmall, or Cast throws InvalidCastException
            // while the sequence is enumerated.
            return GetNewestPictureControl(
                leftPictureControls.Cast<PictureControlSmall>(), 
                rightPictureControls.Cast<PictureControlSmall>());
        }

        private static PictureControlSmall GetNewestPictureControl(
            System.Collections.Generic.IEnumerable<PictureControlSmall> leftPictureControls, 
            System.Collections.Generic.IEnumerable<PictureControlSmall> rightPictureControls)
        {
            // The newest picture is the one with the largest Id across both ears. For example, a
            // left picture with Id 10:00 and a right one with Id 10:05 gives the right one. It
            // returns null when both sequences are empty.
            return leftPictureControls.Concat(rightPictureControls).OrderByDescending(
                pictureControl => pictureControl.Id).FirstOrDefault();
        }

        private void ListenForEvents(PictureControlSmall pictureControl)
        {
            // Left and right clicks both select the picture for editing.
            pictureControl.MouseLeftButtonDown += this.HandleLeftOrRightClick;
            pictureControl.MouseRightButtonDown += this.HandleLeftOrRightClick;

            // Hovering previews a thumbnail in the big control; leaving returns to the selected
            // picture.
            pictureControl.MouseEnter += this.leftOrRightPictureControl_MouseEnter;
            pictureControl.MouseLeave += this.leftOrRightPictureControl_MouseLeave;

            pictureControl.ContextMenuEditClicked += this.PictureControlContextMenuEditClicked;
        }

        private void PictureControlContextMenuEditClicked(object sender, EventArgs e)
        {
            // Sender is cast with as, so a sender that is not a PictureControlSmall becomes null
            // and EditPicture ignores it.
            this.EditPicture(sender as PictureControlSmall);
        }

        private void EditPicture(PictureControlSmall pictureControl)
        {
            if (pictureControl != null)
            {
                this.MarkPictureForEdit(pictureControl);
            }
        }

        private void MarkPictureForEdit(PictureControlSmall pictureControl)
        {
            // The previous picture is unmarked first, so at most one picture state is flagged for
            // editing.
            UnmarkPictureForEdit();

            if (pictureControl == null)
            {
                DataHandler.SelectedId = default(DateTime);
                //error! Should not end up here!
                return;
            }

            // Assigned before the state check below, so the selection is already changed even when
            // that check returns early.
            SelectedPictureControl = pictureControl;

            PictureState pictureState = pictureControl.GetPictureStateFrom();
            if (pictureState == null)
            {
                DataHandler.SelectedId = default(DateTime);
                //error! Should not end up here!
                return;
            }

            // The flag makes MakePictureBig attach the marker-adding click handler. Storing the id
            // lets the next rebuild select this picture again.
            pictureState.IsMarkedForEdit = true;
            DataHandler.SelectedId = pictureState.Id;

            this.MakePictureBig(pictureControl);
        }

        private static void UnmarkPictureForEdit()
        {
            if (SelectedPictureState != null)
            {
                // Reads through the static selection, so the call must come before
                // SelectedPictureControl is replaced.
                SelectedPictureState.IsMarkedForEdit = false;
            }
        }

        private void leftOrRightPictureControl_MouseLeave(object sender, MouseEventArgs e)
        {
            this.commentBox.Visibility = Visibility.Visible;
            // Returns the big view from the hover preview to the selected picture;
            // PossiblyMakePictureBig does nothing if it already shows it.
            this.PossiblyMakePictureBig(SelectedPictureControl, this.bigPictureControl);
        }

        private void leftOrRightPictureControl_MouseEnter(object sender, MouseEventArgs e)
        {
            this.commentBox.Visibility = Visibility.Visible;
            // Safe to cast directly because ListenForEvents attaches this handler only to
            // PictureControlSmall instances.
            PictureControlSmall pictureControl = (PictureControlSmall)sender;
            this.PossiblyMakePictureBig(pictureControl, this.bigPictureControl);
        }

        private void bigPictureControlOrCommentBox_MouseEnter(object sender, MouseEventArgs e)
        {
            // The big view is cleared first if the selected thumbnail has no image, and then shows
            // the selected picture if it is showing another one.
            this.PossiblyDeleteBigPicture();
            Image imageBig = this.PossiblyMakePictureBig(SelectedPictureControl, this.bigPictureControl);
            if (imageBig != null)
            {
                // Removed first so it is not added on top of the one MakePictureBig may already
                // have added when the picture is marked for edit.
                imageBig.MouseLeftButtonDown -= PictureState.PossiblyAddMarker;
                imageBig.MouseLeftButtonDown += PictureState.PossiblyAddMarker;
            }
        }

        private void PossiblyDeleteBigPicture()
        {
            // Only a selected thumbnail without an image clears the big view; a thumbnail with an
            // image leaves it unchanged.
            Image image = SelectedPictureControl.GetImageFromPictureControl();
            if (image == null)
            {
                this.DeleteBigPicture();
            }
        }

        private void DeleteBigPicture()
        {
            OdsTrace.Instance.WriteVerbose("EditTm.DeleteBigPicture says hello");
            // Clearing both the picture and its state leaves BigPictureState null.
            this.bigPictureControl.Picture = null;
            this.bigPictureControl.PictureState = null;

            this.commentBox.Visibility = Visibility.Hidden;
            OdsTrace.Instance.WriteVerbose("EditTm.DeleteBigPicture says goodbye");
        }

        private Image PossiblyMakePictureBig(PictureControlSmall pictureControl, PictureControlBig oldBigPictureControl)
        {
            // A thumbnail with a null Tag is not shown large.
            if (pictureControl == null || pictureControl.Tag == null)
            {
                return null;
            }

            Image image = pictureControl.GetImageFromPictureControl();
            Image oldBigImage = oldBigPictureControl.Picture;
            // Skipped when the big control already shows this picture, so hovering over the same
            // thumbnail again does not rebuild the big image.
            if (ShouldWeMakeImageBig(image, oldBigImage) == false)
            {
                return null;
            }

            return this.MakePictureBig(pictureControl);
        }

        static bool ShouldWeMakeImageBig(Image image, Image oldBigImage)
        {
            // No image means nothing to show; no current big image means any image should be
            // shown. Otherwise the ids are compared. For example, ids 09:00 and 09:00 give false,
            // while 09:00 and 09:30 give true.
            if (image == null)
            {
                return false;
            }

            if (oldBigImage == null)
            {
                return true;
            }

            DateTime id = image.GetIdFrom();
            DateTime oldId = oldBigImage.GetIdFrom();

            return id != oldId;
        }
        
        private Image MakePictureBig(PictureControlSmall pictureControl)
        {
            Image image = pictureControl.GetImageFromPictureControl();
            if (image == null)
            {
                return null;
            }

            // A new Image shares the thumbnail's source, because a WPF element can have only one
            // visual parent and the thumbnail's Image stays in its panel.
            Image imageBig = new Image
                {
                    Source = image.Source,
                };
            
            this.bigPictureControl.Picture = imageBig;
            PictureState pictureState = pictureControl.GetPictureStateFrom();
            this.bigPictureControl.PictureState = pictureState;

            // Markers are drawn on the big copy, and the comment box is switched to this picture's
            // comments.
            pictureState.DrawMarkers(imageBig);
            this.UpdateComments(pictureState);

            // Only the picture marked for edit accepts new markers; a hovered preview of another
            // picture shows its markers without accepting new ones.
            if (pictureState.IsMarkedForEdit)
            {
                imageBig.MouseLeftButtonDown += PictureState.PossiblyAddMarker;
            }

            return imageBig;
        }

        private void UpdateComments(PictureState pictureState)
        {
            OdsTrace.Instance.WriteVerbose("EditTm.UpdateComments says hello");

            if (pictureState == null)
            {
                return;
            }

            // Pending edits of the selected picture are stored before the box is loaded with this
            // state's comments, so typed text is saved before it is replaced.
            if (ShouldWeStoreComments())
            {
                VideoOtoscopyDataImage image = SelectedPictureState.ToVideoOtoscopyDataImage();
                DataHandler.Instance.StoreImageOrChange(image, StringResources.UpdateComments);
            }

            // Text is read-only unless the big control shows the selected picture, so a hover
            // preview cannot be edited.
            bool isReadOnly = ShouldWeMakeCommentBoxReadonly(BigPictureState, SelectedPictureState);
            this.commentBox.SetComments(pictureState.Comments, isReadOnly);
        }

        private bool ShouldWeStoreComments()
        {
            // Nothing is stored when there is no selection, the box is read-only, or the text was
            // not typed by the user.
            if (SelectedPictureControl == null)
            {
                return false;
            }

            if (this.commentBox.IsReadOnly)
            {
                return false;
            }

            if (!this.commentBox.TextHasBeenChangedManually)
            {
                return false;
            }
            
            // Exactly one stored image must have a date equal to the selected id; Single throws
            // for zero or several matches.
            VideoOtoscopyDataImage image = DataHandler.Instance.QueryImages(
                voImage => voImage.Date == SelectedPictureState.Id).Single();

            // Two empty or null comments, or two equal ones, count as unchanged. For example,
            // stored "a" with box "a" gives false, while stored null with box "x" gives true.
            if (string.IsNullOrEmpty(image.Comment) && string.IsNullOrEmpty(this.commentBox.Text))
            {
                return false;
            }

            if (!string.IsNullOrEmpty(image.Comment) && !string.IsNullOrEmpty(this.commentBox.Text) && image.Comment.Equals(this.commentBox.Text))
            {
                return false;
            }

            return true;
        }

        private static bool ShouldWeMakeCommentBoxReadonly(
            PictureState bigPictureState, PictureState selectedPictureState)
        {
            // True when nothing is selected or the big control shows a different picture than the
            // selected one.
            return selectedPictureState == null || selectedPictureState.Id != bigPictureState.Id;
        }

        private void commentBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Each keystroke is written straight into the selected state, and UpdateComments later
            // saves that state to the data handler.
            SelectedPictureState.Comments = this.commentBox.Text;
        }

        private void commentBox_GotFocus(object sender, EventArgs e)
        {
            // Focus changes while a dialog is open, or after the user has already typed, are not
            // checked again.
            if (ImagePresenter.ShowingDialog)
            {
                return;
            }

            if (this.commentBox.TextHasBeenChangedManually)
            {
                return;
            }

            if (SelectedPictureState == null)
            {
                OdsTrace.Instance.WriteErrorAndFail("commentBox_GotFocus says: SelectedPictureState is null!");
            }

            // If this ear's data counts as old for editing, focus is taken from the comment box.
            if (DataHandler.CheckIfUserIsTryingToEditOldData(SelectedPictureState.RightOrLeft))
            {
                this.RemoveFocus();
            }
        }

        private void RemoveFocus()
        {
            // The blue panel is made focusable only for a moment so it can take focus, and focus
            // leaves the comment box.
            this.bluePanel.Focusable = true;
            this.bluePanel.Focus();
            this.bluePanel.Focusable = false;
        }

        private static void handleCameraEvent(object sender, CamEventArgs e)
        {
            // Camera events are ignored while a dialog is shown.
            if (ImagePresenter.ShowingDialog)
            {
                return;
            }

            switch (e.CamEvent)
            {
                case CamEvent.CamLeft:
                case CamEvent.UsbHidDeviceLost:
                case CamEvent.ConnectionLost:
                case CamEvent.SimulationRequestSucceded:
                case CamEvent.SimulationEnded:
                case CamEvent.UsbCamLikelyUsedByAnotherApplication:
                    // Losing the camera or starting or ending simulation switches to the live
                    // view. Vent and camera button events keep this view open, and any other event
                    // value throws.
                    MyKernelAccess.Instance.RequestTestmodalityChange(
                        typeof(LiveTm));
                    break;

                //Do not want EditTm to close in these cases: 
                case CamEvent.VentActivated:
                case CamEvent.VentDeactivated:
                // the camera buttons, which only the live view uses (the monitor raises them here too)
                case CamEvent.LeftButtonPressed:
                case CamEvent.RightButtonPressed:
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void HandleLeftOrRightClick(object sender, MouseButtonEventArgs e)
        {
            this.EditPicture(sender as PictureControlSmall);
        }

        public override void KeyDown(ref ExtKeyEventArgs e)
        {
            // Logs the key and its modifiers and then leaves handling to the base class.
            OdsTrace.Instance.WriteVerbose(string.Concat("KeyDown (EditTm):", e.KeyCode, e.Shift ? "+Shift" : "", e.Alt ? "+Alt" : "", e.Control ? "+Ctrl" : "", e.ExtendedKey ? "+Ext" : ""));

            base.KeyDown(ref e);
        }

        private PictureControlSmall GetPictureControlFrom(DateTime id)
        {
            // The right-ear panel is searched first and the left-ear panel second. Empty panels
            // are skipped, and the result is null when no thumbnail has the id.
            PictureControlSmall rightOne = this.redPanel.Count == 0
                ? null
                : this.redPanel.SmallPictureControls.FirstOrDefault(
                    pictureControl => pictureControl.GetIdFrom() == id);

            if (rightOne != null)
            {
                return rightOne;
            }

            if (this.bluePanel.Count == 0)
            {
                return null;
            }

            return this.bluePanel.SmallPictureControls.FirstOrDefault(
                pictureControl => pictureControl.GetIdFrom() == id);
        }

        #endregion

    }
}
