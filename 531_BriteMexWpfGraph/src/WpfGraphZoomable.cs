/*
 * Adds mouse-driven zoom and pan to the graph. Ctrl plus vertical mouse movement, or the wheel
 * through iWheelOver, changes a zoom factor clamped to 1..9 and passes it with an anchor point to
 * each transformer that implements IZoomable. Holding the left button pans those transformers by
 * the movement since the previous mouse move. Panning starts on the first move with the button
 * down, or once the button has been held for 200 ms. It ends on release or when the pointer leaves
 * the curve area. A move inside that zooms or pans ends with Refresh(false).
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Threading;

using BriteMex.LowLevelUtility;
using BriteMex.Diagnostics;

namespace BriteMex.WpfGraph
{
    public class WpfGraphZoomable : WpfGraph, iWheelOver
    {
        private bool zoomable = true;
        private double zoomFactor = 1;
        private double zoomMinimum = 1;
        private double zoomMaximum = 9;
        private WpfXYTransformer primaryTransformer;
        private Point oldMousePosition;
        private bool zooming;
        private Point zoomReferencePosition;
        private bool panning;
        private Point panningReferencePosition;
        private bool insideGraph;
        private DispatcherTimer panStartTimer;

        public WpfGraphZoomable()
            : base()
        {
            panStartTimer = new System.Windows.Threading.DispatcherTimer();
            panStartTimer.Interval = TimeSpan.FromMilliseconds(200);
            panStartTimer.Tick += new EventHandler(panStartTimer_Tick);
        }

        /// <summary>
        /// The timer fires 200 ms after a left press. The tick stops it and enters panning only if
        /// the button is still down and no pan is running yet, so a press held without moving still
        /// starts a pan.
        /// </summary>
        void panStartTimer_Tick(object sender, EventArgs e)
        {
            panStartTimer.Stop();
            if (Mouse.LeftButton == MouseButtonState.Pressed && !panning)
            {
                EnterPanning();
            }
        }

        /// <summary>
        /// A null cursor lets the element fall back to its inherited cursor when panning ends. The
        /// closed-hand initializer creates the shared CursorContainer when the first instance is
        /// built.
        /// </summary>
        private readonly Cursor defaultCursor = null;
        private readonly Cursor panningCursor = JalvetroCursors.ClosedHand;

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            panStartTimer.Stop();

            if (panning)
            {
                ExitPanning();
                // A release that ends a pan is marked handled before the base handler runs.
                e.Handled = true;
            }
            base.OnMouseLeftButtonUp(e);
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            panStartTimer.Start();

            base.OnMouseLeftButtonDown(e);
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            this.insideGraph = false;
            base.OnMouseLeave(e);
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            this.insideGraph = true;
            base.OnMouseEnter(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            try
            {
                Point mousePosition = e.GetPosition(this);
                // An unchanged position is ignored. The finally block still forwards the event to
                // the base class, but no refresh follows.
                if (mousePosition == oldMousePosition)
                    return;
                // Leaving the curve area ends any pan. oldMousePosition is not updated here, so
                // the next zoom step inside is measured from the last position seen inside.
                if (!(insideGraph && InsideCurveRect(mousePosition)))
                {
                    if (panning)
                    {
                        ExitPanning();
                    }
                    return;
                }
                if (zoomable && (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)))
                {
                    if (ZoomFactor == 1)
                        TrackingAnalyst.Instance.TrackFeature(String.Format("Zoom.{0}", this.Name));
                    zooming = true;
                    // Moving up 30 pixels raises the factor by 1. For example, an old Y of 200 and
                    // a new Y of 140 adds 2. The setter clamps the result to the 1..9 range.
                    this.ZoomFactor += (oldMousePosition.Y - mousePosition.Y) / 30;
                    foreach (IWpfTransformer Transformer in Transformers)
                    {
                        if (Transformer is IZoomable)
                        {
                            ((IZoomable)Transformer).Zoom(ZoomFactor, zoomReferencePosition);
                        }
                    }
                }
                else
                {
                    // While Ctrl is not held, the anchor follows the pointer. A Ctrl-drag
                    // therefore zooms around the last position seen before Ctrl was pressed.
                    zooming = false;
                    zoomReferencePosition = mousePosition;
                }

                if (Mouse.LeftButton == MouseButtonState.Pressed)
                {
                    if (!panning)
                    {
                        EnterPanning();
                    }
                }
                else
                {
                    if (panning)
                    {
                        ExitPanning();
                    }
                }

                if (panning)
                {
                    foreach (IWpfTransformer Transformer in Transformers)
                    {
                        if (Transformer is IZoomable)
                        {
                            ((IZoomable)Transformer).Pan(new Point(mousePosition.X - panningReferencePosition.X, mousePosition.Y - panningReferencePosition.Y));
                        }
                    }
                    // The reference moves with the pointer, so each Pan call gets only the step
                    // since the previous move, not the total drag.
                    panningReferencePosition = mousePosition;
                }
                oldMousePosition = mousePosition;
            }
            finally
            {
                // This runs on every path, including the early returns. The refresh check after
                // the try runs only when the move was not returned early.
                base.OnMouseMove(e);
            }
            if (zooming || panning)
                Refresh(false);
        }

        private void EnterPanning()
        {
            TrackingAnalyst.Instance.TrackFeature(String.Format("Pan.{0}", this.Name));
            this.Cursor = panningCursor;
            panningReferencePosition = Mouse.GetPosition(this);
            this.panning = true;
        }

        private void ExitPanning()
        {
            this.Cursor = defaultCursor;
            panning = false;
        }

        /// <summary>
        /// Returns false and changes nothing when the pointer is outside the graph or zoom is off.
        /// delta is an int, so delta / 120 is integer division: 120 adds 1, -240 subtracts 2, and
        /// any delta smaller than 120 in size changes nothing. The zoom anchors at the current
        /// pointer position.
        /// </summary>
        bool iWheelOver.WheelChanged(int delta)
        {
            if (!insideGraph || !zoomable)
                return false;
            if (ZoomFactor == 1)
                TrackingAnalyst.Instance.TrackFeature(String.Format("Zoom.{0}", this.Name));
            this.ZoomFactor += delta / 120;
            foreach (IWpfTransformer Transformer in Transformers)
            {
                if (Transformer is IZoomable)
                {
                    ((IZoomable)Transformer).Zoom(ZoomFactor, Mouse.GetPosition(this));
                }
            }
            Refresh(false);
            return true;
        }


        public bool Zoomable
        {
            get
            {
                return zoomable;
            }
            set
            {
                zoomable = value;
                // Turning zoom off also undoes any current zoom.
                if (!zoomable)
                    ResetZoom();
            }
        }

        public void ResetZoom()
        {
            foreach (IWpfTransformer Transformer in Transformers)
            {
                if (Transformer is IZoomable)
                {
                    ((IZoomable)Transformer).ResetZoom();
                }
            }
            ZoomFactor = 1;
        }


        /// <summary>
        /// Values outside zoomMinimum..zoomMaximum are clamped; with the defaults, 0.4 becomes 1
        /// and 12 becomes 9.
        /// </summary>
        private double ZoomFactor
        {
            set
            {
                double newValue = value;
                if (value < zoomMinimum)
                    newValue = zoomMinimum;
                if (value > zoomMaximum)
                    newValue = zoomMaximum;
                this.zoomFactor = newValue;
            }
            get
            {
                return this.zoomFactor;
            }
        }

        private double ZoomMinimum
        {
            set
            {
                zoomMinimum = value;
            }
            get
            {
                return zoomMinimum;
            }
        }

        private double ZoomMaximum
        {
            set
            {
                zoomMaximum = value;
            }
            get
            {
                return zoomMaximum;
            }
        }

        public WpfXYTransformer PrimaryTransformer
        {
            set
            {
                // Replaces the previous primary transformer in Transformers instead of adding a
                // second entry beside it.
                if (this.Transformers.Contains(primaryTransformer))
                {
                    this.Transformers.Remove(primaryTransformer);
                }
                primaryTransformer = value;
                this.Transformers.Add(primaryTransformer);
            }
            get
            {
                return primaryTransformer;
            }
        }
    }


}
