/*
 * A Border that, after its normal rendering, draws a black 0.5-wide vertical line through its
 * horizontal centre, recomputed from ActualWidth and ActualHeight on each render.
 */
namespace BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf.Resources;

using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;

public class CustomTrackBackgroundBorder : Border
{
   protected override void OnRender(DrawingContext dc)
   {
      base.OnRender(dc);

      dc.DrawLine(
        new Pen(new SolidColorBrush(Colors.Black), 0.5),
                 new Point(this.ActualWidth / 2, 0),
                 new Point(this.ActualWidth / 2, this.ActualHeight));
   }
}
