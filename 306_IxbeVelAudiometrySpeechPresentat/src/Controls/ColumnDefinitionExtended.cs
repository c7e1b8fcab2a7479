/*
 * Grid column definition with a Visible flag that hides the column by coercion instead of by
 * changing its stored sizes. While Visible is false, Width is coerced to 0 pixels and MinWidth to
 * 0.0. The values set by the user stay as base values, so turning Visible back on restores them.
 * The static constructor registers Visible first, then overrides Width and MinWidth metadata for
 * this type only, with a default width of one star.
 */
namespace IxbeVel.Audiometry.SpeechPresentation.Controls
{
    using System.Windows;
    using System.Windows.Controls;

    public class ColumnDefinitionExtended : ColumnDefinition
    {
        #region Public Fields

        /// <summary>
        /// Not readonly, because it is assigned once in the static constructor rather than at
        /// declaration.
        /// </summary>
        public static DependencyProperty VisibleProperty;

        #endregion Public Fields

        #region Public Properties

        public bool Visible
        {
            get { return (bool)GetValue(VisibleProperty); }
            set { SetValue(VisibleProperty, value); }
        }

        #endregion Public Properties

        static ColumnDefinitionExtended()
        {
            VisibleProperty = DependencyProperty.Register(
                "Visible",
                typeof(bool),
                typeof(ColumnDefinitionExtended),
                new PropertyMetadata(true, new PropertyChangedCallback(OnVisibleChanged)));

            // Coercion is added only for this type; plain ColumnDefinition instances keep the
            // normal Width and MinWidth behaviour.
            WidthProperty.OverrideMetadata(typeof(ColumnDefinitionExtended),
                new FrameworkPropertyMetadata(new GridLength(1, GridUnitType.Star), null, new CoerceValueCallback(CoerceWidth)));
            MinWidthProperty.OverrideMetadata(typeof(ColumnDefinitionExtended),
                new FrameworkPropertyMetadata(0.0, null, new CoerceValueCallback(CoerceMinWidth)));
        }

        #region Public Methods

        public static void SetVisible(DependencyObject obj, bool nVisible)
        {
            obj.SetValue(VisibleProperty, nVisible);
        }

        public static bool GetVisible(DependencyObject obj)
        {
            return (bool)obj.GetValue(VisibleProperty);
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// CoerceValue reruns the coercion callbacks against the stored base values, which is what
        /// makes hiding and showing reversible.
        /// </summary>
        private static void OnVisibleChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            obj.CoerceValue(WidthProperty);
            obj.CoerceValue(MinWidthProperty);
        }

        private static object CoerceWidth(DependencyObject obj, object nValue)
        {
            bool _fVisibility = ((ColumnDefinitionExtended)obj).Visible;
            // Example: with Width set to 2* and Visible false the result is GridLength(0); with
            // Visible true it is 2* again.
            if (!_fVisibility)
                return new GridLength(0);
            else
                return nValue;
        }

        private static object CoerceMinWidth(DependencyObject obj, object nValue)
        {
            bool _fVisibility = ((ColumnDefinitionExtended)obj).Visible;
            if (!_fVisibility)
                return 0.0;
            else
                return nValue;
        }

        #endregion Private Methods
    }
}
