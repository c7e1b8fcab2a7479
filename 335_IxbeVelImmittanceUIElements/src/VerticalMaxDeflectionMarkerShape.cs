/*
 * A deflection marker that adds nothing to its base, giving a separate concrete type.
 */
using NorsaVel.GraphLibrary.Shape;
using NorsaVel.WpfMvvm;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace IxbeVel.Immittance.UIElements
{
   public class VerticalMaxDeflectionMarkerShape : VerticalDeflectionMarkerShape
   {
   }
}
