using System;
using System.Drawing;
using System.Windows.Forms;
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

    private DataGridViewContentAlignment graphAlignment = DataGridViewContentAlignment.MiddleCenter;

    /// <summary>
    /// Where the plot area sits in the bounds when the aspect ratio leaves room beside or above it
    /// (centred by default). The tone views align it bottom right and give the control half the
    /// room left over, so that the plot ends up centred in their panel.
    /// </summary>
    public DataGridViewContentAlignment GraphAlignment
    {
      get { return graphAlignment; }
      set
      {
        if (graphAlignment == value)
          return;
        graphAlignment = value;
        OnResize(EventArgs.Empty);
        Invalidate();
      }
    }

    /// <summary>
    /// The plot area the graph would have within the given bounds (e.g. a panel the graph is to be
    /// fitted into), without laying the graph out.
    /// </summary>
    public Rectangle GetGraphBounds(Rectangle controlBounds)
    {
      return FitAspect(base.GetScreenBounds(controlBounds));
    }

    protected override Rectangle GetScreenBounds(Rectangle controlBounds)
    {
      Rectangle rectangle = GetGraphBounds(controlBounds);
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
      int x = bounds.X + (bounds.Width - width) / 2;
      int y = bounds.Y + (bounds.Height - height) / 2;
      switch (graphAlignment)
      {
        case DataGridViewContentAlignment.TopLeft:
        case DataGridViewContentAlignment.MiddleLeft:
        case DataGridViewContentAlignment.BottomLeft:
          x = bounds.X;
          break;
        case DataGridViewContentAlignment.TopRight:
        case DataGridViewContentAlignment.MiddleRight:
        case DataGridViewContentAlignment.BottomRight:
          x = bounds.Right - width;
          break;
      }
      switch (graphAlignment)
      {
        case DataGridViewContentAlignment.TopLeft:
        case DataGridViewContentAlignment.TopCenter:
        case DataGridViewContentAlignment.TopRight:
          y = bounds.Y;
          break;
        case DataGridViewContentAlignment.BottomLeft:
        case DataGridViewContentAlignment.BottomCenter:
        case DataGridViewContentAlignment.BottomRight:
          y = bounds.Bottom - height;
          break;
      }
      return new Rectangle(x, y, width, height);
    }
  }
}
