using System;
using System.Drawing;
using BriteMex.BaseGraph;

namespace BriteMex.Plugin.Aud.UI
{
  /// <summary>
  /// A graph whose plot area keeps a fixed height-to-width ratio (AspectRatio): the largest such
  /// rectangle that fits the bounds the base graph would use, centred in them.
  /// </summary>
  public class FixedAspectGraph : BriteMex.BaseGraph.BaseGraph
  {
    private float aspectRatio = 1f;

    /// <summary>
    /// Plot height divided by plot width.
    /// </summary>
    public float AspectRatio
    {
      get { return aspectRatio; }
      set
      {
        if (aspectRatio == value)
          return;
        aspectRatio = value;
        OnResize(EventArgs.Empty);
        Invalidate();
      }
    }

    protected override Rectangle GetScreenBounds(Rectangle controlBounds)
    {
      Rectangle rectangle = FitAspect(base.GetScreenBounds(controlBounds));
      ResizeGraph(rectangle);
      return rectangle;
    }

    /// <summary>
    /// Called with the plot area each time it is laid out, so derived graphs can size their
    /// overlays to it.
    /// </summary>
    protected internal virtual void ResizeGraph(Rectangle rectangle)
    {
    }

    private Rectangle FitAspect(Rectangle bounds)
    {
      if (aspectRatio <= 0 || bounds.Width <= 0 || bounds.Height <= 0)
        return bounds;

      int width = bounds.Width;
      int height = (int)Math.Round(width * aspectRatio);
      if (height > bounds.Height)
      {
        height = bounds.Height;
        width = (int)Math.Round(height / aspectRatio);
      }
      return new Rectangle(bounds.X + (bounds.Width - width) / 2, bounds.Y + (bounds.Height - height) / 2, width, height);
    }
  }
}
