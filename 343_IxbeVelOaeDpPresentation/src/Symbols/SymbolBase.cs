/*
 * Base user control for chart symbols. It registers Brush, StrokeThickness, Selected, Highlighted
 * and Dimmed dependency properties with static accessors and instance wrappers. It merges one
 * lazily loaded resource dictionary into every instance once the instance is initialized.
 * GetEncirclement builds an outline around the symbol, drawn at a given spacing and centred on a
 * point. Derived controls must override SymbolGeometry, SymbolBaseSize and ActualStrokeThickness,
 * since the base getters throw and GetEncirclement reads all three. SymbolBaseSize is the symbol's
 * design size, and dividing the control's actual size by it gives the scale from design units to
 * screen units.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using NorsaVel.GraphLibrary.Layers.Series;

namespace IxbeVel.Oae.DpPresentation.Symbols
{
    public class SymbolBase : UserControl, ISymbol
    {
        /// <summary>
        /// Registered without metadata, so Brush defaults to null, StrokeThickness to 0.0 and the
        /// flags to false.
        /// </summary>
        public static readonly DependencyProperty brushProperty = DependencyProperty.Register("Brush", typeof(Brush), typeof(SymbolBase));
        public static readonly DependencyProperty strokeThicknessProperty = DependencyProperty.Register("StrokeThickness", typeof(double), typeof(SymbolBase));
        public static readonly DependencyProperty selectedProperty = DependencyProperty.Register("Selected", typeof(bool), typeof(SymbolBase));
        public static readonly DependencyProperty highlightedProperty = DependencyProperty.Register("Highlighted", typeof(bool), typeof(SymbolBase));
        public static readonly DependencyProperty dimmedProperty = DependencyProperty.Register("Dimmed", typeof(bool), typeof(SymbolBase));

        /// <summary>
        /// One dictionary is shared by all symbol instances and is created on first use by the
        /// ResourceDictionary property.
        /// </summary>
        private static ResourceDictionary resourceDictionary;

        /// <summary>
        /// The base getter throws, so any subclass that relies on the base GetEncirclement must
        /// override this and the next two properties.
        /// </summary>
        protected virtual Geometry SymbolGeometry
        {
            get { throw new NotImplementedException(); }
        }

        protected virtual Size SymbolBaseSize
        {
            get { throw new NotImplementedException(); }
        }

        protected virtual double ActualStrokeThickness
        {
            get { throw new NotImplementedException(); }
        }

        public Brush SymbolBrush { get; set; }

        private static ResourceDictionary ResourceDictionary
        {
            get
            {
                // Loaded once on first access, which happens in the first symbol's Initialized
                // handler. Later instances reuse the same object.
                if (resourceDictionary == null)
                {
                    resourceDictionary = new ResourceDictionary();
                    resourceDictionary.Source = new Uri("/IxbeVel.Oae.DpPresentation;component/Symbols/Resources.xaml", UriKind.Relative);
                }

                return resourceDictionary;
            }
        }

        public static Brush GetBrush(DependencyObject d)
        {
            return (Brush)d.GetValue(brushProperty);
        }

        public static void SetBrush(DependencyObject d, Brush value)
        {
            d.SetValue(brushProperty, value);
        }

        public Brush Brush
        {
            get { return (Brush)GetValue(brushProperty); }
            set { SetValue(brushProperty, value); }
        }

        public static double GetStrokeThickness(DependencyObject d)
        {
            return (double)d.GetValue(strokeThicknessProperty);
        }

        public static void SetStrokeThickness(DependencyObject d, double value)
        {
            d.SetValue(strokeThicknessProperty, value);
        }

        public double StrokeThickness
        {
            get { return (double)GetValue(strokeThicknessProperty); }
            set { SetValue(strokeThicknessProperty, value); }
        }

        public static bool GetSelected(DependencyObject d)
        {
            return (bool)d.GetValue(selectedProperty);
        }

        public static void SetSelected(DependencyObject d, bool value)
        {
            d.SetValue(selectedProperty, value);
        }

        public bool Selected
        {
            get { return (bool)GetValue(selectedProperty); }
            set { SetValue(selectedProperty, value); }
        }

        public static bool GetHighlighted(DependencyObject d)
        {
            return (bool)d.GetValue(highlightedProperty);
        }

        public static void SetHighlighted(DependencyObject d, bool value)
        {
            d.SetValue(highlightedProperty, value);
        }

        public bool Highlighted
        {
            get { return (bool)GetValue(highlightedProperty); }
            set { SetValue(highlightedProperty, value); }
        }

        public static bool GetDimmed(DependencyObject d)
        {
            return (bool)d.GetValue(dimmedProperty);
        }

        public static void SetDimmed(DependencyObject d, bool value)
        {
            d.SetValue(dimmedProperty, value);
        }

        public bool Dimmed
        {
            get { return (bool)GetValue(dimmedProperty); }
            set { SetValue(dimmedProperty, value); }
        }


        protected SymbolBase()
        {
            // Merging waits for Initialized, which fires after the derived class's
            // InitializeComponent has loaded its XAML.
            Initialized += SymbolBase_Initialized;
        }

        /// <summary>
        /// Widens the symbol's own geometry by the spacing, scales it from design size to actual
        /// size and centres it on position.
        /// </summary>
        public virtual Geometry GetEncirclement(Point position, double spacing)
        {
            // A zero design size, for example before layout, would make the scales divide by zero,
            // so an empty rectangle is returned.
            if (SymbolBaseSize.Width == 0 || SymbolBaseSize.Height == 0)
            {
                return new RectangleGeometry();
            }

            var pathGeometry = SymbolGeometry.GetOutlinedPathGeometry();
            var transformGroup = new TransformGroup();


            // Design units to screen units: a design canvas 300 wide shown 30 wide gives scaleX
            // 0.1.
            var scaleX = ActualWidth / SymbolBaseSize.Width;
            var scaleY = ActualHeight / SymbolBaseSize.Height;

            var originalBounds = SymbolGeometry.GetRenderBounds(new Pen(Brushes.Black, 0));
            // A pen widens each side by half its thickness. Doubling the spacing therefore adds
            // the full spacing on each side. Spacing is in screen pixels, so it is divided by the
            // mean scale: 2 px at scale 0.1 adds 40 to the pen thickness.
            var targetBounds = SymbolGeometry.GetRenderBounds(new Pen(Brushes.Black, ActualStrokeThickness + 2 * (spacing / ((scaleX + scaleY) / 2))));

            // Ratio of widened to bare bounds: bare width 100 and widened width 150 give 1.5.
            var symbolZoomWidth = targetBounds.Width / originalBounds.Width;
            var symbolZoomHeight = targetBounds.Height / originalBounds.Height;

            // Mean shift of opposite edges. It is zero when widening grows both sides equally, and
            // it corrects the centre otherwise.
            var symbolOffsetX = ((targetBounds.Left - originalBounds.Left) + (targetBounds.Right - originalBounds.Right)) / 2;
            var symbolOffsetY = ((targetBounds.Top - originalBounds.Top) + (targetBounds.Bottom - originalBounds.Bottom)) / 2;


            // The scale comes first in the group so that the translation that follows is in screen
            // units.
            var scale = new ScaleTransform(scaleX * symbolZoomWidth, scaleY * symbolZoomHeight);
            transformGroup.Children.Add(scale);

            // Centres the zoomed outline on position by subtracting half the zoomed actual size
            // and adding the offset converted to screen units.
            var translate = new TranslateTransform(position.X - ActualWidth * symbolZoomWidth / 2 + symbolOffsetX * scaleX,
                                                   position.Y - ActualHeight * symbolZoomHeight / 2 + symbolOffsetY * scaleY);
            transformGroup.Children.Add(translate);

            pathGeometry.Transform = transformGroup;

            return pathGeometry;
        }

        private void SymbolBase_Initialized(object sender, EventArgs e)
        {
            // Clearing first keeps exactly one merged dictionary if initialization logic runs
            // again.
            Resources.MergedDictionaries.Clear();
            Resources.MergedDictionaries.Add(ResourceDictionary);
        }
        public double X { get; private set; }
        public double Y { get; private set; }
        public object Symbol { get; private set; }
    }
}
