/*
 * A WPF window lets a listener rate loudness by clicking one of 11 or 7 score buttons, depending
 * on CategoryCount, and passes each click to the LoudnessScalingTestHandler singleton. Layout
 * follows the window's actual size: layout updates call UpdatePointsAndMargins, which rebuilds the
 * trapezoid polygon points, button margin, button height and font size. These values are exposed
 * as dependency properties on the window, which is its own DataContext. Full screen is permitted
 * only when more than one screen exists and the host control's rectangle does not touch the
 * responder's screen. Move, resize, mouse-enter and host layout events re-check this rule and
 * toggle the native maximize box. Position, size and the full-screen flag are restored from
 * application settings on load and saved on close.
 */
#region Imports

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Runtime.InteropServices;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Questionnaire;
using BriteMex.Utility;
using System.Threading;

#endregion

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// This class is a UI for testing of unscaled Loudness levels
    /// </summary>
    public partial class LoudnessScalingResponder : System.Windows.Window
    {
        /// <summary>
        /// Size for which the layout was last computed; UpdatePointsAndMargins returns early while
        /// the current size matches it within 1e-10.
        /// </summary>
        private double oldActualWidth = 0, oldActualHeight = 0;

        private const int HeightMarginRatio = 4;
        private const int SmallestMarginHeight11Buttons = 10;
        private const int SmallestMarginHeight7Buttons = 15;

        #region Dependency properties

        /// <summary>
        /// Each property below is registered with owner type Window and is read and written only
        /// through the internal wrapper properties further down.
        /// </summary>
        private static readonly System.Windows.DependencyProperty ButtonDistanceProperty =
            System.Windows.DependencyProperty.Register("ButtonDistance", typeof(double), typeof(System.Windows.Window));

        private static readonly System.Windows.DependencyProperty ButtonHeightProperty =
            DependencyProperty.Register("ButtonHeight", typeof(double), typeof(Window));

        private static readonly System.Windows.DependencyProperty LsFontSizeProperty =
            DependencyProperty.Register("LsFontSize", typeof(double), typeof(Window));

        /// <summary>
        /// The registered name is MyLsResponderState, which differs from the wrapper name State.
        /// </summary>
        private static readonly System.Windows.DependencyProperty StateProperty =
            DependencyProperty.Register("MyLsResponderState", typeof(ILoudnessScalingResponderState), typeof(Window));

        private static readonly System.Windows.DependencyProperty CategoryCountProperty =
            DependencyProperty.Register("CategoryCount", typeof(LsCategoryCount), typeof(Window));

        #endregion

        #region Properties

        /// <summary>
        /// Distance between vertical point on Score button margin
        /// </summary>
        internal double ButtonDistance
        {
            // Written by the UpdatePointsAndMargins_* methods from the window height.
            set { SetValue(ButtonDistanceProperty, value); }
            get { return (double)GetValue(ButtonDistanceProperty); }
        }

        /// <summary>
        /// Height distance of Score Button margin
        /// </summary>
        internal double ButtonHeight
        {
            // Always set to four times ButtonDistance.
            set { SetValue(ButtonHeightProperty, value); }
            get { return (double)GetValue(ButtonHeightProperty); }
        }

        internal double LsFontSize
        {
            // Chosen from ButtonDistance in the 11-button layout and from window width and height
            // in the 7-button layout.
            set { SetValue(LsFontSizeProperty, value); }
            get { return (double)GetValue(LsFontSizeProperty); }
        }

        /// <summary>
        /// Current state of responder window.
        /// </summary>
        internal ILoudnessScalingResponderState State
        {
            set { SetValue(StateProperty, value); }
            get { return (ILoudnessScalingResponderState)GetValue(StateProperty); }
        }

        /// <summary>
        /// Category count in Loudness scaling
        /// </summary>
        internal LsCategoryCount CategoryCount
        {
            // LS50 selects the 11-button layout; any other value selects the 7-button layout.
            set { SetValue(CategoryCountProperty, value); }
            get { return (LsCategoryCount)GetValue(CategoryCountProperty); }
        }

        /// <summary>
        /// Handles FullScreen mode
        /// </summary>
        public bool FullScreen
        {
            set
            {
                // The previous value is captured so that the handlers recompute the layout only on
                // a real transition between windowed and full-screen mode.
                bool oldValue = fullScreen;
                // Calls made before the Loaded event are dropped, so PlaceWindow, run from Loaded,
                // is the first point where this setter has an effect.
                if (IsLoaded == false)
                {
                    return;
                }
                // A request for full screen that is not permitted forces windowed mode instead of
                // leaving the current mode in place.
                if (value && FullScreenAllowed == false)
                {
                    fullScreen = false;
                    OnFullScreenFalse(oldValue);
                    return;
                }
                fullScreen = value;
                if (fullScreen)
                {
                    OnFullScreenTrue(oldValue);
                }
                else
                {
                    OnFullScreenFalse(oldValue);
                }
            }
            get { return fullScreen; }
        }

        private bool fullScreen = false;
        private const int NonFullScreenHeight = 599;
        private const int NonFullScreenWidth = 542;

        private bool FullScreenAllowed
        {
            get
            {
                // Builds the host control's rectangle in screen coordinates from its top-left
                // corner and actual size. mainWindow must already be assigned through MainWindow
                // before this getter runs.
                System.Drawing.Rectangle mainWindowRectangle = new System.Drawing.Rectangle((int)mainWindow.PointToScreen(new Point(0, 0)).X,
                    (int)mainWindow.PointToScreen(new Point(0, 0)).Y,
                    (int)mainWindow.ActualWidth, (int)mainWindow.ActualHeight);
                // Permitted only with two or more monitors and when the host rectangle does not
                // intersect the bounds of the responder's screen.
                return System.Windows.Forms.Screen.AllScreens.Length > 1 && mainWindowRectangle.IntersectsWith(ResponderScreen.Bounds) == false;
            }
        }

        private void OnFullScreenTrue(bool oldValue)
        {
            // A window smaller than the working area is first put back to Normal before it is
            // moved and its size limits are pinned.
            if (ActualHeight < ScreenHeight || ActualWidth < ScreenWidth)
            {
                this.WindowState = WindowState.Normal;
            }
            Left = ResponderScreen.Bounds.Left;
            Top = ResponderScreen.Bounds.Top;
            // Equal Min and Max values lock the size to the working area of the responder's
            // screen. Left and Top come from the full screen bounds instead.
            MaxHeight = MinHeight = ScreenHeight;
            MaxWidth = MinWidth = ScreenWidth;

            WindowStyle = WindowStyle.None;
            Topmost = false;
            WindowState = WindowState.Maximized;

            // Layout is recomputed only when the window was windowed before this call.
            if (oldValue == false)
            {
                UpdatePointsAndMargins();
            }
        }

        private void OnFullScreenFalse(bool oldValue)
        {
            // Windowed mode locks the window to a fixed 542 x 599 size.
            MaxHeight = MinHeight = NonFullScreenHeight;
            MaxWidth = MinWidth = NonFullScreenWidth;

            // A minimized window stays minimized; the border style and Topmost are restored only
            // when it is visible.
            if (WindowState != WindowState.Minimized)
            {
                this.WindowState = WindowState.Normal;
                WindowStyle = WindowStyle.SingleBorderWindow;
                Topmost = true;
            }

            if (oldValue)
            {
                UpdatePointsAndMargins();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            PlaceWindow();
        }

        private void PlaceWindow()
        {
            // Saved bounds are used only if all four values are finite. Otherwise the XAML startup
            // location and size apply.
            bool bolBoundsOk = double.IsInfinity(Properties.Settings.Default.LoudnessScalingResponderLeft) == false &
                double.IsInfinity(Properties.Settings.Default.LoudnessScalingResponderTop) == false &
                double.IsInfinity(Properties.Settings.Default.LoudnessScalingResponderWidth) == false &
                double.IsInfinity(Properties.Settings.Default.LoudnessScalingResponderHeight) == false;
            if (bolBoundsOk == true)
            {
                this.WindowStartupLocation = WindowStartupLocation.Manual;
                Left = Properties.Settings.Default.LoudnessScalingResponderLeft;
                Top = Properties.Settings.Default.LoudnessScalingResponderTop;
                Width = Properties.Settings.Default.LoudnessScalingResponderWidth;
                Height = Properties.Settings.Default.LoudnessScalingResponderHeight;
            }

            this.WindowState = WindowState.Normal;

            System.Windows.Forms.Screen responderScreen = ResponderScreen;
            if (responderScreen != null)
            { // Correct Left, Top, Width and Height, to make the window fit on Screen in multimonitor system.
                double screenWidth = responderScreen.Bounds.Width;
                double screenHeight = responderScreen.Bounds.Height;
                if (Width > screenWidth) { Width = screenWidth; }
                if (Height > screenHeight) { Height = screenHeight; }
                if (Left < responderScreen.Bounds.Left) { Left = responderScreen.Bounds.Left; }
                else if (Left + Width > responderScreen.Bounds.Right) { Left = responderScreen.Bounds.Right - Width; }
                if (Top < responderScreen.Bounds.Top) { Top = responderScreen.Bounds.Top; }
                else if (Top + Height > responderScreen.Bounds.Bottom) { Top = responderScreen.Bounds.Bottom - Height; }
            }
            // Full screen is restored last because FullScreenAllowed and ResponderScreen depend on
            // the position set above.
            FullScreen = Properties.Settings.Default.LoudnessScalingResponderFullScreen;
        }

        private System.Windows.Forms.Screen ResponderScreen
        {
            get
            {
                // Uses the centre of RestoreBounds, the normal-state rectangle, so the result is
                // the same while the window is maximized or minimized. Example: Left 1900 and
                // Width 600 give x = 2200, which lies on a second monitor spanning 1920 to 3840.
                System.Drawing.Point pointWindowLocation = new System.Drawing.Point((int)(RestoreBounds.Left + RestoreBounds.Width / 2),
                                                                   (int)(RestoreBounds.Top + RestoreBounds.Height / 2));
                foreach (System.Windows.Forms.Screen screen in System.Windows.Forms.Screen.AllScreens)
                {
                    if (screen.Bounds.Contains(pointWindowLocation))
                    {
                        return screen;
                    }
                }
                // Falls back to the first screen when the centre lies on no screen.
                return System.Windows.Forms.Screen.AllScreens[0];
            }
        }

        private int ScreenHeight
        {
            // WorkingArea excludes the taskbar, so full-screen size can be smaller than Bounds.
            get { return ResponderScreen.WorkingArea.Height; }
        }

        private int ScreenWidth
        {
            get { return ResponderScreen.WorkingArea.Width; }
        }
        #endregion

        /// <summary>
        /// Creates new instance of <see cref="LoudnessScalingResponder"/> with given
        /// category count.
        /// </summary>
        /// <returns>New responder window.</returns>
        public static LoudnessScalingResponder CreateResponder(
            LsCategoryCount categoryCount = LsCategoryCount.LS50)
        {
            // The default LS50 gives the 11-button layout.
            return new LoudnessScalingResponder {
                CategoryCount = categoryCount
            };
        }

        /// <summary>
        /// Constructor for <see cref="LoudnessScalingResponder"/>.
        /// </summary>
        public LoudnessScalingResponder()
        {
            // The window is its own DataContext, so bindings resolve against the dependency
            // properties declared above.
            this.DataContext = this;

            //This call is required by the designer.
            InitializeComponent();
            // Must follow InitializeComponent, because that call creates the named buttons and
            // polygons.
            InitTags();

            this.Cursor = BriteMex.Utility.CursorUtil.CreateCursor(
                (UIElement)Resources["LargeArrowImage"], 0, 2);

            // LayoutUpdated drives the size-dependent layout. Size, location and mouse-enter
            // events only re-check whether full screen is permitted.
            this.LayoutUpdated += OnLayoutUpdated;
            SizeChanged += OnMoveOrResizeChanged;
            LocationChanged += OnMoveOrResizeChanged;
            MouseEnter += OnMoveOrResizeChanged;
        }

        private void InitTags()
        {
            // Button tags hold the score read back in ScoreButton_Click. The names count in steps
            // of 5 (0 to 50), but from Button15 on the scores run 20, 30 … 90.
            Button0.Tag = LoudnessScalingScore._0p;
            Button5.Tag = LoudnessScalingScore._5p;
            Button10.Tag = LoudnessScalingScore._10p;
            Button15.Tag = LoudnessScalingScore._20p;
            Button20.Tag = LoudnessScalingScore._30p;
            Button25.Tag = LoudnessScalingScore._40p;
            Button30.Tag = LoudnessScalingScore._50p;
            Button35.Tag = LoudnessScalingScore._60p;
            Button40.Tag = LoudnessScalingScore._70p;
            Button45.Tag = LoudnessScalingScore._80p;
            Button50.Tag = LoudnessScalingScore._90p;

            // The 7-button set uses scores 0, 5, 20, 40, 60, 80 and 90.
            ButtonB0.Tag = LoudnessScalingScore._0p;
            ButtonB5.Tag = LoudnessScalingScore._5p;
            ButtonB15.Tag = LoudnessScalingScore._20p;
            ButtonB25.Tag = LoudnessScalingScore._40p;
            ButtonB35.Tag = LoudnessScalingScore._60p;
            ButtonB45.Tag = LoudnessScalingScore._80p;
            ButtonB50.Tag = LoudnessScalingScore._90p;

            // Each polygon tag pairs a flag with the position number from the polygon's name. The
            // flag is true for the 11-button set and false for the 7-button set.
            Polygon0.Tag = new Tuple<bool, int>(true, 0);
            Polygon5.Tag = new Tuple<bool, int>(true, 5);
            Polygon10.Tag = new Tuple<bool, int>(true, 10);
            Polygon15.Tag = new Tuple<bool, int>(true, 15);
            Polygon20.Tag = new Tuple<bool, int>(true, 20);
            Polygon25.Tag = new Tuple<bool, int>(true, 25);
            Polygon30.Tag = new Tuple<bool, int>(true, 30);
            Polygon35.Tag = new Tuple<bool, int>(true, 35);
            Polygon40.Tag = new Tuple<bool, int>(true, 40);
            Polygon45.Tag = new Tuple<bool, int>(true, 45);
            Polygon50.Tag = new Tuple<bool, int>(true, 50);

            PolygonB0.Tag = new Tuple<bool, int>(false, 0);
            PolygonB5.Tag = new Tuple<bool, int>(false, 5);
            PolygonB15.Tag = new Tuple<bool, int>(false, 15);
            PolygonB25.Tag = new Tuple<bool, int>(false, 25); ;
            PolygonB35.Tag = new Tuple<bool, int>(false, 35);
            PolygonB45.Tag = new Tuple<bool, int>(false, 45);
            PolygonB50.Tag = new Tuple<bool, int>(false, 50);
        }

        private void OnMoveOrResizeChanged(object sender, EventArgs e)
        {
            // Ignored until loaded, because the native window handle and host layout are needed.
            if (IsLoaded == false)
                return;
            bool allowed = FullScreenAllowed;
            ShowMaximizeButton(allowed);
            // Leaves full screen as soon as the window moves into a position where it is no longer
            // permitted.
            if (!allowed && FullScreen)
            {
                FullScreen = false;
            }
        }

        private void OnLayoutUpdated(object sender, EventArgs e)
        {
            // Each grid's minimum height is 20 less than the window height, but never below 20.
            // Example: ActualHeight 600 gives 580.
            StartGrid.MinHeight = Math.Max(20, ActualHeight - 20);
            HtlGrid.MinHeight = Math.Max(20, ActualHeight - 20);
            UclGrid.MinHeight = Math.Max(20, ActualHeight - 20);
            StartTextBlock.MaxWidth = HtlTextBlock.MaxWidth = UclTextBlock.MaxWidth = Math.Max(20, ActualWidth);
            // Runs on every layout pass; the size check inside UpdatePointsAndMargins keeps repeat
            // passes cheap.
            UpdatePointsAndMargins();
            // Maximizing the window by any means enters full screen through the setter, and
            // restoring it leaves full screen.
            FullScreen = WindowState == System.Windows.WindowState.Maximized;
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Settings are saved after the base handling, whether or not the close is cancelled.
            base.OnClosing(e);
            PersistSettings();
        }

        /// <summary>
        /// Persists current settings.
        /// </summary>
        public void PersistSettings()
        {
            // RestoreBounds stores the windowed rectangle even when the window is maximized;
            // PlaceWindow reads these values back on the next load.
            BriteMex.Plugin.Aud.UI.Properties.Settings.Default.LoudnessScalingResponderLeft = RestoreBounds.Left;
            BriteMex.Plugin.Aud.UI.Properties.Settings.Default.LoudnessScalingResponderTop = RestoreBounds.Top;
            BriteMex.Plugin.Aud.UI.Properties.Settings.Default.LoudnessScalingResponderWidth = RestoreBounds.Width;
            BriteMex.Plugin.Aud.UI.Properties.Settings.Default.LoudnessScalingResponderHeight = RestoreBounds.Height;
            BriteMex.Plugin.Aud.UI.Properties.Settings.Default.LoudnessScalingResponderFullScreen = FullScreen;
            BriteMex.Plugin.Aud.UI.Properties.Settings.Default.Save();
        }

        private void UpdatePointsAndMargins()
        {
            // Do not calculate points if window is minimized
            if (NumberUtil.AreApproxEqual(ActualHeight, 0, 0.0000000001))
            {
                // A size near zero means the window is minimized or not yet measured.
                return;
            }
            if (NumberUtil.AreApproxEqual(ActualWidth, 0, 0.0000000001))
            {
                return;
            }

            // Do not calculate points if the window size is not changed
            if (NumberUtil.AreApproxEqual(oldActualWidth, ActualWidth, 0.0000000001)
                && NumberUtil.AreApproxEqual(oldActualHeight, ActualHeight, 0.0000000001))
            {
                return;
            }

            // Only one polygon set is updated, chosen by CategoryCount.
            if (CategoryCount == LsCategoryCount.LS50)
            {
                UpdatePointsAndMargins_11Buttons();
            }
            else
            {
                UpdatePointsAndMargins_7Buttons();
            }
        }

        private void UpdatePointsAndMargins_11Buttons()
        {
            // One percent of the width. Example: width 1000 gives 10, so index 3 spans (28+15)*10
            // = 430 at the top. At height 700 the margin is floor(620/54) = 11 and the polygon
            // height is 44.
            double awPercent = ActualWidth / 100;
            Polygon0.Points = GetPointsForPolygon_11Buttons(0, awPercent, this.ActualHeight);
            Polygon5.Points = GetPointsForPolygon_11Buttons(1, awPercent, this.ActualHeight);
            Polygon10.Points = GetPointsForPolygon_11Buttons(2, awPercent, this.ActualHeight);
            Polygon15.Points = GetPointsForPolygon_11Buttons(3, awPercent, this.ActualHeight);
            Polygon20.Points = GetPointsForPolygon_11Buttons(4, awPercent, this.ActualHeight);
            Polygon25.Points = GetPointsForPolygon_11Buttons(5, awPercent, this.ActualHeight);
            Polygon30.Points = GetPointsForPolygon_11Buttons(6, awPercent, this.ActualHeight);
            Polygon35.Points = GetPointsForPolygon_11Buttons(7, awPercent, this.ActualHeight);
            Polygon40.Points = GetPointsForPolygon_11Buttons(8, awPercent, this.ActualHeight);
            Polygon45.Points = GetPointsForPolygon_11Buttons(9, awPercent, this.ActualHeight);
            Polygon50.Points = GetPointsForPolygon_11Buttons(10, awPercent, this.ActualHeight);

            ButtonDistance = GetMarginHeight_11Buttons(this.ActualHeight);
            ButtonHeight = ButtonDistance * 4;

            // Example: ButtonDistance 11 gives font size 24.
            LsFontSize = GetFontSize_11Buttons(ButtonDistance);

            // The size is stored only after a full recompute, so the next call at the same size
            // returns early.
            oldActualWidth = this.ActualWidth;
            oldActualHeight = this.ActualHeight;
        }

        private void UpdatePointsAndMargins_7Buttons()
        {
            // Example: width 1000 and index 2 give a top edge ending at (30+16)*10 = 460. At
            // height 700 the margin is floor(620/34) = 18 and the polygon height is 72.
            double awPercent = ActualWidth / 100;
            PolygonB0.Points = GetPointsForPolygon_7Buttons(0, awPercent, this.ActualHeight);
            PolygonB5.Points = GetPointsForPolygon_7Buttons(1, awPercent, this.ActualHeight);
            PolygonB15.Points = GetPointsForPolygon_7Buttons(2, awPercent, this.ActualHeight);
            PolygonB25.Points = GetPointsForPolygon_7Buttons(3, awPercent, this.ActualHeight);
            PolygonB35.Points = GetPointsForPolygon_7Buttons(4, awPercent, this.ActualHeight);
            PolygonB45.Points = GetPointsForPolygon_7Buttons(5, awPercent, this.ActualHeight);
            PolygonB50.Points = GetPointsForPolygon_7Buttons(6, awPercent, this.ActualHeight);

            ButtonDistance = GetMarginHeight_7Buttons(this.ActualHeight);
            ButtonHeight = ButtonDistance * 4;

            LsFontSize = GetFontSize_7Buttons(ActualWidth, ActualHeight);

            oldActualWidth = this.ActualWidth;
            oldActualHeight = this.ActualHeight;
        }

        private static PointCollection GetPointsForPolygon_11Buttons(int index,
            double awPercent, double actualHeight)
        {
            // Builds a trapezoid whose top edge runs from 0 to (28+5i)% of the width. Its bottom
            // edge runs from 2% to (26+5i)% at the computed height. Each higher index is 5% wider.
            var height = GetPolygonHeight_11Buttons(actualHeight);
            
            return new PointCollection {
                new Point(0, 0),
                new Point((28 + 5 * index) * awPercent, 0),
                new Point((26 + 5 * index) * awPercent, height),
                new Point(2 * awPercent, height)
            };
        }

        private static PointCollection GetPointsForPolygon_7Buttons(int index, 
            double awPercent, double actualHeight)
        {
            // Same trapezoid shape as the 11-button set, but with 8% steps and a 3.2% inset on
            // both bottom corners.
            var height = GetPolygonHeight_7Buttons(actualHeight);
            
            return new PointCollection {
                new Point(0, 0),
                new Point((30 + 8 * index) * awPercent, 0),
                new Point((26.8 + 8 * index) * awPercent, height),
                new Point(3.2 * awPercent, height)
            };
        }

        private static double GetPolygonHeight_11Buttons(double actualHeight)
        {
            // At exactly 674 the formula gives floor(594/54) = 11, so 11 times 4 = 44. Below 674
            // the height stays fixed at 40, which is 10 times 4.
            if (actualHeight < 674)
            {
                return 40;
            }
            return (GetMarginHeight_11Buttons(actualHeight)) * 4;
        }

        private static double GetPolygonHeight_7Buttons(double actualHeight)
        {
            // At exactly 624 the formula gives floor(544/34) = 16, so 16 times 4 = 64. Below 624
            // the height stays fixed at 60, which is 15 times 4.
            if (actualHeight < 624)
            {
                return 60;
            }
            return (GetMarginHeight_7Buttons(actualHeight)) * 4;
        }

        private static double GetMarginHeight_11Buttons(double actualHeight)
        {
            if (actualHeight < 674)
            {
                return 10;
            }
            // Example: height 1000 gives floor(920/54) = 17.
            return Math.Floor((actualHeight - 80) / 54);
        }

        private static double GetMarginHeight_7Buttons(double actualHeight)
        {
            if (actualHeight < 624)
            {
                return 15;
            }
            // Example: height 1000 gives floor(920/34) = 27.
            return Math.Floor((actualHeight - 80) / 34);
        }
        private static double GetFontSize_11Buttons(double buttonDistance)
        {
            // The distance is rounded first. Values 10 to 16 map through the table, and any other
            // value, such as 17 at height 1000, gives 42.
            switch ((int)Math.Round(buttonDistance))
            {
                case 10:
                    return 20;
                case 11:
                    return 24;
                case 12:
                    return 27;
                case 13:
                    return 30;
                case 14:
                    return 33;
                case 15:
                    return 36;
                case 16:
                    return 40;
                default:
                    return 42;
            }
        }

        private static double GetFontSize_7Buttons(
            double actualWidth, double actualHeight)
        {
            // Width bands are checked in order, and only the 1280 and 1024 bands also depend on
            // height. Example: width 1280 and height 800 go to GetFontSize_7Buttons_1280, which
            // returns 46.
            var width = (int)Math.Round(actualWidth);
            var height = (int)Math.Round(actualHeight);

            if (width < 600)
            {
                return 22.0;
            }

            if (width > 1678)
            {
                return 70;
            }

            if (width > 1398)
            {
                return 55.0;
            }

            if (width > 1278)
            {
                return GetFontSize_7Buttons_1280(height);
            }

            if (width > 1150)
            {
                return 42;
            }

            if (width > 1022)
            {
                return GetFontSize_7Buttons_1024(height);
            }

            if (width > 958)
            {
                return 36;
            }
            return 30;
        }

        private static double GetFontSize_7Buttons_1280(int actualHeight)
        {
            if (actualHeight > 1022)
            {
                return 48;
            }
            if (actualHeight > 766)
            {
                return 46;
            }
            if (actualHeight > 798)
            {
                return 48;
            }
            return 42;
        }

        private static double GetFontSize_7Buttons_1024(int actualHeight)
        {
            // Example: width 1100 at any height up to 1278 returns 36.
            if (actualHeight > 1278) { return 42; }
            return 36;
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // Handled in the preview stage, so Escape leaves full screen before child controls see
            // the key.
            if (e.Key == Key.Escape)
            {
                FullScreen = false;
                e.Handled = true;
            }
            base.OnPreviewKeyDown(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.F11)
            {
                // F11 toggles full screen; a request to enter is still subject to
                // FullScreenAllowed.
                FullScreen = !fullScreen;
                e.Handled = true;
            }

            base.OnKeyDown(e);
        }

        private UserControl mainWindow;

        /// <summary>
        /// Binds estimation control
        /// </summary>
        public UserControl MainWindow
        {
            get
            {
                return mainWindow;
            }
            set
            {
                // Only the first assignment takes effect; later assignments are ignored. The
                // host's LayoutUpdated then re-checks full-screen permission whenever the host
                // lays out.
                if (mainWindow != null)
                {
                    return;
                }
                mainWindow = value;
                mainWindow.LayoutUpdated += OnMoveOrResizeChanged;
            }
        }

        /// <summary>
        /// Set on preview mouse down and cleared on preview mouse up. It is read on a thread-pool
        /// thread 100 ms after keyboard focus enters the window.
        /// </summary>
        private bool mouseButtonDown;

        protected override void OnIsKeyboardFocusWithinChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnIsKeyboardFocusWithinChanged(e);
            if (IsKeyboardFocusWithin)
            {
                // The wait runs on a thread-pool thread, so ResponderActivated is raised there and
                // not on the UI thread. If a mouse button is still held after 100 ms, the
                // notification is left to OnPreviewMouseUp.
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    Thread.Sleep(100);
                    if (mouseButtonDown == false)
                    {
                        LoudnessScalingEventHandler.Instance.Fire_ResponderActivated();
                    }
                });
            }
        }

        protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseUp(e);
            // Every mouse release inside the window raises ResponderActivated before the pressed
            // flag is cleared.
            LoudnessScalingEventHandler.Instance.Fire_ResponderActivated();
            mouseButtonDown = false;
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            mouseButtonDown = true;
            base.OnPreviewMouseDown(e);
        }

        #region WindowsAPI

        /// <summary>
        /// GetWindowLong and SetWindowLong with GWL_STYLE read and rewrite the native style bits.
        /// ShowMaximizeButton uses them to toggle WS_MAXIMIZEBOX.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll")]
        static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        [DllImport("user32.dll")]
        static extern bool EnableMenuItem(
            IntPtr hMenu, uint uIDEnableItem, uint uEnable);

        const int GWL_STYLE = -16;
        const int WS_MAXIMIZEBOX = 0x00010000; // maximize button
        const uint MF_BYCOMMAND = 0x00000000;
        const uint MF_GRAYED = 0x00000001;
        const uint SC_CLOSE = 0xF060;
        /// <summary>
        /// WM_SHOWWINDOW is sent when the window is about to be shown or hidden.
        /// </summary>
        const int WM_SHOWWINDOW = 0x00000018;

        #endregion

        private void Window_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double-click anywhere that reaches this handler leaves full screen and is marked
            // handled.
            FullScreen = false;
            e.Handled = true;
        }

        private void ShowMaximizeButton(bool show)
        {
            // Reads the current style and sets or clears only the maximize-box bit, leaving the
            // other style bits unchanged.
            IntPtr hwnd = new WindowInteropHelper(this).Handle;
            if (show)
            {
                SetWindowLong(hwnd, LoudnessScalingResponder.GWL_STYLE, LoudnessScalingResponder.GetWindowLong(hwnd, LoudnessScalingResponder.GWL_STYLE) | LoudnessScalingResponder.WS_MAXIMIZEBOX);
            }
            else
            {
                SetWindowLong(hwnd, LoudnessScalingResponder.GWL_STYLE, LoudnessScalingResponder.GetWindowLong(hwnd, LoudnessScalingResponder.GWL_STYLE) & ~LoudnessScalingResponder.WS_MAXIMIZEBOX);
            }
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            
            // The native window handle exists from this point, so the message hook is installed
            // here rather than in the constructor.
            var hwndSource = PresentationSource.FromVisual(this) as HwndSource;
            if (hwndSource != null)
            {
                hwndSource.AddHook(this.DisableCloseButton);
            }
        }

        private IntPtr DisableCloseButton(
            IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // The Close item of the system menu is greyed again on each show message.
            if (msg == WM_SHOWWINDOW)
            {
                IntPtr hMenu = GetSystemMenu(hwnd, false);

                if (hMenu != IntPtr.Zero)
                {
                    EnableMenuItem(hMenu, SC_CLOSE, MF_GRAYED);
                }
            }
            // handled is left false and zero is returned, so WPF still gives every message its
            // normal processing.
            return IntPtr.Zero;
        }

        #region EventHandlers

        private void StartButton_Click(object sender, RoutedEventArgs e)
        {
            LoudnessScalingTestHandler.Instance.StartTest();
        }

        private void ScoreButton_Click(object sender, RoutedEventArgs e)
        {
            // Only buttons given a LoudnessScalingScore tag in InitTags may use this handler; any
            // other tag fails the cast.
            var score = (LoudnessScalingScore)((Button)sender).Tag;
            LoudnessScalingTestHandler.Instance.Score(score);
        }

        private void HtlButton_Click(object sender, RoutedEventArgs e)
        {
            // The HTL and UCL buttons make the same call, each sending LoudnessScalingScore.None.
            LoudnessScalingTestHandler.Instance.Score(LoudnessScalingScore.None);
        }

        private void UclButton_Click(object sender, RoutedEventArgs e)
        {
            LoudnessScalingTestHandler.Instance.Score(LoudnessScalingScore.None);
        }

        #endregion
    }
}
