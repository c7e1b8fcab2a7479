/*
 * A borderless viewer window that paints whatever visual it is given onto rect1 through a
 * VisualBrush with uniform stretch, so the source is shown scaled without distortion. It opens at
 * the given position, and once loaded it maximizes and stays on top. Keys close it, freeze or
 * unfreeze the live feed, or raise CaptureRequested for the left or right side. A double-click
 * also closes it.
 */
using BriteMex.Diagnostics;
using BriteMex.Plugin.Cam.WebCamControls;
using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

namespace BriteMex.Plugin.Cam.WebCamTm
{
    /// <summary>
    /// Interaction logic for FullScreenVisualBrush.xaml
    /// </summary>
    public partial class FullScreenVisualBrush : Window
    {
        public event Action<EarStates> CaptureRequested;

        VisualBrush FillBrush;
        bool fullScreen = true;
        /// <summary>
        /// Window state saved when going full screen, so that leaving full screen can restore it.
        /// </summary>
        WindowState winState;

        public FullScreenVisualBrush(Point pos)
        {
            FillBrush = new VisualBrush();
            FillBrush.Stretch = Stretch.Uniform;
            InitializeComponent();
            // rect1 exists only after InitializeComponent, so the brush is attached here.
            rect1.Fill = FillBrush;
            this.Left = pos.X;
            this.Top = pos.Y;
            this.WindowState = WindowState.Normal;
            this.WindowStyle = WindowStyle.None;
            this.Topmost = false;
        }

        bool LocalKeyDown(Key key)
        {
            switch (key)
            {
                case Key.Escape:
                    this.Close();
                    return true;
                case Key.Space:
                    // Tracks the feature only when going from live to frozen, because the check
                    // runs before ToggleFreeze.
                    if (!LiveFeed.Frozen)
                    {
                        TrackingAnalyst.Instance.TrackFeature("CamCmd.Freeze FS");
                    }

                    LiveFeed.ToggleFreeze();
                    return true;
                case Key.L:
                    CaptureRequested(EarStates.Left);
                    return true;
                case Key.R:
                    CaptureRequested(EarStates.Right);
                    return true;
            }

            return false;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            Key key = e.Key;
            // Alt+Enter arrives as Key.System with SystemKey set to Return, hence the second test.
            // Ctrl/Alt+Enter is mapped to Escape, so it closes the window.
            if ((Keyboard.Modifiers & ModifierKeys.Control) > 0 ||
                (Keyboard.Modifiers & ModifierKeys.Alt) > 0)
            {
                if (e.Key == System.Windows.Input.Key.Return ||
                    (e.Key == System.Windows.Input.Key.System && e.SystemKey == System.Windows.Input.Key.Return))
                {
                    // control-enter or alt-enter
                    key = Key.Escape;
                }
            }

            // Handled is true only for the keys LocalKeyDown acted on. All other keys still pass
            // on to base handling.
            e.Handled = LocalKeyDown(key);
            base.OnKeyDown(e);
        }

        LiveFeedControl LiveFeed
        {
            // VisualElement must be a LiveFeedControl for the Space key to work.
            get { return (LiveFeedControl)VisualElement; }
        }

        public UIElement VisualElement
        {
            get { return (UIElement)FillBrush.Visual; }
            set
            {
                FillBrush.Visual = value;
                rect1.Fill = FillBrush;
            }
        }

        bool FullScreen
        {
            get { return fullScreen; }
            set
            {
                fullScreen = value;
                if (value)
                {
                    // Saves the current state before maximizing so that setting false returns to
                    // it.
                    winState = this.WindowState;
                    this.WindowState = WindowState.Maximized;
                    this.WindowStyle = WindowStyle.None;
                    this.Topmost = true;
                    return;
                }

                this.WindowState = winState;
                this.WindowStyle = WindowStyle.SingleBorderWindow;
                this.Topmost = false;
            }
        }

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            this.Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.FullScreen = true;
        }
    }
}
