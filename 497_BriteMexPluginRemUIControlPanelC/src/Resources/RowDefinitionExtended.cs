using System.Windows;
using System.Windows.Controls;

namespace BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf.Resources
{
    /// <summary>
    /// In classes derived from <see cref="System.Windows.Controls.RowDefinition"/> new dependency
    /// properties can be defined that are evaluated and being taken into account in the measure and
    /// layout passes of the parent Grid control. As an example of how to use this mechanism is being
    /// shown how to a define a new <b>Visible</b> property that makes it possible for a RowDefinition
    /// to become invisible when the value of its property is set to false.
    /// </summary>
    public class RowDefinitionExtended : RowDefinition
    {
        public static DependencyProperty VisibleProperty;
        public bool Visible
        {
            get { return (bool)GetValue(VisibleProperty); }
            set { SetValue(VisibleProperty, value); }
        }

        /// <summary>
        /// To have the new and customized <b>Height</b> dependency property support a callback method for
        /// coercion of its value, that we later on make use of in the implementation of the <b>Visible</b>
        /// property, we need to override its meta data. The new meta data that we apply in the static
        /// constructor makes it possible to use a callback method to handle the coercion of the property value.
        /// </summary>
        static RowDefinitionExtended()
        {
            // Assigned once in the static constructor, before any instance can read it.
            VisibleProperty = DependencyProperty.Register("Visible", typeof(bool), typeof(RowDefinitionExtended), new PropertyMetadata(true, new PropertyChangedCallback(OnVisibleChanged)));
            // The overridden default is one star, so a visible row with no height set shares the
            // space equally; the coercion callback lets Visible force the height to zero.
            HeightProperty.OverrideMetadata(typeof(RowDefinitionExtended), new FrameworkPropertyMetadata(new GridLength(1, GridUnitType.Star), null, new CoerceValueCallback(CoerceHeight)));
        }
        /// <summary>
        /// The <b>SetVisible</b> serves the same purpose as the <b>SetHeight</b> method and that is to give access
        /// to the storing of the current value of the new attached dependency property <b>Visible</b>.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="nVisible"></param>
        public static void SetVisible(DependencyObject obj, bool nVisible)
        {
            // Works on any DependencyObject, but the height only collapses on a
            // RowDefinitionExtended, because only its metadata carries the coercion.
            obj.SetValue(VisibleProperty, nVisible);
        }

        /// <summary>
        /// The <b>GetVisible</b> serves the same purpose as the <b>GetHeight</b> method and that is to give access
        /// to the retrieval of the current value of the new attached dependency property <b>Visible</b>.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static bool GetVisible(DependencyObject obj)
        {
            return (bool)obj.GetValue(VisibleProperty);
        }

        /// <summary>
        /// Invalidate the dependency property <b>Height</b> whenever the <b>Visible</b> property changes. This
        /// means that the property meta data callback method <b>CoerceHeight</b> will be invoked which makes
        /// it possible to adjust the value of the <b>Height</b> property.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="e"></param>
        private static void OnVisibleChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            // Re-running coercion re-applies the stored height when Visible becomes true again, so
            // the row height set before hiding comes back.
            obj.CoerceValue(RowDefinition.HeightProperty);
        }
        /// <summary>
        /// This is the coercion callback method, giving us a chance to adjust the value of the <b>Height</b>
        /// dependency property before its value being further handled. As evident the just previously defined
        /// <b>Visible</b> property is here taken into consideration as the <b>Height</b> property becomes zero
        /// when the <b>Visible</b> property is set to false.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="nValue"></param>
        /// <returns></returns>
        private static object CoerceHeight(DependencyObject obj, object nValue)
        {
            var cd = obj as RowDefinitionExtended;
            // The height is only overridden, never overwritten: for example a height of 3* still
            // stored reads 0 while hidden and returns as 3* when shown. The cast assumes the owner
            // is this type.
            if (!cd.Visible) return new GridLength(0);
            return nValue;
        }
    }
}
