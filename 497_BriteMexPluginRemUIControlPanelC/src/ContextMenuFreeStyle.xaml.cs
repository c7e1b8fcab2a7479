/*
 * Drives a WPF context menu for one measure button, letting the user pick a button function
 * (internal signal, MPO, snapshot, audio CD, live, recording), signal types, routing, levels,
 * duration, title and copy-to targets. Callers push state in through the Update and Add methods,
 * which rebuild or re-check menu items. User clicks come back through the XAML-wired handlers,
 * which read the clicked item's Tag and raise events or call base-class notifiers. Each function's
 * menu item and its radio-button icon share one ItemConfig, so either control resolves to the same
 * function and checked state. The favourite-signal list and CD-track list are built at run time,
 * while routing and secondary-signal items are only re-checked or re-shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.UI.ComponentTools;
using BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf.Resources;
using MenuItemWithRadioButton = BriteMex.Plugin.Oae.UI.UiCommon.MenuItemWithRadioButton;
using ButtonFunction = BriteMex.Plugin.Rem.Data.Configuration.ButtonFunction;

namespace BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf
{
    using Visibility = System.Windows.Visibility;
    public partial class ContextMenuFreeStyle : REMBaseContextMenu
    {
        /// <summary>
        /// Five visibility dependency properties follow, each defaulting to Visible; because the
        /// menu is its own DataContext, XAML bindings on these names can hide items at run time.
        /// </summary>
        public static readonly DependencyProperty MPOMenuItemVisibilityProperty =
            DependencyProperty.Register("MPOMenuItemVisibility", typeof(Visibility), typeof(ContextMenuFreeStyle),
                new UIPropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty RoutingMenuItemVisibilityProperty =
            DependencyProperty.Register("RoutingMenuItemVisibility", typeof(Visibility), typeof(ContextMenuFreeStyle),
                new UIPropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty ChangeTitleMenuItemVisibilityProperty =
            DependencyProperty.Register("ChangeTitleMenuItemVisibility", typeof(Visibility), typeof(ContextMenuFreeStyle),
                new UIPropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty SnapshotMenuItemVisibilityProperty =
            DependencyProperty.Register("SnapshotMenuItemVisibility", typeof(Visibility), typeof(ContextMenuFreeStyle),
                new UIPropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty CopySettingsMenuItemVisibilityProperty =
            DependencyProperty.Register("CopySettingsMenuItemVisibility", typeof(Visibility), typeof(ContextMenuFreeStyle),
                new UIPropertyMetadata(Visibility.Visible));

        /// <summary>
        /// Wrappers over the dependency properties, so values set from code and from bindings share
        /// the same stored value.
        /// </summary>
        public Visibility MPOMenuItemVisibility
        {
            get { return (Visibility)GetValue(MPOMenuItemVisibilityProperty); }
            set { SetValue(MPOMenuItemVisibilityProperty, value); }
        }

        public Visibility RoutingMenuItemVisibility
        {
            get { return (Visibility)GetValue(RoutingMenuItemVisibilityProperty); }
            set { SetValue(RoutingMenuItemVisibilityProperty, value); }
        }

        public Visibility ChangeTitleMenuItemVisibility
        {
            get { return (Visibility)GetValue(ChangeTitleMenuItemVisibilityProperty); }
            set { SetValue(ChangeTitleMenuItemVisibilityProperty, value); }
        }

        public Visibility SnapshotMenuItemVisibility
        {
            get { return (Visibility)GetValue(SnapshotMenuItemVisibilityProperty); }
            set { SetValue(SnapshotMenuItemVisibilityProperty, value); }
        }

        public Visibility CopySettingsMenuItemVisibility
        {
            get { return (Visibility)GetValue(CopySettingsMenuItemVisibilityProperty); }
            set { SetValue(CopySettingsMenuItemVisibilityProperty, value); }
        }

        /// <summary>
        /// Read by Init to show or collapse the snapshot item; the parameterless constructor leaves
        /// it true and never calls Init.
        /// </summary>
        private bool includeSnapShot = true;

        /// <summary>
        /// Created lazily by EnsureAllSignalsToolStripMenuItems and stays null until the first
        /// favourite signal type is added while the XAML signal-type item is still in the
        /// favourites list.
        /// </summary>
        private MenuItemWithRadioButton allSignalsToolStripMenuItem = null;
        public event EventHandler<CdTrackChangedEventArgs> CdTrackChanged;
        public event EventHandler<ButtonValueChangedEventArgs<bool>> UseSecondarySignalChanged;
        public event EventHandler<SignalTypeChangedEventArgs> SecondarySignalTypeChanged;
        public event EventHandler<LevelChangedEventArgs> SecondaryRelativeLevelChanged;
        /// <summary>
        /// Carries the menu's own routing value, not the Routing type passed to UpdateRouting;
        /// listeners must map it back.
        /// </summary>
        internal event EventHandler<ButtonValueChangedEventArgs<InternalMenuRouting>> RoutingChanged;

        /// <summary>
        /// The names must equal the Tag strings of the routing radio buttons, since UpdateRouting
        /// compares by ToString and contextMenu_OnRoutingChanged parses with Enum.TryParse. Front
        /// and Rear are single routes; the other four pair two outputs and are shown only when
        /// secondary routing is enabled.
        /// </summary>
        internal enum InternalMenuRouting {
            Front,
            Rear,
            FrontRear,
            RearFront,
            FrontFront,
            RearRear
        }

        public ContextMenuFreeStyle() : base() {
            InitializeMenu();
        }

        /// <summary>
        /// Must run before any named XAML item is used, since InitializeComponent creates them.
        /// Each menu item and its radio icon get the same ItemConfig instance, so a click on either
        /// yields the same ButtonFunction and a change to IsChecked is seen through both.
        /// </summary>
        private void InitializeMenu() {
            InitializeComponent();
            var internalConfiguration = new ItemConfig("", true, true)			 { ButtonFunction = ButtonFunction.RemInternal, HeaderContent = StringResource.InternalSignal };
            var mpoConfiguration = new ItemConfig("", true, false) 				 { ButtonFunction = ButtonFunction.Mpo, HeaderContent = StringResource.MPO };
            // The change-title item uses a different ItemConfig constructor and has no radio icon,
            // so it is not a selectable function.
            var changeTitleConfiguration = new ItemConfig("", StringResource.ChangeTitle, false, false, true, null);
            var snapShotConfiguration = new ItemConfig("", true, false) 		 { ButtonFunction = ButtonFunction.SnapShot, HeaderContent = StringResource.SnapShot };
            var cdConfiguration  = new ItemConfig("", true, false) 				 { ButtonFunction = ButtonFunction.AudioCD, HeaderContent = StringResource.AudioCD };
            var liveConfiguration = new ItemConfig("", true, false)         	 { ButtonFunction = ButtonFunction.Live, HeaderContent = StringResource.Live };
            var recordingConfiguration = new ItemConfig("", true, false)		 { ButtonFunction = ButtonFunction.Recording, HeaderContent = StringResource.Recording };

            internalSignalMenuItem.Tag = internalConfiguration;
            internaSignalRadioButton.Tag = internalConfiguration;

            mpoMenuItem.Tag = mpoConfiguration;
            mpoRadioButton.Tag = mpoConfiguration;

            changeTitleMenuItem.Tag = changeTitleConfiguration;

            snapShotMenuItem.Tag = snapShotConfiguration;
            snapShotRadioButton.Tag = snapShotConfiguration;

            audioCDMenuItem.Tag = cdConfiguration;
            audioCDRadioButton.Tag = cdConfiguration;

            liveMenuItem.Tag = liveConfiguration;
            liveRadioButton.Tag = liveConfiguration;

            recordingMenuItem.Tag = recordingConfiguration;
            recordingRadioButton.Tag = recordingConfiguration;

            // The count is set before the copy-settings items are added, the order the copy-to
            // item is driven in here.
            copyToMenuItem.CountButtonConfigurations = 6;
            copyToMenuItem.AddCopySettingsToButtonItems();
            copyToMenuItem.UseCopyToSettingChanged += copyToMenuItem_UseCopyToSettingChanged;
            this.DataContext = this; // Lets the menu items bind to the visibility properties
        }

        /// <summary>
        /// includeMPO and includeChangeTitle go to the base class; includeSnapShot is stored before
        /// InitializeMenu and Init because Init reads it.
        /// </summary>
        public ContextMenuFreeStyle(bool includeMPO, bool includeSnapShot, bool includeChangeTitle) :
            base(includeMPO, includeChangeTitle)
        {
            this.includeSnapShot = includeSnapShot;
            InitializeMenu();
            Init();
        }

        private void Init()
        {
            if (includeSnapShot)
            {
                snapShotMenuItem.Visibility = Visibility.Visible;
            }
            else
            {
                snapShotMenuItem.Visibility = Visibility.Collapsed;
            }
        }

        #region Public Methods

        /// <summary>
        /// The index is matched against each CD-track item's ItemConfig.Tag, which holds the int
        /// key given to AddCdTrack; for example 3 checks the item added with key 3 and unchecks the
        /// rest.
        /// </summary>
        public void UpdateSelectedTrack(int trackIndx)
        {
            SetSelectedCdTrack(trackIndx);
        }
        private void SetSelectedCdTrack(int trackIndx)
        {
            UpdateCheckedProperty(trackIndx, audioCDMenuItem);
        }

        /// <summary>
        /// The item's own IsChecked is cleared; the selection shows through the ItemConfig flag and
        /// the radio icon, when the icon is a RadioButton.
        /// </summary>
        private static void SetChekedMenuItem(MenuItem mitem, ItemConfig ic, bool isChecked)
        {
            ic.IsChecked = isChecked;
            mitem.IsChecked = false;

            if (mitem.Icon is RadioButton) {
                ((RadioButton)mitem.Icon).IsChecked = isChecked;
            }
        }

        #region Favorit Sigal Types 
        /// <summary>
        /// Forwards to UpdateFavoritSignalType; the key becomes the item's tag and is the value
        /// reported when that item is picked. An empty or null key adds no entry but still rebuilds
        /// the all-signal-types entry.
        /// </summary>
        public void AddFavoritSignalType(string signalType, string key, bool isCustom)
        {
            UpdateFavoritSignalType(signalType, key, isCustom);
        }

        /// <summary>
        /// Same as the three-argument overload with isCustom false, so this alone never causes the
        /// all-signal-types entry to be appended.
        /// </summary>
        public void AddFavoritSignalType(string signalType, string key)
        {
            UpdateFavoritSignalType(signalType, key, false);
        }
        #endregion

        #region Routing
        internal void UpdateSecondarySignalTypeSelection(IButtonConfig butonConfig)
        {
            //Updates checkmark regarding if secondary SignalType shall be used or not

            foreach (var obj in secondarySignalTypeSelectionContextMenuStrip.Items)
            {
                // Each item's radio Tag must be a string; it is compared without case to
                // bool.ToString, so tags "true" and "false" match UseSecondarySignal True and
                // False.
                RadioButton r = ((MenuItem)obj).Icon as RadioButton;
                if (r != null)
                    r.IsChecked = ((string)r.Tag).ToLower() == butonConfig.UseSecondarySignal.ToString().ToLower();
            }
        }

        private double SecondaryRelativeLevel { get; set; }

        /// <summary>
        /// Stores the level and pushes it into the secondary-level dialog; when that dialog is null
        /// nothing is stored.
        /// </summary>
        public void UpdateSelectedSecondaryRelativeLevel(double relativeLevel) {
            SetSecondaryRelativeLevelToCustomValue(relativeLevel);
        }

        private void SetSecondaryRelativeLevelToCustomValue(double relativeLevel) {
            if (secondaryLevelMenuItemDialog != null) {
                SecondaryRelativeLevel = relativeLevel;
                secondaryLevelMenuItemDialog.Value = relativeLevel;
                secondaryLevelMenuItemDialog.UpdateRadioButtons(false, double.NegativeInfinity, double.PositiveInfinity);
            }
        }

        /// <summary>
        /// Hiding the strip returns early, so the radio states are left as they were until a later
        /// call with showMenu true.
        /// </summary>
        internal void UpdateRouting(Routing routing, bool secondaryRoutingEnabled, bool showMenu)
        {
            routingContextMenuStrip.Visibility = showMenu ? Visibility.Visible : Visibility.Collapsed;

            if (!showMenu)
            {
                return;
            }

            var internalRouting = CalculateInternalMenuRouting(routing, secondaryRoutingEnabled);

            foreach (var obj in routingContextMenuStrip.Items)
            {
                // Every routing item must have a RadioButton icon with a string Tag, since both
                // are cast without checks.
                var r = (RadioButton)((MenuItem)obj).Icon;

                // Front and Rear are visible only when secondary routing is off, the paired routes
                // only when it is on. For example, with secondary routing on, FrontRear,
                // RearFront, FrontFront and RearRear show and Front and Rear collapse.
                var isSecondaryRelated = (string)r.Tag == "Front" || (string)r.Tag == "Rear";

                ((MenuItem)obj).Visibility = (!isSecondaryRelated && secondaryRoutingEnabled) || (isSecondaryRelated && !secondaryRoutingEnabled) ? Visibility.Visible : Visibility.Collapsed;

                r.IsChecked = (string)r.Tag == internalRouting.ToString();
            }
        }

        /// <summary>
        /// Maps the stored Routing plus the secondary flag onto a menu entry. Example:
        /// Routing.FrontFront gives FrontFront with secondary routing on and Front with it off;
        /// Routing.Rear gives RearFront or Rear. Any other Routing value is treated like Front.
        /// </summary>
        private InternalMenuRouting CalculateInternalMenuRouting(Routing routing, bool secondaryRoutingEnabled)
        {
            switch (routing) {
                
                case Routing.Front: 
                    return secondaryRoutingEnabled ? InternalMenuRouting.FrontRear : InternalMenuRouting.Front;
                case Routing.Rear:
                    return secondaryRoutingEnabled ? InternalMenuRouting.RearFront : InternalMenuRouting.Rear;
                case Routing.FrontFront:
                    return secondaryRoutingEnabled ? InternalMenuRouting.FrontFront : InternalMenuRouting.Front;
                case Routing.RearRear:
                    return secondaryRoutingEnabled ? InternalMenuRouting.RearRear : InternalMenuRouting.Rear;
                default:
                    return secondaryRoutingEnabled ? InternalMenuRouting.FrontRear : InternalMenuRouting.Front;
            }
        }
        #endregion

        /// <summary>
        /// AddCdTrack does not check for duplicates, so the list must be cleared before it is
        /// filled again.
        /// </summary>
        public void ClearCdTracks()
        {
            audioCDMenuItem.Items.Clear();
        }

        public void AddCdTrack(string title, int key)
        {
            InsertCdTrack(title, key);
        }

        /// <summary>
        /// Each track starts unchecked and carries an AudioCD ItemConfig whose Tag is the track
        /// key; clicking it goes to OnCdTrackChanged, which parses that key back to an int.
        /// </summary>
        private void InsertCdTrack(string text, object tag)
        {
            var isSelected = false; // cd-track selected is not availble
            var itemConfig = new ItemConfig(tag, true, false) { ButtonFunction = ButtonFunction.AudioCD };
            var toolStripMenuItem = CreateToolStripMenuItemWithIcon(text, itemConfig, isSelected, OnCdTrackChanged);

            audioCDMenuItem.Items.Add(toolStripMenuItem);
        }

        private MenuItemWithIcon CreateToolStripMenuItemWithIcon(string text, object tag, bool isSelected, RoutedEventHandler clickEvent) {
            var toolStripMenuItem = new MenuItemWithIcon();
            InitializeMenuItem(text, tag, isSelected, clickEvent, toolStripMenuItem);
            return toolStripMenuItem;
        }

        private MenuItemWithRadioButton CreateToolStripMenuItemRadioButton(string text, object tag, bool isSelected, RoutedEventHandler clickEvent) {
            var toolStripMenuItem = new MenuItemWithRadioButton();
            InitializeMenuItem(text, tag, isSelected, clickEvent, toolStripMenuItem);
            return toolStripMenuItem;
        }

        /// <summary>
        /// Shared by both item factories: sets header, tag and initial check state, and subscribes
        /// the click handler once per created item.
        /// </summary>
        private static void InitializeMenuItem(string text, object tag, bool isSelected, RoutedEventHandler clickEvent, MenuItem toolStripMenuItem) {
            toolStripMenuItem.Header    = text;
            toolStripMenuItem.Tag       = tag;
            toolStripMenuItem.IsChecked = isSelected;

            if (isSelected)
                toolStripMenuItem.IsChecked = true;

            toolStripMenuItem.Click += clickEvent;
        }

        #endregion

        #region Event Handlers
        /// <summary>
        /// Custom entries are ignored here. Clicking the entry that is already selected only keeps
        /// its check mark on and raises nothing, so the selection cannot be toggled off or reported
        /// twice.
        /// </summary>
        private void OnFavoriteSignalTypeChanged(object sender, EventArgs e)
        {
            MenuItem mItem = null;
            if (sender is MenuItem) {
                mItem = sender as MenuItem;
            }
            if (mItem == null) {
                return;
            }
            var itemConfig = (ItemConfig)mItem.Tag;
            if (itemConfig != null && !itemConfig.IsCustom)
            {
                // Disable the clicking upon the signalType.
                if (itemConfig.IsChecked)
                {
                    mItem.IsChecked = true;
                    return;
                }
                OnSignalTypeChanged(itemConfig.Tag.ToString());
            }
        }

        /// <summary>
        /// Accepts a click from either the radio icon or its menu item; when the sender is a
        /// MenuItem its icon's Tag is used. A Tag that does not parse as a bool raises nothing.
        /// </summary>
        private void contextMenu_OnUseSecondarySignalChanged(object sender, RoutedEventArgs e)
        {
            var controlItem = sender as MenuItem;
            var controlRadioButton = sender as RadioButton;
            object iconTag = null;
            if (controlRadioButton != null)
            {
                iconTag = controlRadioButton.Tag;

            }
            if (controlItem != null)
            {
                iconTag = ((RadioButton) controlItem.Icon).Tag;
            }
            
            bool useSecondarySignal;
            if (bool.TryParse(iconTag as string, out useSecondarySignal))
            {
                OnUseSecondarySignalChanged(useSecondarySignal);
            }

            // Marks the routed event handled so parent menu items do not process the same click.
            e.Handled = true;
        }

        #region Routing

        /// <summary>
        /// Tag text such as "FrontRear" parses to InternalMenuRouting.FrontRear and raises
        /// RoutingChanged; text that is not an enum name raises nothing.
        /// </summary>
        private void contextMenu_OnRoutingChanged(object sender, RoutedEventArgs e)
        {
            var controlItem        = sender as MenuItem;
            var controlRadioButton = sender as RadioButton;
            object iconTag         = null;
            if (controlRadioButton != null) iconTag = controlRadioButton.Tag;
            if (controlItem != null) iconTag        = ((RadioButton)controlItem.Icon).Tag;

            InternalMenuRouting routing;
            if (Enum.TryParse(iconTag as string, out routing)) {
                OnRoutingChanged(routing);
            }

            e.Handled = true;
        }
        #endregion

        #endregion

        #region Helper methods

        #region Favorit Sigal Types 

        /// <summary>
        /// Builds the all-signal-types item on first use: it stays open on click and reports picks
        /// from its children through signalTypeMenuItem_Click.
        /// </summary>
        private void EnsureAllSignalsToolStripMenuItems(ref MenuItemWithRadioButton toolStripMenuItem)
        {
            if (toolStripMenuItem == null)
            {
                toolStripMenuItem 			 = new MenuItemWithRadioButton();
                toolStripMenuItem.StaysOpenOnClick = true;
                toolStripMenuItem.Header          = StringResource.AllSignalTypes;
                toolStripMenuItem.Click += signalTypeMenuItem_Click;
            }
            // The children are moved out of the XAML item, so later calls keep the list already
            // built rather than duplicate it.
            var children = signalTypeMenuItem.Items.Cast<object>().ToList();
            if (children.Count > 0)
            {
                // The source item is cleared before the children are re-added, because a WPF
                // element already held in one item collection cannot be added to another while it
                // still has that logical parent.
                toolStripMenuItem.Items.Clear();
                signalTypeMenuItem.Items.Clear();
                foreach (var child in children)
                {
                    toolStripMenuItem.Items.Add(child);
                }
            }
        }

        /// <summary>
        /// Rebuilds the favourites list so the all-signal-types entry always ends up last: it is
        /// removed first, the new favourite is appended, and the entry is put back at the end. On
        /// the first call the XAML signal-type item is swapped for the built entry.
        /// </summary>
        private void UpdateFavoritSignalType(string text, object tag, bool isCustom)
        {
            bool add = true;
            bool allSignalsShown = favoriteSignalTypeContextMenuStrip.Items.Contains(allSignalsToolStripMenuItem);
            favoriteSignalTypeContextMenuStrip.Items.Remove(allSignalsToolStripMenuItem);
            if (favoriteSignalTypeContextMenuStrip.Items.Contains(signalTypeMenuItem))
            {
                EnsureAllSignalsToolStripMenuItems(ref allSignalsToolStripMenuItem);
                favoriteSignalTypeContextMenuStrip.Items.Remove(signalTypeMenuItem);
            }
            bool defaultIsCustom = false;
            // The tag is cast to string, so it must be a string or null. A favourite whose
            // ItemConfig.Tag already equals this tag is not added again.
            if (!string.IsNullOrEmpty((string)tag))
            {
                foreach (var item in favoriteSignalTypeContextMenuStrip.Items)
                {
                    if (item is MenuItem)
                    {
                        var itemConfig = (ItemConfig) ((MenuItem) item).Tag;
                        if (itemConfig != null && object.Equals(tag, itemConfig.Tag))
                        {
                            add = false;
                            break;  // Don't add it
                        }
                    }
                }

                if (add)
                {
                    // New favourites start unchecked and report clicks through
                    // OnFavoriteSignalTypeChanged.
                    ItemConfig itemConfig = new ItemConfig(tag, true, defaultIsCustom, isCustom, null);
                    var toolStripMenuItem = CreateToolStripMenuItemWithIcon(text, itemConfig, defaultIsCustom,
                        OnFavoriteSignalTypeChanged);
                    favoriteSignalTypeContextMenuStrip.Items.Add(toolStripMenuItem);
                }
            }
            if(favoriteSignalTypeContextMenuStrip.Items.Contains(allSignalsToolStripMenuItem)){
                return; // It is already in the list      
            }

            // The all-signal-types entry is appended when the added type is custom, or restored
            // when it was already shown.
            if (isCustom || allSignalsShown)
            {
                EnsureAllSignalsToolStripMenuItems(ref allSignalsToolStripMenuItem);
                favoriteSignalTypeContextMenuStrip.Items.Add(allSignalsToolStripMenuItem);
            }

        }
        /// <summary>
        /// Every child must be a MenuItem, since Cast&lt;MenuItem&gt; throws on any other item;
        /// children with a null Tag are skipped. Tags are compared with Equals, so a boxed int key
        /// matches an int tag and a string key a string tag.
        /// </summary>
        private void UpdateCheckedProperty(object key, MenuItem menuItem)
        {
            // Reset all menuitem checkes
            if (menuItem != null)
            {
                menuItem.Items.Cast<MenuItem>().ToList().ForEach(a =>
                {
                    if ((ItemConfig)a.Tag != null)
                    {
                        var itemConfig = ((ItemConfig)a.Tag);
                        SetChekedMenuItem(a, itemConfig, itemConfig.Tag.Equals(key));
                    }                    
                });
            }
        }

        /// <summary>
        /// Does nothing until the all-signal-types entry has been built, so favourites added before
        /// then are not re-checked.
        /// </summary>
        public void UpdateSelectedFavoriteSignalType(string key)
        {
            // Check all child menutitem of favorit child
            if (allSignalsToolStripMenuItem != null)
            {
                UpdateCheckedProperty(key, favoriteSignalTypeContextMenuStrip);
                ItemConfigHelper.SetSelectedValue(key, allSignalsToolStripMenuItem);
            }
        }
        #endregion

        public override void UpdateSelectedSignalType(string key, MenuItem toolStripMenuItem)
        {
            if (toolStripMenuItem != null)
            {
                ItemConfigHelper.SetSelectedValue(key, toolStripMenuItem);
            }
        }

        /// <summary>
        /// After the base handling, only SnapShot, AudioCD, Live and Recording select a child here;
        /// Mpo and any other function change nothing further in this override.
        /// </summary>
        public override void UpdateButtonFunction(ButtonFunction buttonFunction)
        {
            base.UpdateButtonFunction(buttonFunction);
            // "Enable" child
            switch (buttonFunction)
            {
                case ButtonFunction.SnapShot:
                    SelectSnapShot();
                    break;
                case ButtonFunction.AudioCD:
                    SelectCD();
                    break;
                case ButtonFunction.Live:
                    SelectLive();
                    break;
                case ButtonFunction.Recording:
                    SelectRecording();
                    break;
                case ButtonFunction.Mpo:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Only top-level items with a RadioButton icon follow enableState; copyToMenuItem is
        /// always enabled, even when enableState is false, because its submenu is handled by the
        /// Select methods.
        /// </summary>
        protected override void EnableExpansionItemsMainMenu(bool enableState)
        {
            foreach (var mitem in Items)
            {
                if (mitem is MenuItem)
                {
                    if ((mitem as MenuItem).Icon != null && (mitem as MenuItem).Icon is RadioButton)
                    {
                        ((MenuItem)mitem).IsEnabled = enableState;
                    }
                    // submenu is handled below in the respective method
                    if (((MenuItem)mitem).Name.Equals("copyToMenuItem")) {
                        ((MenuItem)mitem).IsEnabled = true;
                    }
                }
            }
        }
        /// <summary>
        /// Each Select method follows the same order: uncheck every top-level item, re-enable them,
        /// enable the sub-items this function uses, then check its own ItemConfig and radio icon.
        /// Unchecking first leaves only the chosen function checked.
        /// </summary>
        private void SelectRecording()
        {
            var itemConfig = (ItemConfig)recordingMenuItem.Tag;
            UnCheckAll(Items);
            EnableExpansionItemsMainMenu(true);
            durationTimeMenuItem.IsEnabled = true;
            levelMenuItem.IsEnabled = true;
            // The MPO level items are null-checked before use because they may be absent.
            if (mpoCouplerLevelMenuItem != null)
            {
                mpoCouplerLevelMenuItem.IsEnabled = true;
            }
            if (mpoRealEarLevelMenuItem != null)
            {
                mpoRealEarLevelMenuItem.IsEnabled = true;
            }
            if (itemConfig != null)
            {
                itemConfig.IsChecked = true;
                ((RadioButton)recordingMenuItem.Icon).IsChecked = true;
            }
            if (copyToMenuItem != null) {
                copyToMenuItem.IsEnabled = true;
            }
        }

        private void SelectLive()
        {
            var itemConfig = (ItemConfig)liveMenuItem.Tag;
            UnCheckAll(Items);
            EnableExpansionItemsMainMenu(true);
            if (itemConfig != null)
            {
                itemConfig.IsChecked = true;
                ((RadioButton)liveMenuItem.Icon).IsChecked = true;
            }
            if (copyToMenuItem != null) {
                copyToMenuItem.IsEnabled = true;
            }
        }

        /// <summary>
        /// After the base reset, also clears any RadioButton icon on the given items; only the
        /// passed collection is visited, not nested submenus.
        /// </summary>
        protected override void UnCheckAll(ItemCollection gitems)
        {
            base.UnCheckAll(gitems); // This UnChecks the none-submenuitems

            foreach (var mitem in gitems)
            {
                // Reset CheckBoxes
                if (mitem is MenuItem && (mitem as MenuItem).Icon != null && (mitem as MenuItem).Icon is RadioButton)
                    ((RadioButton)(mitem as MenuItem).Icon).IsChecked = false;
            }
        }

        /// <summary>
        /// Enables the duration item but leaves the level item in whatever state the reset left it.
        /// </summary>
        private void SelectCD()
        {
            var itemConfig = (ItemConfig)audioCDMenuItem.Tag;
            UnCheckAll(Items);
            EnableExpansionItemsMainMenu(true);
            durationTimeMenuItem.IsEnabled = true;
            
            if (itemConfig != null)
            {
                itemConfig.IsChecked = true;
                ((RadioButton)audioCDMenuItem.Icon).IsChecked = true;
            }
            if (copyToMenuItem != null) {
                copyToMenuItem.IsEnabled = true;
            }
        }

        /// <summary>
        /// The internal-signal function additionally enables the favourite signal types, level and
        /// duration items.
        /// </summary>
        protected override void SelectStandardMeasurement()
        {
            var itemConfig = (ItemConfig)internalSignalMenuItem.Tag;
            UnCheckAll(Items);
            EnableExpansionItemsMainMenu(true);
            favoriteSignalTypeContextMenuStrip.IsEnabled = true;
            levelMenuItem.IsEnabled = true;
            durationTimeMenuItem.IsEnabled = true;
            if(itemConfig != null)
            {
                itemConfig.IsChecked = true;
                ((RadioButton)internalSignalMenuItem.Icon).IsChecked = true;
            }
            if (copyToMenuItem != null) {
                copyToMenuItem.IsEnabled = true;
            }
        }

        /// <summary>
        /// Enables both MPO level items, which must exist here since they are used without null
        /// checks.
        /// </summary>
        protected override void SelectMPO()
        {
            var itemConfig = (ItemConfig)mpoMenuItem.Tag;
            UnCheckAll(Items);
            EnableExpansionItemsMainMenu(true);
            mpoCouplerLevelMenuItem.IsEnabled = true;
            mpoRealEarLevelMenuItem.IsEnabled = true;
            
            if (itemConfig != null)
            {
                itemConfig.IsChecked = true;
                ((RadioButton)mpoMenuItem.Icon).IsChecked = true;
            }
            if (copyToMenuItem != null) {
                copyToMenuItem.IsEnabled = true;
            }
        }

        /// <summary>
        /// Unlike the other Select methods, this one leaves the copy-to item's enabled state
        /// untouched.
        /// </summary>
        private void SelectSnapShot()
        {
            var itemConfig = (ItemConfig)snapShotMenuItem.Tag;
            UnCheckAll(Items);
            EnableExpansionItemsMainMenu(true);

            if (itemConfig != null)
            {
                itemConfig.IsChecked = true;
                ((RadioButton)snapShotMenuItem.Icon).IsChecked = true;
            }
        }
        #endregion

        /// <summary>
        /// Forwards the chosen copy targets from the copy-to submenu to the base notifier.
        /// </summary>
        private void copyToMenuItem_UseCopyToSettingChanged(object sender, EventArgs<int[]> e) 
        {
            OnUseCopyToSettingChanged(e.Value);
        }

        #region Events
        /// <summary>
        /// The name check marks only the copy-to item's own open and close events handled, so those
        /// events stop bubbling; events from nested items still bubble.
        /// </summary>
        private void CopyToMenuItem_SubmenuClosed(object sender, RoutedEventArgs e) 
        {
            if ((e.OriginalSource as MenuItem).Name == "copyToMenuItem") {
                e.Handled = true;
            }
        }

        private void CopyToMenuItem_SubmenuOpened(object sender, RoutedEventArgs e) 
        {
            if ((e.OriginalSource as MenuItem).Name == "copyToMenuItem") {
                e.Handled = true;
            }
        }

        /// <summary>
        /// The title is reported both when this submenu closes and when the title dialog raises its
        /// change event, so listeners may see the same title twice.
        /// </summary>
        private void changeTitleMenuItem_SubmenuClosed(object sender, RoutedEventArgs e) {
            if ((e.OriginalSource as MenuItem).Name == "changeTitleMenuItem") 
            {
                OnTitleChanged(buttonTitleMenuDialog.ButtonTitle);
                e.Handled = true;
            }
            
        }

        private void changeTitleMenuItem_changeTitle(object sender, System.EventArgs e)
        {
            OnTitleChanged(buttonTitleMenuDialog.ButtonTitle);
        }

        /// <summary>
        /// The check on the source name reacts only to the level dialog's own close. The dialog
        /// value must not be null, and the cast to int truncates, so 65.7 is reported as 65.
        /// </summary>
        private void levelMenuItem_SubmenuClosed(object sender, RoutedEventArgs e)
        {
            if ((e.OriginalSource as MenuItem).Name == "levelMenuItemDialog")
            {
                OnLevelChange((int)levelMenuItemDialog.Value.Value);
                e.Handled = true;
            }
        }

        /// <summary>
        /// The value is truncated to int before being passed as a double level, so -3.5 is reported
        /// as -3.
        /// </summary>
        private void secondaryLevelMenuItem_SubmenuClosed(object sender, RoutedEventArgs e)
        {
            if ((e.OriginalSource as MenuItem).Name == "secondaryLevelMenuItemDialog")
            {
                OnSecondaryRelativeSoundLevelChanged((int)secondaryLevelMenuItemDialog.Value.Value);
                e.Handled = true;
            }
        }
        /// <summary>
        /// Attached to the all-signal-types item, so clicks on its children arrive here; the
        /// clicked child is e.OriginalSource and its ItemConfig.Tag must be the string signal id.
        /// </summary>
        private void signalTypeMenuItem_Click(object sender, RoutedEventArgs e)
        {
            OnSignalTypeChanged((string)((ItemConfig)(e.OriginalSource as MenuItem).Tag).Tag);
            e.Handled = true;
        }

        private void secondarySignalMenuItem_Click(object sender, RoutedEventArgs e)
        {
            OnSecondarySignalTypeChanged((string)((ItemConfig)(e.OriginalSource as MenuItem).Tag).Tag);
            e.Handled = true;
        }

        private void durationTimeMenuItem_SubmenuClosed(object sender, RoutedEventArgs e)
        {
            if ((e.OriginalSource as MenuItem).Name == "durationTimeMenuItem")
            {
                // Unlike the level handlers, the duration keeps its fractional part.
                OnDurationChanged((double)durationTimeMenuItemDialog.Value.Value);
                e.Handled = true;
            }
        }

        /// <summary>
        /// The radio icon is set to the inverse of the clicked item's IsChecked, so the icon and
        /// menu item show opposite states.
        /// </summary>
        private void internalSignal_Click(object sender, RoutedEventArgs e)
        {
            var menuItem = sender as MenuItem;
            if (menuItem != null)
            {
                var radioButton = menuItem.Icon as RadioButton;
                if (radioButton != null)
                {
                    radioButton.IsChecked = !((MenuItem)e.OriginalSource).IsChecked;
                }
            }
        }

        /// <summary>
        /// Fires only for the coupler-level dialog itself; its value must not be null and is
        /// truncated to int before being reported.
        /// </summary>
        private void mpoCouplerLevelMenuItem_SubmenuClosed(object sender, RoutedEventArgs e)
        {
            if ((e.OriginalSource as MenuItem).Name == "mpoCouplerLevelMenuDialogNonVOC")
            {
                OnMPOCouplerLevelChanged((int)mpoCouplerLevelMenuDialogNonVOC.Value.Value);
                e.Handled = true;
            }
        }

        private void FavoriteSignalTypeContextMenuStrip_SubmenuClosed(object sender, RoutedEventArgs e)
        {
            if ((e.OriginalSource as MenuItem).Name == "favoriteSignalTypeContextMenuStrip")
            {
                // Passes the strip itself as sender, so the favourite handler reads the strip's
                // own Tag rather than a clicked child's.
                OnFavoriteSignalTypeChanged(sender, e);
                e.Handled = true;
            }
        }

        private void mpoRealEarLevelMenuItem_SubmenuClosed(object sender, RoutedEventArgs e)
        {
            if ((e.OriginalSource as MenuItem).Name == "mpoRealEarLevelMenuDialogNonVOC")
            {
                OnMPORealEarLevelChanged((int)mpoRealEarLevelMenuDialogNonVOC.Value.Value);
                e.Handled = true;
            }
        }

        /// <summary>
        /// The ButtonFunction comes from the ItemConfig on e.OriginalSource; since each radio and
        /// menu item share one ItemConfig, both routes report the same function.
        /// </summary>
        private void contextMenu_ButtonFunctionChanged(object sender, RoutedEventArgs e)
        {
            if (sender is RadioButton)
            {
                OnButtonFunctionChanged(((ItemConfig)((RadioButton)(e.OriginalSource as RadioButton)).Tag).ButtonFunction);
            }
            if (sender is MenuItem)
            {
                OnButtonFunctionChanged(((ItemConfig)((MenuItem)(e.OriginalSource as MenuItem)).Tag).ButtonFunction);
            }
            e.Handled = true;
        }
        #endregion

        #region Fire Events

        /// <summary>
        /// An already-selected track is kept checked and not reported again. Otherwise the
        /// ItemConfig.Tag is parsed as an int, and a Tag that fails to parse raises nothing.
        /// </summary>
        private void OnCdTrackChanged(object sender, System.EventArgs e)
        {
            MenuItem mItem = null;
            ItemConfig itemConfig = null;
            int trackIndx = -1;

            if (sender is MenuItem) {
                mItem = sender as MenuItem;
            }
            if (mItem != null) {
                itemConfig = (ItemConfig) mItem.Tag;
                if (itemConfig != null) {
                    if (itemConfig.IsChecked) {
                        mItem.IsChecked = true;
                        return;
                    }
                    else {
                        if (int.TryParse(itemConfig.Tag.ToString(), out trackIndx))
                            OnCdTrackChanged(trackIndx);
                    }
                }
            }
        }
        /// <summary>
        /// CdTrackChanged is raised first, then the button function is reported as AudioCD, so
        /// listeners see the track before the function change.
        /// </summary>
        private void OnCdTrackChanged(int trackIndx)
        {
			if (CdTrackChanged != null)
            {
                CdTrackChanged(this, new CdTrackChangedEventArgs(this.MeasureButton, trackIndx));
            }
            OnButtonFunctionChanged(ButtonFunction.AudioCD);
        }

        /// <summary>
        /// This and the following notifiers raise their event only when a handler is attached and
        /// tag the arguments with this menu's MeasureButton.
        /// </summary>
        protected void OnUseSecondarySignalChanged(bool useSecondarySignal)
        {
            if (UseSecondarySignalChanged != null)
                UseSecondarySignalChanged(this, new ButtonValueChangedEventArgs<bool>(this.MeasureButton, useSecondarySignal));
        }
        protected void OnSecondarySignalTypeChanged(string mcfId)
        {
            if (SecondarySignalTypeChanged != null)
                SecondarySignalTypeChanged(this, new SignalTypeChangedEventArgs(this.MeasureButton, mcfId));
        }
        protected void OnSecondaryRelativeSoundLevelChanged(double level)
        {
            if (SecondaryRelativeLevelChanged != null)
                SecondaryRelativeLevelChanged(this, new LevelChangedEventArgs(this.MeasureButton, level));
        }
        /// <summary>
        /// Internal, like the event it raises, since its value is the menu's own routing enum.
        /// </summary>
        private void OnRoutingChanged(InternalMenuRouting routing)
        {
            if (RoutingChanged != null)
            {
                RoutingChanged(this,
                    new ButtonValueChangedEventArgs<InternalMenuRouting>(this.MeasureButton, routing));
            }
        }
        #endregion
    }
}
