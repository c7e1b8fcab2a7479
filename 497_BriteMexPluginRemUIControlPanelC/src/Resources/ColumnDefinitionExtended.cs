using System.Windows;
using System.Windows.Controls;

namespace BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf.Resources
{
    /// <summary>
    /// In classes derived from <see cref="System.Windows.Controls.ColumnDefinition"/> new dependency
    /// properties can be defined that are evaluated and being taken into account in the measure and
    /// layout passes of the parent Grid control. As an example of how to use this mechanism is being
    /// shown how to a define new <b>Visible</b> property that makes it possible for a ColumnDefinition
    /// to become invisible when the value of its property is set to false.
    /// </summary>
    public class ColumnDefinitionExtended : ColumnDefinition
    {
        /// <summary>
        /// Assigned once in the static constructor, before any instance can read it.
        /// </summary>
        public static DependencyProperty VisibleProperty;
        public bool Visible
        {
            get { return (bool)GetValue(VisibleProperty); }
            set { SetValue(VisibleProperty, value); }
        }

        /// <summary>
        /// To have the new and customized <b>Width</b> dependency property support a callback method for
        /// coercion of its value, that we later on make use of in the implementation of the <b>Visible</b>
        /// property, we need to override its meta data. The new meta data that we apply in the static
        /// constructor makes it possible to use a callback method to handle the coercion of the property value.
        /// </summary>
        static ColumnDefinitionExtended()
        {
            VisibleProperty = DependencyProperty.Register("Visible", typeof(bool), typeof(ColumnDefinitionExtended), new PropertyMetadata(true, new PropertyChangedCallback(OnVisibleChanged)));
            // The overridden default is one star, so a visible column with no width set shares the
            // space equally; the coercion callback is what lets Visible force the width to zero.
            WidthProperty.OverrideMetadata(typeof(ColumnDefinitionExtended), new FrameworkPropertyMetadata(new GridLength(1, GridUnitType.Star), null, new CoerceValueCallback(CoerceWidth)));
        }

        /// <summary>
        /// The <b>SetVisible</b> serves the same purpose as the <b>SetWidth</b> method and that is to give access
        /// to the storing of the current value of the new attached dependency property <b>Visible</b>.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="nVisible"></param>
        public static void SetVisible(DependencyObject obj, bool nVisible)
        {
            // Works on any DependencyObject, but the width only collapses on a
            // ColumnDefinitionExtended, because only its metadata carries the coercion.
            obj.SetValue(VisibleProperty, nVisible);
        }

        /// <summary>
        /// The <b>GetVisible</b> serves the same purpose as the <b>GetWidth</b> method and that is to give access
        /// to the retrieval of the current value of the new attached dependency property <b>Visible</b>.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static bool GetVisible(DependencyObject obj)
        {
            return (bool)obj.GetValue(VisibleProperty);
        }

        /// <summary>
        /// Invalidate the dependency property <b>Width</b> whenever the <b>Visible</b> property changes. This
        /// means that the property meta data callback method <b>CoerceWidth</b> will be invoked which makes
        /// it possible to adjust the value of the <b>Width</b> property.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="e"></param>
        private static void OnVisibleChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            // Re-running coercion re-applies the stored width when Visible becomes true again, so
            // the column width set before hiding comes back.
            obj.CoerceValue(ColumnDefinition.WidthProperty);
        }

        /// <summary>
        /// This is the coercion callback method, giving us a chance to adjust the value of the <b>Width</b>
        /// dependency property before its value being further handled. As evident the just previously defined
        /// <b>Visible</b> property is here taken into consideration as the <b>Width</b> property becomes zero
        /// when the <b>Visible</b> property is set to false.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="nValue"></param>
        /// <returns></returns>
        private static object CoerceWidth(DependencyObject obj, object nValue)
        {
            var cd = obj as ColumnDefinitionExtended;
            // The width is only overridden, never overwritten: for example a width of 2* still
            // stored reads 0 while hidden and returns as 2* when shown. The cast assumes the owner
            // is this type; the coercion is only registered for it.
            if (!cd.Visible) return new GridLength(0);
            return nValue;
        }
    }
}
