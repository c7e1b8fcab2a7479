/*
 * Shows Bekesy sweep-frequency results on two audiogram symbol graphs and keeps a stimulus marker
 * on them in step with the audiometer's current tone. Both graphs are redrawn from the shared
 * Bekesy data handler when it raises DataChanged and when the control loads. Audiometer connection
 * and measurement-settings events move the marker, and a click on either graph sends the nearest
 * valid frequency and the clicked intensity back to the audiometer. A context menu lets the user
 * clear each of eight left/right, pulsed/steady, up/down curves, enabled only while no test is
 * running. A separate helper class places context menus and finds which element in the visual tree
 * owns one.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Media.Effects;
using System.Windows.Media.Animation;
using BriteMex.WpfGraph;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Data.Audiogram.Aud200_8;
using BriteMex.Plugin.Aud.UI.Graph;
using Canvas = System.Windows.Controls.Canvas;
using MeasureControl = BriteMex.MeasureControl.MeasureControl;
using Point = System.Windows.Point;
using Cursors = System.Windows.Input.Cursors;
using Color = System.Windows.Media.Color;
using Brushes = System.Windows.Media.Brushes;
using Pen = System.Windows.Media.Pen;
using BriteMex.Plugin.Aud.UILibrary;
using BriteMex.Plugin.Aud.UI.Emf2Xaml;
using Grid = System.Windows.Controls.Grid;
using ScrollViewer = System.Windows.Controls.ScrollViewer;

namespace BriteMex.Plugin.Aud.UI
{
    // The WPF visibility: BriteMex.Plugin.Visibility (an outer namespace) would be found first. So would BriteMex.Plugin.Action (101) for the delegate Action.
    using Visibility = System.Windows.Visibility;
    using Action = System.Action;

    /// <summary>
    /// BekesySweepFrequency.xaml の相互作用ロジック
    /// </summary>
    public partial class BekesySweepFrequency : MeasureControl.MeasureControl, IBekesyContentView
    {
        #region Fields

        EMF2Xaml emf2Xaml = new EMF2Xaml();
        SolidColorBrush brush = Brushes.Black;
        /// <summary>
        /// Absolute path of the stimulus symbol file, built once in the constructor from the folder
        /// one level above SymbolAppearance.SymbolPath.
        /// </summary>
        string fullStimulusSymbolPath;
        const string StimulusSymbolFn = "Images\\Stimulus.emf";
        /// <summary>
        /// Backing field for the Configuration property; this file only stores the value and never
        /// reads it.
        /// </summary>
        IConfiguration configuration;

        #endregion

        #region Constructors

        /// <summary>
        /// The graph fields exist only after InitializeComponent, so every subscription and updater
        /// setup on them has to come after that call. initStimulusSymbol runs last so that both
        /// graphs are wired before the marker is placed and the curves are drawn.
        /// </summary>
        public BekesySweepFrequency()
        {
            // Appending "\.." and resolving it gives the parent folder, e.g. a SymbolPath of
            // C:\X\Symbols yields C:\X, and the symbol path becomes C:\X\Images\Stimulus.emf.
            var symbolFolnderPath = System.IO.Path.GetFullPath(SymbolAppearance.SymbolPath + @"\..");
            this.fullStimulusSymbolPath = System.IO.Path.Combine(symbolFolnderPath, StimulusSymbolFn);
            this.InitializeComponent();

            BekesyDataHandler.Instance.DataChanged += DataHandler_DataChanged;
            BekesySweepUpdater.SetAsTheUpdaterFor(this.wpfAudiogramSymbolGraph1);
            BekesySweepUpdater.SetAsTheUpdaterFor(this.wpfAudiogramSymbolGraphHF1);
            // Both graphs share one click handler, so a click on either one sends the same kind of
            // tone settings to the audiometer.
            this.wpfAudiogramSymbolGraph1.ClickAtLogicalPoint += this.graph_ClickAtLogicalPoint;
            this.wpfAudiogramSymbolGraphHF1.ClickAtLogicalPoint += this.graph_ClickAtLogicalPoint;

            AudService.Instance.Audiometer.MeasurementSettingsChanged += this.Audiometer_MeasurementSettingsChanged;
            AudService.Instance.Audiometer.ConnectedChanged += Audiometer_ConnectedChanged;

            this.initStimulusSymbol();
        }

        /// <summary>
        /// The same settings object is passed as both the full and the delta argument. When
        /// connected, it is a copy of all current settings, so every field is non-null and the
        /// marker is placed.
        /// </summary>
        void Audiometer_ConnectedChanged(object sender, System.EventArgs e)
        {
            IMeasurementSettings fullMS;
            MeasurementSettings deltaMS;

            if (AudService.Instance.Audiometer.Connected)
            {
                AudService.Instance.Audiometer.GetMeasurementSettings(out fullMS);
                deltaMS = new MeasurementSettings(fullMS);
            }
            else
            {
                // When disconnected, nothing is read from the device. Intensity1 is set only so
                // that the delta has a non-null value and passes the guard in
                // UpdateStimulusSymbolPosition, which then hides both markers because Connected is
                // false.
                deltaMS = new MeasurementSettings(false);
                deltaMS.TonePoint.Intensity1 = (short?)(-32767);
                //手動で送る値では、接続だと-32767しか送らないので、それに対応しておく
            }

            this.UpdateStimulusSymbolPosition(deltaMS, deltaMS);
        }

        /// <summary>
        /// Places the marker only when a device is connected. UpdateView is called in either case,
        /// and it returns early while the graph shapes are still null.
        /// </summary>
        private void initStimulusSymbol()
        {
            if (AudService.Instance.Audiometer.Connected)
            {
                IMeasurementSettings fullMS;
                MeasurementSettings deltaMS;

                AudService.Instance.Audiometer.GetMeasurementSettings(out fullMS);
                deltaMS = new MeasurementSettings(fullMS);

                this.UpdateStimulusSymbolPosition(deltaMS, deltaMS);
            }

            this.UpdateView();
        }

        void Audiometer_MeasurementSettingsChanged(object sender, MeasurementSettingsEventArgs e)
        {
            this.UpdateStimulusSymbolPosition(e.Full, e.Delta);
        }

        /// <summary>
        /// The delta is used only to decide whether the tone frequency or intensity changed; the
        /// marker position is always taken from the full settings. Changes to other settings leave
        /// the markers as they are and skip the refresh.
        /// </summary>
        private void UpdateStimulusSymbolPosition(IMeasurementSettings fullMS, IDeltaMeasurementSettings deltaMs)
        {
            if (deltaMs.TonePoint.Intensity1 != null || deltaMs.TonePoint.Freq1 != null)
            {
                if (AudService.Instance.Audiometer.Connected)
                {
                    int x = fullMS.TonePoint.Freq1;
                    // Intensity is held at ten times the graph's Y unit and divided with integer
                    // division, so 455 becomes 45 and -32767 becomes -3276.
                    int y = fullMS.TonePoint.Intensity1 / 10;

                    if (this.wpfAudiogramSymbolGraph1.StimulusShape != null)
                    {
                        // The first graph shows the marker up to its XMax, and the HF graph shows
                        // it from its XMin. A frequency inside both ranges therefore appears on
                        // both graphs, and setting StimulusPoint to null removes the marker from a
                        // graph.
                        if (x <= this.wpfAudiogramSymbolGraph1.PrimaryTransformer.XMax)
                        {
                            this.wpfAudiogramSymbolGraph1.StimulusShape.StimulusPoint = new Point(x, y);
                        }
                        else
                        {
                            this.wpfAudiogramSymbolGraph1.StimulusShape.StimulusPoint = null;
                        }
                    }

                    if (this.wpfAudiogramSymbolGraphHF1.StimulusShape != null)
                    {
                        if (x >= this.wpfAudiogramSymbolGraphHF1.PrimaryTransformer.XMin)
                        {
                            this.wpfAudiogramSymbolGraphHF1.StimulusShape.StimulusPoint = new Point(x, y);
                        }
                        else
                        {
                            this.wpfAudiogramSymbolGraphHF1.StimulusShape.StimulusPoint = null;
                        }
                    }
                }
                else
                {
                    // 聴力素子を非表示にする。
                    if (this.wpfAudiogramSymbolGraph1.StimulusShape != null)
                    {
                        this.wpfAudiogramSymbolGraph1.StimulusShape.StimulusPoint = null;
                    }

                    if (this.wpfAudiogramSymbolGraphHF1.StimulusShape != null)
                    {
                        this.wpfAudiogramSymbolGraphHF1.StimulusShape.StimulusPoint = null;
                    }
                }

                //表示が更新されない問題が発生してしまうため更新処理を追加。
                this.wpfAudiogramSymbolGraph1.Refresh();
                this.wpfAudiogramSymbolGraphHF1.Refresh();
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// DataChanged may be raised on any thread; UpdateView takes care of moving the drawing
        /// onto the UI thread.
        /// </summary>
        void DataHandler_DataChanged(object sender, System.EventArgs e)
        {
            this.UpdateView();
        }

        #endregion

        #region Other Methods

        /// <summary>
        /// Only the first graph's shapes are checked before drawing. The test data is read on the
        /// calling thread. From any other thread, BeginInvoke queues the drawing asynchronously on
        /// the dispatcher, so the snapshot is taken before the UI update runs.
        /// </summary>
        public void UpdateView()
        {
            if (this.wpfAudiogramSymbolGraph1.CurveShape == null || this.wpfAudiogramSymbolGraph1.BekesyShape == null) return;
            BekesyTestData testData = BekesyDataHandler.Instance.GetBekesyTestData();
            if (this.Dispatcher.CheckAccess() == false)
            {
                this.Dispatcher.BeginInvoke(
                        new Action(
                            delegate
                            {
                                this.UpdateView_ThreadUnsafe(testData);
                            }));
            }
            else
            {
                this.UpdateView_ThreadUnsafe(testData);
            }
        }

        /// <summary>
        /// Must run on the UI thread. Both graphs receive the same data object, so they always show
        /// the same snapshot.
        /// </summary>
        private void UpdateView_ThreadUnsafe(BekesyTestData testData)
        {
            this.wpfAudiogramSymbolGraph1.Update(testData);
            this.wpfAudiogramSymbolGraphHF1.Update(testData);
        }

        #endregion

        #region Context Menu

        /// <summary>
        /// Setting e.Handled on ContextMenuOpening stops WPF from opening the menu, so nothing
        /// appears unless at least one curve is not manual. If the only non-manual curves are
        /// neither Logarithmic nor InvertedLogarithmic, the menu still opens, but with every item
        /// collapsed.
        /// </summary>
        private void Grid_ContextMenuBeksyOpening(object sender, ContextMenuEventArgs e)
        {
            BekesyTestData testData = BekesyDataHandler.Instance.GetBekesyTestData();
            var bekesyCurvesCount = testData.Curves.FirstOrDefault(c => c.FrequencyUpdateMethod != FrequencyUpdateMethod.Manual);

            if (bekesyCurvesCount == null)
            {
                e.Handled = true;
                return;
            }

            // Items stay visible during a running test but are disabled, so the user can see which
            // curves exist without clearing one mid-test.
            bool canBeCleared = !BekesyTestHandler.Instance.IsTestRunning;

            // Each category takes only the first matching curve, so a second curve with the same
            // side, pulse mode and direction cannot be cleared from this menu. Logarithmic is
            // treated as a sweep up and InvertedLogarithmic as a sweep down.
            BekesyCurve leftPulsedSweepUp =
                testData.Curves.FirstOrDefault(c => c.SignalOutput1.IsLeft() && c.IsPulsed && c.FrequencyUpdateMethod == FrequencyUpdateMethod.Logarithmic);
            BekesyCurve leftPulsedSweepDown =
                testData.Curves.FirstOrDefault(c => c.SignalOutput1.IsLeft() && c.IsPulsed && c.FrequencyUpdateMethod == FrequencyUpdateMethod.InvertedLogarithmic);

            BekesyCurve leftSteadySweepUp =

                testData.Curves.FirstOrDefault(c => c.SignalOutput1.IsLeft() && !c.IsPulsed && c.FrequencyUpdateMethod == FrequencyUpdateMethod.Logarithmic);
            BekesyCurve leftSteadySweepDown =
                testData.Curves.FirstOrDefault(c => c.SignalOutput1.IsLeft() && !c.IsPulsed && c.FrequencyUpdateMethod == FrequencyUpdateMethod.InvertedLogarithmic);

            BekesyCurve rightPulsedSweepUp =
                testData.Curves.FirstOrDefault(c => c.SignalOutput1.IsRight() && c.IsPulsed && c.FrequencyUpdateMethod == FrequencyUpdateMethod.Logarithmic);
            BekesyCurve rightPulsedSweepDown =
                testData.Curves.FirstOrDefault(c => c.SignalOutput1.IsRight() && c.IsPulsed && c.FrequencyUpdateMethod == FrequencyUpdateMethod.InvertedLogarithmic);

            BekesyCurve rightSteadySweepUp =
                testData.Curves.FirstOrDefault(c => c.SignalOutput1.IsRight() && !c.IsPulsed && c.FrequencyUpdateMethod == FrequencyUpdateMethod.Logarithmic);
            BekesyCurve rightSteadySweepDown =
                testData.Curves.FirstOrDefault(c => c.SignalOutput1.IsRight() && !c.IsPulsed && c.FrequencyUpdateMethod == FrequencyUpdateMethod.InvertedLogarithmic);

            // Each item is collapsed when its curve is absent. Its Tag carries the curve to the
            // shared click handler.
            this.menuItemClearLeftPulsedSweepUpBekesyCurve.Visibility = (leftPulsedSweepUp != null) ? Visibility.Visible : Visibility.Collapsed;
            this.menuItemClearLeftPulsedSweepUpBekesyCurve.Tag = leftPulsedSweepUp;
            this.menuItemClearLeftPulsedSweepUpBekesyCurve.IsEnabled = canBeCleared;
            this.menuItemClearLeftPulsedSweepDownBekesyCurve.Visibility = (leftPulsedSweepDown != null) ? Visibility.Visible : Visibility.Collapsed;
            this.menuItemClearLeftPulsedSweepDownBekesyCurve.Tag = leftPulsedSweepDown;
            this.menuItemClearLeftPulsedSweepDownBekesyCurve.IsEnabled = canBeCleared;

            this.menuItemClearLeftSteadySweepUpBekesyCurve.Visibility = (leftSteadySweepUp != null) ? Visibility.Visible : Visibility.Collapsed;
            this.menuItemClearLeftSteadySweepUpBekesyCurve.Tag = leftSteadySweepUp;
            this.menuItemClearLeftSteadySweepUpBekesyCurve.IsEnabled = canBeCleared;
            this.menuItemClearLeftSteadySweepDownBekesyCurve.Visibility = (leftSteadySweepDown != null) ? Visibility.Visible : Visibility.Collapsed;
            this.menuItemClearLeftSteadySweepDownBekesyCurve.Tag = leftSteadySweepDown;
            this.menuItemClearLeftSteadySweepDownBekesyCurve.IsEnabled = canBeCleared;


            this.menuItemClearRightPulsedSweepUpBekesyCurve.Visibility = (rightPulsedSweepUp != null) ? Visibility.Visible : Visibility.Collapsed;
            this.menuItemClearRightPulsedSweepUpBekesyCurve.Tag = rightPulsedSweepUp;
            this.menuItemClearRightPulsedSweepUpBekesyCurve.IsEnabled = canBeCleared;
            this.menuItemClearRightPulsedSweepDownBekesyCurve.Visibility = (rightPulsedSweepDown != null) ? Visibility.Visible : Visibility.Collapsed;
            this.menuItemClearRightPulsedSweepDownBekesyCurve.Tag = rightPulsedSweepDown;
            this.menuItemClearRightPulsedSweepDownBekesyCurve.IsEnabled = canBeCleared;

            this.menuItemClearRightSteadySweepUpBekesyCurve.Visibility = (rightSteadySweepUp != null) ? Visibility.Visible : Visibility.Collapsed;
            this.menuItemClearRightSteadySweepUpBekesyCurve.Tag = rightSteadySweepUp;
            this.menuItemClearRightSteadySweepUpBekesyCurve.IsEnabled = canBeCleared;
            this.menuItemClearRightSteadySweepDownBekesyCurve.Visibility = (rightSteadySweepDown != null) ? Visibility.Visible : Visibility.Collapsed;
            this.menuItemClearRightSteadySweepDownBekesyCurve.Tag = rightSteadySweepDown;
            this.menuItemClearRightSteadySweepDownBekesyCurve.IsEnabled = canBeCleared;
        }

        /// <summary>
        /// All eight items share this handler. The curve comes from the Tag set while the menu was
        /// opening, so it is the curve that existed at that moment.
        /// </summary>
        private void contextMenuBekesyClicked(object sender, RoutedEventArgs e)
        {
            BekesyDataHandler.Instance.ClearBekesyCurve((sender as MenuItem).Tag as BekesyCurve);
        }

        #endregion

        #region UI Events

        /// <summary>
        /// Draws again once the control is loaded, because the call made from the constructor
        /// returns early while the graph shapes are null.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.UpdateView();
        }

        #endregion

        /// <summary>
        /// Does nothing while disconnected. The current settings are copied with
        /// FrequencyResolution set to Free before FindNearestValidFrequency is called, so the
        /// clicked frequency snaps under free resolution. Only tone frequency and intensity are
        /// filled into the new settings.
        /// </summary>
        void graph_ClickAtLogicalPoint(System.Windows.Point point)
        {
            if (AudService.Instance.Audiometer.Connected)
            {
                IMeasurementSettings fullMS;
                AudService.Instance.Audiometer.GetMeasurementSettings(out fullMS);
                MeasurementSettings deltaMS = new MeasurementSettings(fullMS);

                deltaMS.FrequencyResolution = FrequencyResolution.Free;
                MeasurementSettings newMS = new MeasurementSettings(false);

                newMS.TonePoint.Freq1 = deltaMS.FindNearestValidFrequency((short)point.X);
                // The casts truncate. A click at (1000.7, 35.5) sends frequency 1000 (before
                // snapping) and intensity 355. When the device echoes 355 back,
                // UpdateStimulusSymbolPosition draws the marker at 355 / 10 = 35.
                newMS.TonePoint.Intensity1 = (short)(point.Y * 10);

                AudService.Instance.Audiometer.SetMeasurementSettings(newMS);
            }
        }

        #region IBekesyContentView Members

        /// <summary>
        /// Part of IBekesyContentView; it only stores and returns the value it is given.
        /// </summary>
        public IConfiguration Configuration
        {
            get
            {
                return configuration;
            }
            set
            {
                this.configuration = value;
            }
        }

        #endregion
    }

    /// <summary>
    /// Static helpers send a synthetic right click and find the element whose ContextMenu should
    /// open. The instance method positions a context menu relative to chosen elements.
    /// </summary>
    internal sealed class ContextMenuManager
    {
        /// <summary>
        /// A null owner is ignored. When no vertical target is given, the owner itself sets the
        /// vertical offset.
        /// </summary>
        internal void PlaceContextMenu(FrameworkElement owner, UIElement ownersAncestor, UIElement verticalTarget)
        {
            if (owner == null) return;

            // The order is important here for WPF engine to place the context menu at the right place!
            // Do not change this method, test on WPF before making any changes.
            this.PlaceContextMenuHorizontally(owner, ownersAncestor);
            var verticalPlacementTarget = verticalTarget ?? owner;
            this.PlaceContextMenuVertically(owner, verticalPlacementTarget, ownersAncestor);
        }

        /// <summary>
        /// The menu opens to the right of the horizontal target rather than at the mouse position.
        /// </summary>
        private void PlaceContextMenuHorizontally(FrameworkElement element, UIElement horizontalTarget)
        {
            ContextMenuService.SetPlacement(element, PlacementMode.Right);
            ContextMenuService.SetPlacementTarget(element, horizontalTarget);
        }

        /// <summary>
        /// The vertical offset is the Y position of the target's top-left corner within the
        /// ancestor. For example, a target 40 pixels below the ancestor's top gives an offset of
        /// 40. TransformToAncestor throws if the given element is not an ancestor of the target.
        /// </summary>
        private void PlaceContextMenuVertically(FrameworkElement owner, UIElement verticalTarget, UIElement verticalTargetAncestor)
        {
            Point newP = verticalTarget.TransformToAncestor(verticalTargetAncestor).Transform(new Point(0, 0));
            ContextMenuService.SetVerticalOffset(owner, newP.Y);
        }

        /// <summary>
        /// This function sends a right click mouse event that will open the context menu of an element.
        /// Usually, clicking on a button or pressing down the mouse opens a context menu. However if
        /// the button is in a container inside an other container (that also has a context menu) the context
        /// menu of the wrong element opens. Therefore, we are faking clicks on buttons so that the context
        /// menu of someting else opens. Sholud you want to open the context menu of the toolbar with the
        /// help of a stylus on a button, you would call this function parameterized with the button that
        /// you want the context menu to open for, otherwise should you want the context menu to open
        /// for the toolbar you'd call it with the toolbar. You don't need to call this function for a
        /// button in order to open the menu of the button.
        /// </summary>
        internal static void SendRightClickEvent(FrameworkElement eventSource)
        {
            // WPF opens a context menu on right-button MouseUp, so routing this event through
            // InputManager makes it behave like a real right click on eventSource. The current
            // tick count is used as its timestamp.
            MouseButtonEventArgs rightClick = new MouseButtonEventArgs(Mouse.PrimaryDevice, Environment.TickCount, System.Windows.Input.MouseButton.Right);
            rightClick.RoutedEvent = Mouse.MouseUpEvent;
            rightClick.Source = eventSource;
            InputManager.Current.ProcessInput(rightClick);
        }

        // Is called by wrong panels when a control panel has no context menu
        internal static bool ShouldWeHandleContextMenuEvent(object eventSender, ContextMenuEventArgs e, object controlPanel)
        {
            // Any sender other than the control panel is always handled. For the panel itself, the
            // event is handled only when the element resolved from the original source owns no
            // menu of its own and the search climbs to the panel.
            if (eventSender != controlPanel) return true;

            FrameworkElement elementWithContextMenu = GetElementWithContextMenu(e.OriginalSource, e);
            return (elementWithContextMenu == controlPanel);
        }

        internal static FrameworkElement GetElementWithContextMenu(object sender, ContextMenuEventArgs e)
        {
            var owner = sender as FrameworkElement;
            var startOfAncestorSearch = GetStartOfAncestorSearch(e, owner);
            return GetElementWithContextMenu(sender, startOfAncestorSearch);
        }

        /// <summary>
        /// Returns the fallback when e is null or when its original source is not a
        /// FrameworkElement.
        /// </summary>
        private static FrameworkElement GetStartOfAncestorSearch(ContextMenuEventArgs e, FrameworkElement fallBackValue)
        {
            // Some stylus devices may not have released the mouse properly and we don't have an original source in the event.
            return (e != null) ? (e.OriginalSource as FrameworkElement) ?? fallBackValue : fallBackValue;
        }

        /// <summary>
        /// Returns null when the sender is not a FrameworkElement. The sender's own menu wins;
        /// otherwise the search climbs from the start element, or from the sender if no start
        /// element is given.
        /// </summary>
        internal static FrameworkElement GetElementWithContextMenu(object sender, FrameworkElement startOfAncestorSearch)
        {
            var owner = sender as FrameworkElement;
            if (owner == null) return null;

            // some objects already have context menus, like all controls
            if (owner.ContextMenu != null)
            {
                return owner;
            }

            return GetAncestorWithContextMenu(startOfAncestorSearch ?? owner);
        }

        /// <summary>
        /// This function gets the ancestor of an element that has a context menu. The element has to be an
        /// ancestor or there won't be a valid result and the function will return null.
        /// </summary>
        private static FrameworkElement GetAncestorWithContextMenu(DependencyObject obj)
        {
            // keep climbing the tree until you find a context menu
            var obj2 = obj as FrameworkElement;
            // Non-FrameworkElement visuals are passed over by climbing to their visual parent. A
            // non-Visual object, or the null parent above the root, ends the search with null.
            if (obj2 == null)
            {
                if (obj is Visual == false) return null;
                return GetAncestorWithContextMenu(VisualTreeHelper.GetParent(obj));
            }
            
            if (obj2.ContextMenu != null)
            {
                return obj2;
            }
            return GetAncestorWithContextMenu(VisualTreeHelper.GetParent(obj2));
        }

        /// <summary>
        /// The owner is chosen only when its Tag is exactly the string "VerticalTargetTag". A null
        /// tag, a non-string tag or any other string returns the alternative.
        /// </summary>
        internal static FrameworkElement GetVerticalTarget(FrameworkElement owner, FrameworkElement alternative)
        {
            var tag = owner.Tag as string;
            if (tag == null) return alternative;
            if (tag == "VerticalTargetTag") return owner;
            return alternative;
        }
    }
}
